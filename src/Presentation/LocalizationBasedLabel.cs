/*
 * Shows the current language's text for a fixed id on this object's Text, at start and again on
 * each UpdateLabel call.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class LocalizationBasedLabel : MonoBehaviour
    {
        [SerializeField]
        private string _id;

        private void Start()
        {
            UpdateLabel();
        }

        public void UpdateLabel()
        {
            GetComponent<Text>().text = Localization.Instance.GetText(_id);
        }
    }
}
