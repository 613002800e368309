/*
 * Mirrors a countdown fraction into the UI every frame. Both fill images show 1 − value, so a
 * value of 0.25 gives fills of 0.75, and the same value goes to the clock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class TimeBar : MonoBehaviour
    {
        public float value;

        [SerializeField]
        private Image _leftFill;
        [SerializeField]
        private Image _rightFill;
        [SerializeField]
        private Clock _clock;

        private void Update()
        {
            UpdateComponents();
        }

        private void UpdateComponents()
        {
            _leftFill.fillAmount = (1.0f - value);
            _rightFill.fillAmount = (1.0f - value);
            _clock.SetCountDownValue(value);
        }
    }
}
