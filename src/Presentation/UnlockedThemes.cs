/*
 * Builds a three-row grid of preview buttons, one per theme in the themes database, marks locked
 * ones, and sends clicks to the themes shop with the theme's index. The preview list is kept in
 * creation order, so SetSelectionByIndex can highlight by theme index. Generate runs on Start, and
 * on enable when the unlocked theme count no longer matches its last tally. It refreshes the
 * counter label after each build.
 */
using DG.Tweening;
using BRARIVEL.FaceGuess.Systems;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UnlockedThemes : MonoBehaviour
    {
        [SerializeField]
        private GameObject _previewPrefab;
        [SerializeField]
        private UnlockedThemesCounter _counter;

        /// <summary>
        /// Filled by Generate in theme order, so entry i is theme i.
        /// </summary>
        List<ThemePreview> _previews = new List<ThemePreview>();
        private int _lastUnlocked = -1;


        private void Start()
        {
            Generate();
        }

        public void SetSelectionByIndex(int idx)
        {
            // When idx is in range exactly one preview ends up selected; an out-of-range idx
            // clears every selection.
            for (int i = 0; i < _previews.Count; i++)
            {
                if(i == idx)
                {
                    _previews[i].SetSelection(true);
                }
                else
                {
                    _previews[i].SetSelection(false);
                }
            }
        }

        private void OnEnable()
        {
            // Rebuilds only when the tally from the last Generate differs from the controller's
            // unlocked theme count.
            if (GameController.Instance != null && _lastUnlocked != GameController.Instance.unlockedThemes.Count)
            {
                Generate();
            }
            foreach (Transform child in transform)
            {
                // Each preview starts flat on X and widens to full size over 0.25 s after a 0.25 s
                // delay.
                child.localScale = new Vector3(0f, 1f, 1f);
                child.DOScaleX(1f, 0.25f).SetDelay(0.25f);
            }
        }

        public void Generate()
        {
            // Cleared first so SetSelectionByIndex never addresses previews of children being
            // destroyed.
            _previews.Clear();
            // First destroy all cached themes
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            var unlocked = GameController.Instance.unlockedThemes;
            int x = 0;
            int z = 0;
            _lastUnlocked = 0;

            for (int i = 0; i < GameController.Instance.themesDatabase.themes.Count; i++)
            {
                // Spawn prefab preview
                GameObject bt = Instantiate(_previewPrefab, transform);
                RectTransform rt = bt.GetComponent<RectTransform>();
                // Same column-of-three layout as the faces grid on a 112-unit square pitch: theme
                // 4 lands in column 1, row 1, at (112, -112).
                rt.anchoredPosition = new Vector2(x * 112.0f, z * -112.0f);
                z++;
                if (z >= 3)
                {
                    z = 0;
                    x++;
                }
                // Apply preview
                ThemePreview preview = bt.GetComponent<ThemePreview>();
                Theme theme = GameController.Instance.themesDatabase.themes[i];
                preview.Set(theme);
                _previews.Add(preview);

                // Local copy binds each click to its own theme index.
                int themeIndex = i;
                // Locked themes are clickable too; the shop receives the index in both cases.
                bt.GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameController.Instance.themesShop.SetSelectedTheme(themeIndex);
                });

                if (unlocked.Contains(i))
                {
                    _lastUnlocked++;
                }
                else
                {
                    preview.SetLocked(true);
                }
            }
            // Refreshes the label after every build; the counter ignores the call until its own
            // Text is cached.
            _counter.UpdateLabel();
        }
    }
}
