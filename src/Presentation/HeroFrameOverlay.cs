using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class HeroFrameOverlay : MonoBehaviour
    {
        [SerializeField]
        private Image _overlay;

        private void OnEnable()
        {
            // Nothing calls SetVisibility(false), so the overlay is cleared whenever the preview shows again.
            SetVisibility(false);
        }

        public void SetVisibility(bool visible)
        {
            _overlay.enabled = visible;
        }
    }
}
