/*
 * Sets this object's Image to a theme's background sprite from the theme database: the saved
 * selected theme at start, or a given index on later calls.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class GameBackground : MonoBehaviour
    {
        private void Start()
        {
            UpdateBackground(-1);
        }

        public void UpdateBackground(int index)
        {
            // A negative index uses the saved selected theme.
            var idx = index < 0 ? GameController.Instance.gameData.SelectedTheme : index;
            GetComponent<Image>().sprite = GameController.Instance.themesDatabase.themes[idx].background;
        }
    }
}
