/*
 * Central controller for the scene's game flow. Awake sets the frame rate, seeds the random
 * generator from the current time, hooks menu music to view changes, copies the unlock and score
 * lists from gameData and runs one level-up check. Start then applies the selected theme and opens
 * the Menu view. The public methods serve as UI entry points that switch views or change gameData.
 * ExperienceCheck and ClaimGift write each reward into gameData before showing it through
 * rewardView or freeGiftOpenView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL.FaceGuess.Presentation;
using BRARIVEL.FaceGuess.Common;

namespace BRARIVEL.FaceGuess.Systems
{

	public class GameController : MonoBehaviour
	{

		private static GameController _instance;

		public static GameController Instance
		{

			get
			{
				
				// Looks up the first GameController in the scene on first access. If none exists,
				// the field stays null and the search runs again on the next access.
				if (_instance == null)
				{

					_instance = FindObjectOfType<GameController>();

				}

				return _instance;

			}

		}

		public ViewSwitcher viewSwitcher;

		public GameSession gameSession;

		public GameData gameData;

		public HeroesDatabase heroesDatabase;

		public MusicSystem musicSystem;
		public SoundsSystem soundsSystem;
		/// <summary>
		/// These lists are filled from gameData in Awake, and unlockedHeroes is reassigned after
		/// each hero unlock in ExperienceCheck.
		/// </summary>
		public List<int> unlockedHeroes = new List<int>();
		public List<int> unlockedThemes = new List<int>();
		public List<int> dailyBests = new List<int>();
		public List<int> lastResults = new List<int>();

		public FacePreview facePreview;
		public RewardView rewardView;
		public ThemesDatabase themesDatabase;

		public List<ThemeBased> themeBasedElements = new List<ThemeBased>();
		public List<LocalizationBasedLabel> localizationBasedLabels = new List<LocalizationBasedLabel>();

		public GameBackground gameBackground;

		public ThemesShop themesShop;

		public FreeGiftOpenView freeGiftOpenView;

		public Leaderboards leaderboards;

		public Diamonds diamonds;

		public RanksDatabase ranksDatabase;
		
		public RankUpView rankUpView;

		public BuyGemsViewController buyGemsViewController;

		public AdsManager adsManager;

		public Purchaser purchaser;

		public UnlockedFaces unlockedFaces;

		[HideInInspector]
		public int ranksUnlocked;

		[Header("global resources")]
		public AudioClip expBarSfx;
		public AudioClip selectedSfx;
		public Sprite expBarDiamondsSprite;

		private void Awake()
		{
			
			Application.targetFrameRate = 60;

			// Seeds UnityEngine.Random with the current time in seconds, so each launch draws a
			// different sequence for gifts and themes.
			Random.InitState(Timestamp.Seconds());

			viewSwitcher.OnViewChanging += (string newView) =>
				{

					if (newView == "Menu" || newView == "Themes" || newView == "Unlocked Faces")
					{

						// Menu music restarts only when nothing is playing or gameplay music is
						// playing, so moving between Menu, Themes and Unlocked Faces keeps the
						// current menu track going.
						if (!musicSystem.IsPlaying || musicSystem.PlayingNow == MusicSystem.MusicType.Gameplay)
						{
							
							musicSystem.SetVolume(1f);
							musicSystem.PlayMenu();

						}

					
					}

				};

			unlockedHeroes = gameData.UnlockedHeroes;
			unlockedThemes = gameData.UnlockedThemes;
			dailyBests = gameData.DailyBests;
			lastResults = gameData.LastResults;

			ExperienceCheck();

		}

		private void Start()
		{

			UpdateThemeBasedElements(-1);

			viewSwitcher.ChangeView("Menu", 0f, null);

		}

		public void UpdateThemeBasedElements(int forceId = -1)
		{

			// A forceId of 0 or more uses that theme index; the default of -1 uses the saved
			// selected theme. The index is not range-checked here.
			var theme = themesDatabase.themes[forceId >= 0 ? forceId : gameData.SelectedTheme];

			foreach (var it in themeBasedElements)
			{
				
				it.Apply(theme);

			}

		}

		public void UpdateLocalizationBasedLabels()
		{

			foreach (var it in localizationBasedLabels)
			{

				// Skips null entries; Unity's overloaded == also treats destroyed objects as null.
				if (it != null)
				{

					it.UpdateLabel();

				}

			}

		}
		
		public void ExperienceCheck()
		{
			
			// Grants at most one level per call, and the leftover Exp carries over. For example,
			// with Exp 250 and NextLevelExp 100, Exp becomes 150 and Level rises by one.
			if (gameData.Exp >= gameData.NextLevelExp)
			{

				gameData.Exp -= gameData.NextLevelExp;

				gameData.Level++;

				Debug.Log("Level up!");

				bool received = false;

				// Unlocks the lowest-index hero that is still locked. ForceFace stores that index
				// plus one.
				for (var i = 0; i < heroesDatabase.heroes.Count; i++)
				{

					if (!unlockedHeroes.Contains(i))
					{

						gameData.UnlockHero(i);
						unlockedHeroes = gameData.UnlockedHeroes;
						rewardView.ShowUnlockedHero(heroesDatabase.heroes[i].hero, new Vector2(84f, 232f), 3f, false);

						leaderboards.SubmitUnlockedFaces(unlockedHeroes.Count - gameData.DefaultHeroesCount);

						received = true;

						gameData.FacesNotification = true;

						gameData.ForceFace = i + 1;

						break;

					}

				}

				// Once every hero is unlocked, a level-up pays 200 diamonds instead.
				if (!received)
				{

					var diamondsEarned = 200;
					gameData.Diamonds += diamondsEarned;
					rewardView.ShowDiamonds(diamondsEarned, new Vector2(84f, 232f), 3f, false, false);

				}

			}

		}

		public void StartGame()
		{
			
			gameSession.StartNewSession();

		}

		public void ClaimGift()
		{

			var timestamp = Timestamp.Seconds();

			var timestampEnd = gameData.FreeGiftTimestampStart + gameData.FreeGiftTiming;

			// A gift can be claimed only after FreeGiftTimestampStart + FreeGiftTiming has
			// strictly passed; otherwise the call does nothing.
			if (timestampEnd - timestamp < 0)
			{

				var diamonds = false;

				var rand = Random.Range(0, 100);

				// The first gift forces rand to 0, which takes the theme path, and the second
				// forces it to 70, which gives diamonds. Later gifts give diamonds when rand is 61
				// to 99 out of 0 to 99.
				if (gameData.FreeGiftsReceived == 0)
				{

					rand = 0;

				} else if (gameData.FreeGiftsReceived == 1)
				{

					rand = 70;

				}

				if (rand > 60)
				{

					diamonds = true;

				} else
				{
					
					// The first gift always targets theme index 15. An already unlocked pick falls
					// back to the lowest-index locked theme, and if all themes are unlocked the
					// gift becomes diamonds.
					var rndTheme = Random.Range(0, themesDatabase.themes.Count);

					if (gameData.FreeGiftsReceived == 0)
					{

						rndTheme = 15;

					}

					if (unlockedThemes.Contains(rndTheme))
					{

						rndTheme = -1;

					}

					if (rndTheme == -1)
					{

						for (var i = 0; i < themesDatabase.themes.Count; i++)
						{ 

							if (!unlockedThemes.Contains(i))
							{

								rndTheme = i;
								break;

							}

						}

					}

					if (rndTheme == -1)
					{

						diamonds = true;

					} else
					{
						
						gameData.UnlockTheme(rndTheme);
						freeGiftOpenView.giftType = FreeGiftOpenView.GiftType.Theme;
						freeGiftOpenView.giftData = rndTheme;

						gameData.ThemeNotification = true;

					}

				}

				if (diamonds)
				{

					// Range(10, 50) yields 10 to 49. For example, with 3 gifts received and a roll
					// of 20: 20 × √4 = 40, plus 1 gives 41. The second gift overrides this with 99
					// to 106.
					var diamondsEarned = (int)(Random.Range(10, 50) * Mathf.Sqrt(GameController.Instance.gameData.FreeGiftsReceived + 1)) + 1;

					if (gameData.FreeGiftsReceived == 1)
					{

						diamondsEarned = 99 + Random.Range(0, 8);

					}

					gameData.Diamonds += diamondsEarned;
					freeGiftOpenView.giftType = FreeGiftOpenView.GiftType.Diamonds;
					freeGiftOpenView.giftData = diamondsEarned;

				}

				viewSwitcher.ChangeView("GiftOpen", 0f, null);

				// From the second gift onward, a review prompt follows 2.5 seconds after the gift
				// view opens.
				if (gameData.FreeGiftsReceived >= 1)
				{

					StartCoroutine(ShowRateAppDelay(2.5f));

				}

				// The counter rises and the timer restarts only after a successful claim.
				gameData.FreeGiftsReceived++;
				gameData.FreeGiftTimestampStart = Timestamp.Seconds();

			}

		}

		public bool CanBuyNewTheme()
		{

			// Returns true only if some still-locked theme costs no more than the current
			// diamonds.
			if (gameData.Diamonds == 0)
			{

				return false;

			}

			for (var i = 0; i < themesDatabase.themes.Count; i++)
			{

				if ((gameData.Diamonds >= themesDatabase.themes[i].value) && (!unlockedThemes.Contains(i)))
				{

					return true;

				}
				
			}

			return false;

		}

		public int GetRankToUnlock(int score)
		{

			var rank = -1;
			
			// Scans every rank above the current one, so the last match wins. For example, with
			// Rank 1, ranks 2 and 3 at 100 and 300 points and a score of 350, the result is 3. It
			// returns -1 if no rank matches.
			for (var i = gameData.Rank + 1; i < ranksDatabase.ranks.Count; i++)
			{

				var it = ranksDatabase.ranks[i];

				if (it.pointsToUnlock <= score)
				{

					rank = i;

				}

			}

			return rank;

		}

		private IEnumerator ShowRateAppDelay(float delay)
		{

			yield return new WaitForSeconds(delay);

			NPBinding.Utility.RateMyApp.AskForReview();

		}

		public void Home()
		{

			viewSwitcher.ChangeView("Menu", 0f, null);

		}

		public void UnlockedFaces()
		{

			viewSwitcher.ChangeView("Unlocked Faces", 0f, null);

		}

		public void Themes()
		{

			viewSwitcher.ChangeView("Themes", 0f, null);

		}

		public void DisableThemesNotification()
		{

			gameData.ThemeNotification = false;

		}

		public void DisableFacesNotification()
		{

			gameData.FacesNotification = false;

		}

		public void Statistics()
		{

			viewSwitcher.ChangeView("Statistics", 0f, null);

		}

		public void Ranks()
		{

			viewSwitcher.ChangeView("Ranks", 0f, null);

		}

		public void Settings()
		{

			viewSwitcher.ChangeView("Settings", 0f, null);

		}

		public void NoAds()
		{

			viewSwitcher.ChangeView("No Ads", 0f, null);

		}

		public void WatchAdForDiamonds()
		{

			// The 30 diamonds are added only inside the reward callback.
			adsManager.ShowRewardAd(() =>
				{
					
					gameData.Diamonds += 30;

				}, null);

		}

		public void BuyNoAds10000()
		{

			// Nothing changes if the balance is below 10000 diamonds.
			if (gameData.Diamonds >= 10000)
			{

				gameData.Diamonds -= 10000;
				gameData.AdsRemoved = true;

			}

		}

		public void Exit()
		{

			Application.Quit();

		}

	}

}
