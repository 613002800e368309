using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ScoreLabel : MonoBehaviour
    {
        private Text _text;

        private Text Label
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<Text>();
                }

                return _text;
            }
        }

        public void UpdateValue(int score)
        {
            Label.text = score.ToString();
        }

        public void Reset()
        {
            UpdateValue(0);
        }
    }
}
