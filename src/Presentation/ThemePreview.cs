/*
 * Displays one theme as a selectable thumbnail. Set takes the theme's background sprite, SetLocked
 * toggles a lock overlay, and SetSelection swaps the border between idle and selected sprites.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ThemePreview : MonoBehaviour
    {
        [SerializeField]
        private Transform _lockedOverlay;
        [SerializeField]
        private Image _backgroundPreview;
        [SerializeField]
        private Image _border;
        [SerializeField]
        private Sprite _idleBorderSprite;
        [SerializeField]
        private Sprite _selectedBorderSprite;

        void Awake()
        {
            // Awake resets both states, so a lock or selection applied before Awake runs would be
            // overwritten.
            SetLocked(false);
            SetSelection(false);
        }

        public void Set(Theme theme)
        {
            // Only the background comes from the theme; lock and selection state are set
            // separately by the caller.
            _backgroundPreview.sprite = theme.background;
        }

        public void SetLocked(bool locked)
        {
            _lockedOverlay.gameObject.SetActive(locked);
        }

        public void SetSelection(bool selected)
        {
            if (selected)
            {
                _border.sprite = _selectedBorderSprite;
            }
            else
            {
                _border.sprite = _idleBorderSprite;
            }
        }
    }
}
