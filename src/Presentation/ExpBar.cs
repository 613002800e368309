/*
 * Draws experience as an image fill of exp over the next level's requirement, and shows the face
 * of the next reward. SetNewValue either sets the fill at once or starts a half-second coroutine
 * from the current fill. It bumps a version counter so that any running fill stops when a newer
 * value arrives, and onComplete runs only for the fill that finishes. UpdateFace runs on every
 * enable.
 */
using System;
using System.Collections;
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ExpBar : MonoBehaviour
    {
        [SerializeField]
        private Image _fill;
        [SerializeField]
        private Image _face;

        private const float FillDuration = 0.5f;

        // Bumped on every new value, so an older fill animation stops.
        private int _version;

        private void OnEnable()
        {
            UpdateFace();
        }

        public void SetNewValue(int exp, bool animated = false, Action onComplete = null)
        {
            // Fraction of the next level, clamped: 30 of 120 gives 0.25, and 150 of 120 gives 1.
            var target = Mathf.Clamp01(exp / (float)GameController.Instance.gameData.NextLevelExp);
            _version++;

            if (animated)
            {
                GameController.Instance.soundsSystem.Play(GameController.Instance.expBarSfx);
                // Starts from the current fill, so a fill cut off midway continues from where it
                // stopped.
                StartCoroutine(Fill(_fill.fillAmount, target, _version, onComplete));
            }
            else
            {
                _fill.fillAmount = target;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        /// <summary>
        /// Shows the next level's reward: the lowest hero not unlocked yet, or diamonds once all are.
        /// </summary>
        public void UpdateFace()
        {
            var heroes = GameController.Instance.heroesDatabase.heroes;
            for (var i = 0; i < heroes.Count; i++)
            {
                if (!GameController.Instance.unlockedHeroes.Contains(i))
                {
                    _face.sprite = heroes[i].hero.headPreview;
                    return;
                }
            }

            _face.sprite = GameController.Instance.expBarDiamondsSprite;
        }

        private IEnumerator Fill(float from, float to, int version, Action onComplete)
        {
            var elapsed = 0f;
            while (elapsed < FillDuration)
            {
                // A superseded coroutine exits without setting the final fill or calling its
                // onComplete.
                if (version != _version)
                {
                    yield break;
                }

                elapsed += Time.deltaTime;
                _fill.fillAmount = Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / FillDuration));
                yield return null;
            }

            if (version != _version)
            {
                yield break;
            }

            _fill.fillAmount = to;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
