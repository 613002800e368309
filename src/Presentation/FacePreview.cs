/*
 * A popup that shows one face. Show applies an unlocked hero with its name and hides the
 * unlock-all button. ShowBuy draws the unknown face in that hero's background colour, with an
 * empty name and the button shown. Hide deactivates the popup.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class FacePreview : MonoBehaviour
    {
        [SerializeField]
        private HeroPreview _heroPreview;
        [SerializeField]
        private Text _nameLabel;
        [SerializeField]
        private GameObject _unlockAllButton;

        public void Show(Hero hero)
        {
            gameObject.SetActive(true);
            _heroPreview.Apply(hero);
            _nameLabel.text = hero.displayName;
            _unlockAllButton.SetActive(false);
        }

        /// <summary>
        /// A face not unlocked yet: unknown, in its background colour, with the unlock-all offer.
        /// </summary>
        public void ShowBuy(int heroIndex)
        {
            gameObject.SetActive(true);
            _heroPreview.SetUnknown();
            // heroIndex indexes the heroes database list directly, so it must be below that list's
            // count.
            _heroPreview.SetBackgroundColor(GameController.Instance.heroesDatabase.heroes[heroIndex].hero.backgroundColor);
            _nameLabel.text = string.Empty;
            _unlockAllButton.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
