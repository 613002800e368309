using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class StatisticsWindow : MonoBehaviour
    {
        [SerializeField]
        private Text _bestScoreLabel;

        [SerializeField]
        private Text _averageScoreLabel;

        [SerializeField]
        private Image _rankIcon;

        [SerializeField]
        private Text _rankLabel;

        private void OnEnable()
        {
            _bestScoreLabel.text = GameController.Instance.gameData.BestScore.ToString();

            // Stays 0 when no games have been played, which avoids dividing by zero. Integer
            // division truncates, so 7 points over 2 games shows 3.
            var average = 0;
            if (GameController.Instance.gameData.GamesPlayed > 0)
                average = GameController.Instance.gameData.TotalScored /
                          GameController.Instance.gameData.GamesPlayed;
            _averageScoreLabel.text = average.ToString();

            // A negative rank means unranked. Any other value indexes the ranks list directly.
            if (GameController.Instance.gameData.Rank < 0)
            {
                _rankIcon.enabled = false;
                _rankLabel.text = "Unranked";
            }
            else
            {
                var rank = GameController.Instance.ranksDatabase.ranks[GameController.Instance.gameData.Rank];

                _rankIcon.enabled = true;
                _rankIcon.sprite = rank.sprite;
                // Resizes the icon to the new sprite's own pixel size.
                _rankIcon.SetNativeSize();
                _rankLabel.text = Localization.Instance.GetText(rank.name);
            }
        }
    }
}
