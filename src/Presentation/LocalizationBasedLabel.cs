using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class LocalizationBasedLabel : MonoBehaviour
    {
        [SerializeField]
        private string _id;

        private Text _text;

        private void Start()
        {
            UpdateLabel();
        }

        public void UpdateLabel()
        {
            // Labels in views not shown yet are updated too, so the Text is looked up here.
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }

            _text.text = Localization.Instance.GetText(_id);
        }
    }
}
