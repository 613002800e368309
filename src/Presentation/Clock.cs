/*
 * Fills the clock image inversely to a countdown value, so 0.25 gives three-quarter fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class Clock : MonoBehaviour
    {
        [SerializeField]
        private Image _fill;

        public void SetCountDownValue(float value)
        {
            _fill.fillAmount = 1.0f - value;
        }
    }
}
