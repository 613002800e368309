/*
 * Displays unlocked themes over all themes as a plain count, e.g. 3/10. It refreshes on Start, on
 * each later enable, and whenever UnlockedThemes rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARIVEL.FaceGuess.Systems;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UnlockedThemesCounter : MonoBehaviour
    {
        private Text _text;

        private void Start()
        {
            _text = GetComponent<Text>();
            UpdateLabel();
        }

        private void OnEnable()
        {
            if (_text != null)
            {
                UpdateLabel();
            }
        }

        public void UpdateLabel()
        {
            // UnlockedThemes may call this before this component's Start has cached the Text; such
            // calls do nothing.
            if (_text != null)
            {
                _text.text = GameController.Instance.unlockedThemes.Count + "/" + GameController.Instance.themesDatabase.themes.Count;
            }
        }
    }
}
