/*
 * Builds and maintains a grid of buttons for every hero past the default set. Unlocked heroes show
 * their face and open a preview; locked ones show an unknown sprite tinted with the hero's
 * background color and open the buy screen. Generate rebuilds the grid from GameController data on
 * Start, and on enable when the unlocked count has changed. UnlockedFace and UnlockedAllFaces
 * reveal entries in place with a flip tween. Child order follows hero order, so a hero index maps
 * to child index − DefaultHeroesCount.
 */
using DG.Tweening;
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UnlockedFaces : MonoBehaviour
    {
        [SerializeField]
        private GameObject _previewPrefab;
        [SerializeField]
        private Transform _unlockAll;
        [SerializeField]
        private UnlockedFacesCounter _counter;

        /// <summary>
        /// Number of unlocked heroes counted by the last Generate; -1 forces a rebuild on the first
        /// enable that finds a controller.
        /// </summary>
        private int _lastUnlocked = -1;
        /// <summary>
        /// Used for each child's scale and, in OnEnable, also as the tween duration and delay in
        /// seconds.
        /// </summary>
        private const float FinalScale = 0.35f;


        private void Start()
        {
            Generate();
        }

        public void UnlockedFace(int index)
        {
            // While the grid is hidden, nothing is looked up or tweened; OnEnable later rebuilds
            // if the stored count no longer matches.
            if (!gameObject.activeInHierarchy) return;

            // Children exist only for heroes from DefaultHeroesCount on, so hero 7 with 4 defaults
            // is child 3.
            var preview = transform.GetChild(index - GameController.Instance.gameData.DefaultHeroesCount).GetComponent<HeroPreview>();
            // Only entries still showing the unknown sprite are animated; an already revealed
            // entry just gets the counter refresh.
            if (preview.IsUnknownSpriteEnabled())
            {
                var previewButton = preview.GetComponent<Button>();
                // Drops the buy listener so the entry no longer opens the purchase screen, during
                // the flip or after it.
                previewButton.onClick.RemoveAllListeners();
                Vector3 originalScale = preview.transform.localScale;
                // Sequence: grow 10% over 0.2 s, shrink back over 0.2 s, squash X to 0 over 0.22
                // s, swap in the face and preview listener while edge-on, then widen again over
                // 0.22 s. That is about 0.84 s in all.
                preview.transform.DOScale(originalScale * 1.1f, 0.2f).OnComplete(() =>
                {
                    preview.transform.DOScale(originalScale, 0.2f).OnComplete(() =>
                    {
                        preview.transform.DOScaleX(0f, 0.22f).OnComplete(() =>
                        {
                            var hero = GameController.Instance.heroesDatabase.heroes[index].hero;
                            preview.Apply(hero);
                            previewButton.onClick.AddListener(() =>
                            {
                                GameController.Instance.facePreview.Show(hero);
                                GameController.Instance.soundsSystem.Play(GameController.Instance.selectedSfx);
                            });
                            preview.transform.DOScaleX(originalScale.x, 0.22f);
                        });
                    });
                });
            }
            _counter.UpdateLabel();
        }

        public void UnlockedAllFaces()
        {
            if (!gameObject.activeInHierarchy) return;
            // Walks every non-default hero index; entries already showing a face only trigger a
            // counter refresh.
            for (int i = GameController.Instance.gameData.DefaultHeroesCount; i < GameController.Instance.heroesDatabase.heroes.Count; i++)
            {
                UnlockedFace(i);
            }
            _unlockAll.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Rebuilds only when the tally stored by the last Generate differs from the size of
            // the controller's unlocked list.
            if (GameController.Instance != null && _lastUnlocked != GameController.Instance.unlockedHeroes.Count)
            {
                Generate();
            }
            // Asks for an app review whenever the panel is enabled with at least two heroes
            // unlocked beyond the defaults.
            if (GameController.Instance.unlockedHeroes.Count - GameController.Instance.gameData.DefaultHeroesCount >= 2)
            {
                NPBinding.Utility.RateMyApp.AskForReview();
            }
            // The unlock-all button stays visible while any hero remains locked.
            _unlockAll.gameObject.SetActive(GameController.Instance.unlockedHeroes.Count != GameController.Instance.heroesDatabase.heroes.Count);
            foreach (Transform child in transform)
            {
                // Each entry starts flat on X and widens to FinalScale over 0.35 s after a 0.35 s
                // delay, so the grid plays a reveal each time it opens.
                child.localScale = new Vector3(0f, FinalScale, 1f);
                child.DOScaleX(FinalScale, FinalScale).SetDelay(FinalScale);
            }
        }

        private void Generate()
        {
            // First destroy all cached heroes
            foreach (Transform child in transform)
            {
                // Destroy is deferred to the end of the frame, so the old children stay in the
                // hierarchy this frame while new ones are appended after them.
                Destroy(child.gameObject);
            }

            var unlocked = GameController.Instance.unlockedHeroes;
            int x = 0;
            int z = 0;
            // Recounted from zero while building; only unlocked heroes at or above
            // DefaultHeroesCount add to it.
            _lastUnlocked = 0;

            for (int i = GameController.Instance.gameData.DefaultHeroesCount; i < GameController.Instance.heroesDatabase.heroes.Count; i++)
            {
                // Spawn prefab preview
                GameObject bt = Instantiate(_previewPrefab, transform);
                RectTransform rt = bt.GetComponent<RectTransform>();
                rt.localScale = new Vector3(FinalScale, FinalScale, 1f);
                // Fills columns of three, top to bottom. Entries 0, 1 and 2 sit at y 0, -150 and
                // -300 in the column at x 0, and entry 3 starts the next column at x 116.
                rt.anchoredPosition = new Vector2(x * 116.0f, z * -150.0f);
                z++;
                if (z >= 3)
                {
                    z = 0;
                    x++;
                }
                // Apply preview
                HeroPreview preview = bt.GetComponent<HeroPreview>();
                if (unlocked.Contains(i))
                {
                    var hero = GameController.Instance.heroesDatabase.heroes[i].hero;
                    preview.Apply(hero);
                    bt.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GameController.Instance.facePreview.Show(hero);
                        GameController.Instance.soundsSystem.Play(GameController.Instance.selectedSfx);
                    });
                    _lastUnlocked++;
                }
                else
                {
                    preview.SetUnknown();
                    preview.SetBackgroundColor(GameController.Instance.heroesDatabase.heroes[i].hero.backgroundColor);
                    // Copied to a local so each lambda keeps its own index; the for-loop variable
                    // is shared across iterations and would end at the list size.
                    int heroIndex = i;
                    bt.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GameController.Instance.facePreview.ShowBuy(heroIndex);
                        GameController.Instance.soundsSystem.Play(GameController.Instance.selectedSfx);
                    });
                }
            }
        }
    }
}
