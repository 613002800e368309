/*
 * Keeps a Text label showing unlocked heroes over total heroes, both counted beyond the defaults.
 * For example, 6 unlocked of 12 with 4 defaults reads 2/8.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARIVEL.FaceGuess.Systems;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UnlockedFacesCounter : MonoBehaviour
    {
        private Text _text;

        private void Start()
        {
            _text = GetComponent<Text>();
            UpdateLabel();
        }

        private void OnEnable()
        {
            // OnEnable can run before Start on first activation, when the Text isn't cached yet;
            // Start does that first update instead.
            if (_text != null)
            {
                UpdateLabel();
            }
        }

        public void UpdateLabel()
        {
            _text.text = (GameController.Instance.unlockedHeroes.Count - GameController.Instance.gameData.DefaultHeroesCount) + "/" + (GameController.Instance.heroesDatabase.heroes.Count - GameController.Instance.gameData.DefaultHeroesCount);
        }
    }
}
