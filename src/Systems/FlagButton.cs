using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Systems
{
    /// <summary>
    /// Button that you can click to switch the language and change on the flag
    /// </summary>
    public class FlagButton : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Image that should hold the flag
        /// </summary>
        private Image _image;

        #endregion

        #region Methods

        /// <summary>
        /// Set image component on awake and show the current flag
        /// </summary>
        private void Awake()
        {
            _image = GetComponent<Image>();
            UpdateImage();
        }

        /// <summary>
        /// Update button image
        /// </summary>
        private void UpdateImage()
        {
            _image.sprite = Localization.Instance.GetFlagSprite();
        }

        /// <summary>
        /// Switch the language and change the flag accordingly
        /// </summary>
        public void NextLanguage()
        {
            Localization.Instance.NextLanguage();
            UpdateImage();
        }

        #endregion
    }
}
