/*
 * Shows or hides every badge image in its list according to GameData's FacesNotification flag,
 * read through the controller instance whenever the object is enabled.
 */
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class FacesNotification : MonoBehaviour
    {
        [SerializeField]
        private List<Image> _images = new List<Image>();

        private void OnEnable()
        {
            Check();
        }

        private void Check()
        {
            // Every image shares one state, checked only on enable.
            var visible = GameController.Instance.gameData.FacesNotification;
            foreach (var image in _images)
                image.enabled = visible;
        }
    }
}
