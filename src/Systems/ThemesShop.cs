/*
 * Runs the theme shop view. When the view switcher starts changing to "Themes", it restores the
 * saved theme, shows its background and lays out the proceed and unlock-all controls. Picking a
 * theme previews it, and the proceed button either applies it or offers it for its price.
 * Proceeding applies an unlocked theme or spends diamonds to unlock it, then returns to the menu.
 * _selected holds the chosen index for all of these steps.
 */
namespace BRARIVEL.FaceGuess.Systems
{
	using Presentation;
	using UnityEngine;

	public class ThemesShop: MonoBehaviour
	{
		[SerializeField] private ThemesProceedButton _proceedButton = null;
		[SerializeField] private UnlockedThemes _unlockedThemes = null;
		[SerializeField] private Transform _unlockAll = null;

		/// <summary>
		/// Stays -1 until the shop is entered, and Proceed and ApplyTheme do nothing while it is
		/// negative.
		/// </summary>
		private int _selected = -1;

		private void Start()
		{
			GameController.Instance.viewSwitcher.OnViewChanging += (newView) =>
			{
				if(newView == "Themes")
				{
					OnShopEnter();
				}
			};
		}

		public void OnShopEnter()
		{
			_selected = GameController.Instance.gameData.SelectedTheme;

			_unlockedThemes.SetSelectionByIndex(_selected);
			_proceedButton.SetApplyTheme();
			GameController.Instance.gameBackground.UpdateBackground(_selected);
			SetProceedButtonPosition();
		}

		private void SetProceedButtonPosition()
		{
			var rect = _proceedButton.GetComponent<RectTransform>();

			// When every theme in the database is unlocked, the button is centred and unlock-all
			// is hidden. Otherwise the button moves to x = -120 and unlock-all is shown.
			if(GameController.Instance.unlockedThemes.Count == GameController.Instance.themesDatabase.themes.Count)
			{
				rect.anchoredPosition = new Vector2(0f, rect.anchoredPosition.y);
				_unlockAll.gameObject.SetActive(false);
			}else
			{
				rect.anchoredPosition = new Vector2(-120f, rect.anchoredPosition.y);
				_unlockAll.gameObject.SetActive(true);
			}
		}

		public void SetSelectedTheme(int idx)
		{
			_selected = idx;

			_unlockedThemes.SetSelectionByIndex(idx);
			GameController.Instance.gameBackground.UpdateBackground(idx);

			if(GameController.Instance.unlockedThemes.Contains(idx))
			{
				_proceedButton.SetApplyTheme();
			}else
			{
				_proceedButton.SetBuyTheme(GameController.Instance.themesDatabase.themes[idx].value);
			}
		}

		public void UnlockedAll()
		{
			_unlockedThemes.Generate();
			GameController.Instance.gameData.SelectedTheme = _selected;
			_unlockedThemes.SetSelectionByIndex(_selected);
			_proceedButton.SetApplyTheme();
			SetProceedButtonPosition();
		}

		public void Proceed()
		{
			if(_selected >= 0)
			{
				bool openMenu = false;

				if(GameController.Instance.unlockedThemes.Contains(_selected))
				{
					openMenu = true;
				}else
				{
					// With 50 diamonds, a theme worth 30 leaves 20 and unlocks it. A theme worth
					// 60 opens the gem view instead, and the shop stays open.
					if(GameController.Instance.gameData.Diamonds >= GameController.Instance.themesDatabase.themes[_selected].value)
					{
						openMenu = true;
						GameController.Instance.gameData.Diamonds -= GameController.Instance.themesDatabase.themes[_selected].value;
						GameController.Instance.gameData.UnlockTheme(_selected);
					}else
					{
						GameController.Instance.buyGemsViewController.OpenBuyGemsView();
					}
				}

				if(openMenu)
				{
					// This is reached only when the theme is usable, so a failed purchase keeps
					// the previous saved theme.
					GameController.Instance.gameData.SelectedTheme = _selected;
					GameController.Instance.viewSwitcher.ChangeView("Menu", 0f, null);
				}
			}
		}

		public void ApplyTheme()
		{
			if(_selected >= 0)
			{
				if(GameController.Instance.unlockedThemes.Contains(_selected))
				{
					GameController.Instance.gameData.SelectedTheme = _selected;
				}
				// Passes -1 rather than _selected, even when a locked selection was not saved.
				GameController.Instance.gameBackground.UpdateBackground(-1);
			}
		}
	}
}
