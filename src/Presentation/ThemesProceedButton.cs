/*
 * Switches the theme screen's action between an apply button and a buy button with a number shown.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ThemesProceedButton : MonoBehaviour
    {
        [SerializeField]
        private Transform _applyButton;

        [SerializeField]
        private Transform _buyButton;

        [SerializeField]
        private Text _value;

        public void SetApplyTheme()
        {
            _buyButton.gameObject.SetActive(false);
            _applyButton.gameObject.SetActive(true);
        }

        public void SetBuyTheme(int value)
        {
            _buyButton.gameObject.SetActive(true);
            _applyButton.gameObject.SetActive(false);
            // The value text is enabled here, but SetApplyTheme leaves it as it was and only hides
            // the buy button.
            _value.enabled = true;
            _value.text = value.ToString();
        }
    }
}
