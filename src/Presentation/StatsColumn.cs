/*
 * One bar of a statistics chart, a number label plus a fill image recoloured with the selected
 * theme's notifications colour on each enable.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class StatsColumn : MonoBehaviour
    {
        public Text label;
        public Image columnn;

        void OnEnable()
        {
            var theme = GameController.Instance.themesDatabase.themes[GameController.Instance.gameData.SelectedTheme];
            columnn.color = theme.notificationsColor;
        }
    }
}
