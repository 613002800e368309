/*
 * On enable, shows the badge images if the saved ThemeNotification flag is set or a new theme can
 * be bought, and hides them otherwise.
 */
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ThemesNotification : MonoBehaviour
    {
        [SerializeField]
        private List<Image> _images = new List<Image>();

        private void OnEnable()
        {
            Check();
        }

        private void Check()
        {
            // Runs only from OnEnable, so badges do not change while the object stays active.
            if (GameController.Instance.gameData.ThemeNotification || GameController.Instance.CanBuyNewTheme())
                foreach (var image in _images)
                    image.enabled = true;
            else
                foreach (var image in _images)
                    image.enabled = false;
        }
    }
}
