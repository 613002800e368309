/*
 * Each frame sets the fill to one minus the public time field, so 0.3 shows 0.7.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ContinueTimeBar : MonoBehaviour
    {
        public float time;

        [SerializeField]
        private Image _fill;

        private void Update()
        {
            _fill.fillAmount = 1.0f - time;
        }
    }
}
