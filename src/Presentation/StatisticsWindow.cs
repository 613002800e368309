/*
 * Fills the statistics screen each time it is enabled, reading best score, totals, rank and two
 * score lists from GameController.Instance. OnEnable writes the labels and rank icon, then
 * FillColumns maps each list onto its row of bar columns, scaling bars against the largest value
 * shown.
 */
using System.Collections.Generic;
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

        [SerializeField]
        private List<StatsColumn> _dailyBestsColumns = new List<StatsColumn>();

        [SerializeField]
        private List<StatsColumn> _lastResultsColumns = new List<StatsColumn>();

        private void OnEnable()
        {
            _bestScoreLabel.text = GameController.Instance.gameData.BestScore.ToString();

            // Integer division truncates: a TotalScored of 25 over 2 games shows 12, and with no
            // games played the average stays 0 instead of dividing by zero.
            var average = 0;
            if (GameController.Instance.gameData.GamesPlayed > 0)
                average = GameController.Instance.gameData.TotalScored /
                          GameController.Instance.gameData.GamesPlayed;
            _averageScoreLabel.text = average.ToString();

            // A negative Rank means no rank yet; any other value indexes ranksDatabase.ranks
            // directly.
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
                _rankIcon.SetNativeSize();
                _rankLabel.text = Localization.Instance.GetText(rank.name);
            }

            FillColumns(_dailyBestsColumns, GameController.Instance.dailyBests);
            FillColumns(_lastResultsColumns, GameController.Instance.lastResults);
        }

        private void FillColumns(List<StatsColumn> columns, List<int> values)
        {
            // The latest values fill the last columns; columns before them show 0.
            var shown = new int[columns.Count];
            var largest = 0;
            for (var i = 0; i < shown.Length; i++)
            {
                // Aligns the end of values with the last column: with 5 columns and 3 values,
                // index runs -2, -1, 0, 1, 2, so the first two columns get 0.
                var index = values.Count - shown.Length + i;
                shown[i] = index >= 0 ? values[index] : 0;
                largest = Mathf.Max(largest, shown[i]);
            }

            for (var i = 0; i < shown.Length; i++)
            {
                columns[i].label.text = shown[i].ToString();
                // Bars are relative to the largest shown value, so 2, 4, 8 fill 0.25, 0.5 and 1;
                // if no shown value is above 0, every bar is empty.
                columns[i].columnn.fillAmount = largest > 0 ? (float)shown[i] / largest : 0f;
            }
        }
    }
}
