/*
 * Shows or hides the pay-to-continue button object and writes an integer cost into its text, so 50
 * shows as "50".
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ContinuePayButton : MonoBehaviour
    {
        [SerializeField]
        private Text _costLabel;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetCostValue(int value)
        {
            _costLabel.text = value.ToString();
        }
    }
}
