/*
 * Each time it is enabled, shows the rank the player has reached, with its bordered icon,
 * localized name and the number of ranks unlocked; Continue moves on to the game-over view.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class RankUpView : MonoBehaviour
    {
        [SerializeField]
        private Image _rankIcon;
        [SerializeField]
        private Text _rankLabel;
        [SerializeField]
        private Text _ranksUnlockedLabel;

        private void OnEnable()
        {
            // gameData.Rank is used directly as an index into the ranks list.
            var rank = GameController.Instance.ranksDatabase.ranks[GameController.Instance.gameData.Rank];
            _rankIcon.sprite = rank.spriteWithBorder;
            _rankLabel.text = Localization.Instance.GetText(rank.name);
            _ranksUnlockedLabel.text = "+" + GameController.Instance.ranksUnlocked;
        }

        public void Continue()
        {
            GameController.Instance.viewSwitcher.ChangeView("GameOver");
        }
    }
}
