/*
 * Shows a pulsing face on the unlock-all button, drawn at random from the heroes beyond the
 * default set, and hides the button once every hero is unlocked.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UnlockAllButtonAnimation : MonoBehaviour
    {
        [SerializeField]
        private Image _face;

        private void OnEnable()
        {
            if(GameController.Instance.unlockedHeroes.Count == GameController.Instance.heroesDatabase.heroes.Count)
            {
                this.gameObject.SetActive(false);
            }
            // Integer Random.Range excludes its upper bound, so with 12 heroes and 4 defaults the
            // pick is an index from 4 to 11.
            _face.sprite = GameController.Instance.heroesDatabase.heroes[Random.Range(GameController.Instance.gameData.DefaultHeroesCount, GameController.Instance.heroesDatabase.heroes.Count)].hero.headPreview;
        }

        private void Update()
        {
            // Scale oscillates between 0.9 and 1.1 with a period of π (about 3.14) seconds, since
            // the sine argument advances 2 radians per second.
            float scale = Mathf.Sin(Time.time * 2f) * 0.1f + 1f;
            _face.transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
