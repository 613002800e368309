/*
 * Shows what an opened free gift holds each time the object is enabled: either a theme preview
 * looked up by index in the game's theme database or a diamond amount label, with the other
 * display hidden.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class FreeGiftOpenView : MonoBehaviour
    {
        /// <summary>
        /// These are read only in OnEnable, so they must be set before the object is activated;
        /// later changes show on the next enable.
        /// </summary>
        public GiftType giftType;
        public int giftData;

        [SerializeField]
        private ThemePreview _themePreview;
        [SerializeField]
        private Text _diamondsLabel;

        private void OnEnable()
        {
            // giftData is a theme index for a theme gift, the amount for diamonds.
            if (giftType == GiftType.Theme)
            {
                _diamondsLabel.gameObject.SetActive(false);
                _themePreview.gameObject.SetActive(true);
                _themePreview.Set(GameController.Instance.themesDatabase.themes[giftData]);
            }
            else
            {
                _themePreview.gameObject.SetActive(false);
                _diamondsLabel.gameObject.SetActive(true);
                _diamondsLabel.text = "+" + giftData;
            }
        }

        public enum GiftType
        {
            Theme,
            Diamonds
        }
    }
}
