/*
 * Fills the game-over screen: enabling it asks the ads manager to try a game-over ad, and callers
 * pass in the score, record flag, diamonds earned and hero to show.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField]
        private Text _scoreLabel;
        [SerializeField]
        private Text _bestScoreLabel;
        [SerializeField]
        private Text _diamondsLabel;
        [SerializeField]
        private GameObject _newRecord;
        [SerializeField]
        private HeroPreview _heroPreview;

        private void OnEnable()
        {
            GameController.Instance.adsManager.TryShowGameOverAd();
        }

        public void UpdateStats(int score, bool newRecord, int diamonds)
        {
            _scoreLabel.text = score.ToString();
            // BestScore is saved after this call, so a new record shows the score itself.
            _bestScoreLabel.text = (newRecord ? score : GameController.Instance.gameData.BestScore).ToString();
            // Diamonds are shown as a gain, so 5 gives "+5".
            _diamondsLabel.text = "+" + diamonds;
            _newRecord.SetActive(newRecord);
        }

        public void SetHero(Hero hero)
        {
            // HeroPreview.Apply draws the hero and hides any part the hero lacks.
            _heroPreview.Apply(hero);
        }
    }
}
