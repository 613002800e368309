/*
 * Finds the scene's Localization object lazily and serves text and flag sprites for the language
 * saved in game data, falling back to the first language in the list. NextLanguage steps through
 * the list in order and wraps to the start. It saves the choice and asks the game controller to
 * refresh the labels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    public class Localization : MonoBehaviour
    {
        private static Localization _instance;

        public static Localization Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The search runs again on every access while no object is found, so a scene
                    // without one gives null each time.
                    _instance = FindObjectOfType<Localization>();
                }

                return _instance;
            }
        }

        [SerializeField] private List<LocalizationData> _languages = new List<LocalizationData>();

        /// <summary>
        /// The language saved in game data, or the first one when it is not in the list.
        /// </summary>
        private LocalizationData Current
        {
            get
            {
                var language = GameController.Instance.gameData.Language;
                foreach (var data in _languages)
                {
                    if (data.language == language)
                        return data;
                }

                // Throws when the list is empty.
                return _languages[0];
            }
        }

        public string GetText(string id)
        {
            return Current.GetText(id);
        }

        public Sprite GetFlagSprite()
        {
            return Current.flagSprite;
        }

        public void NextLanguage()
        {
            var index = _languages.IndexOf(Current);
            // With three languages and the current one at index 2, (2 + 1) % 3 gives index 0.
            var next = _languages[(index + 1) % _languages.Count];
            GameController.Instance.gameData.Language = next.language;
            GameController.Instance.UpdateLocalizationBasedLabels();
        }
    }
}
