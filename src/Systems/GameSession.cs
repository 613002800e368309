/*
 * Runs one play session of a face-memory game, from the first remembered face to the game-over
 * screen. Each round shows a generated hero during a timed remember stage. Four guess substages
 * follow, in the order clothes, hair, mouth and eyes, and each asks the player to pick the
 * matching preview. A wrong pick or a timeout opens a continue offer that can be paid with
 * diamonds or an ad, and otherwise ends the game and writes stats, leaderboards and achievements.
 * `_stage`, `_stageTimer` and `_blockUpdateFunction` are shared by `Update` and the button
 * handlers, so the timers and clicks only act in the matching stage and while no transition
 * animation is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using BRARIVEL.FaceGuess.Presentation;
using GooglePlayGames;

namespace BRARIVEL.FaceGuess.Systems
{
    /// <summary>
    /// Drives the session state machine from `Update` and from UI callbacks; `StartNewSession` is
    /// the public entry point, and `ContinueForAd`, `TryToContinue` and `CloseContinue` answer the
    /// continue view.
    /// </summary>
    public class GameSession : MonoBehaviour
    {
        /// <summary>
        /// Remember-stage duration per round, indexed by `_round - 1`; rounds past the end of the
        /// list reuse the last entry (see `RememberTime`).
        /// </summary>
        [SerializeField] private List<float> _roundTimes = new List<float>();
        /// <summary>
        /// Guess duration per round, applied to each substage separately because `SetGuessSubstage`
        /// resets `_stageTimer`; indexed like `_roundTimes`.
        /// </summary>
        [SerializeField] private List<float> _guessTimes = new List<float>();

        /// <summary>
        /// Stage managers
        /// </summary>

        [SerializeField] private ViewSwitcher _stagesViewSwitcher;

        /// <summary>
        /// Memorize movie
        /// </summary>

        [SerializeField] private TimeBar _timeBar;
        /// <summary>
        /// Shows the face to remember; its button skips the rest of the remember stage.
        /// </summary>
        [SerializeField] private HeroPreview _previewRemember;

        /// <summary>
        /// Guess movie
        /// </summary>

        [SerializeField] private StagesTitle _stagesTitles;
        /// <summary>
        /// Progress indicator for the round: set to 0 in the remember stage and 1 when guessing
        /// starts, then advanced once per further substage.
        /// </summary>
        [SerializeField] private StepLine _stepLine;
        [SerializeField] private ContinueTimeBar _continueTimeBar;
        /// <summary>
        /// Clickable guess previews; only the first `_previewsNumber` are activated, and the layout
        /// code reads indices 0 to 5, so at least six are expected.
        /// </summary>
        [SerializeField] private List<HeroPreview> _heroesPreviews = new List<HeroPreview>();
        /// <summary>
        /// RectTransforms of `_heroesPreviews` at the same indices, filled in `Start`; the layout
        /// and success animations move these.
        /// </summary>
        private List<RectTransform> _heroesPreviewsRect = new List<RectTransform>();

        /// <summary>
        /// Success movie
        /// </summary>

        //Score
        [SerializeField] private ScoreLabel _scoreLabel;

        //GameOver
        [SerializeField] private GameOver _gameOver;

        //Exp bar
        [SerializeField] private ExpBar _successExpBar;

        //Success label
        [SerializeField] private RectTransform _successLabel;

        //Stars particle system
        [SerializeField] private ParticleSystem _starsParticleSystem;

        //Score background
        [SerializeField] private RectTransform _scoreBackgroundRect;

        [SerializeField] private ContinuePayButton _continuePayButton;
        [SerializeField] private RectTransform _heroesContainer;

        /// <summary>
        /// Tutorial hint animated once per install, from the second round of a session on (see
        /// `StartRememberStage`).
        /// </summary>
        [SerializeField] private Finger _finger;

        /// <summary>
        /// Face counts that trigger one more preview: the count grows when `_facesGuessed` equals
        /// an entry minus one. From the session start value of 2, this gives 3 previews after 1
        /// face, 4 after 2, 5 after 5 and 6 after 9.
        /// </summary>
        [SerializeField] private List<int> _roundsToIncreasePreviews = new List<int>() {2, 3, 6, 10};

        /// <summary>
        /// SFXs
        /// </summary>
        [SerializeField] private AudioClip _clockTimeout;
        [SerializeField] private AudioClip _choiceGood;
        [SerializeField] private AudioClip _choiceBad;
        [SerializeField] private AudioClip _faceCompleted;
        [SerializeField] private AudioClip _gameOverSfx;
        [SerializeField] private AudioClip _clockTicking;
        [SerializeField] private AudioClip _stageChange;
        [SerializeField] private AudioClip _reward;

        /// <summary>
        /// Seconds the continue offer stays open before the game ends on its own.
        /// </summary>
        [SerializeField] private float _continueTime = 5f;

        /// <summary>
        /// Cached in `Start`; moved off screen at the end of a round or game and back to zero at
        /// each remember stage.
        /// </summary>
        private RectTransform _stepLineRect;

        /// <summary>
        /// Game variables
        /// </summary>
        private ObscuredInt _score = 0;
        /// <summary>
        /// Faces fully guessed this session, counted when the eyes substage succeeds; added to the
        /// saved total at game over.
        /// </summary>
        private ObscuredInt _facesGuessed = 0;
        /// <summary>
        /// Rounds started this session; incremented at the end of `StartRememberStage`, so it is at
        /// least 1 while the timers read `RememberTime` and `GuessTime`.
        /// </summary>
        private ObscuredInt _round = 0;
        /// <summary>
        /// Starts as `GameOver` so that `Update` does nothing until `StartNewSession` runs.
        /// </summary>
        private Stage _stage = Stage.GameOver;
        private GuessSubstage _guessSubstage;
        private RoundData _roundData = new RoundData();
        /// <summary>
        /// Pauses the stage timers in `Update` and makes `PickFace` and `SkipRememberStage` ignore
        /// clicks while views or previews animate.
        /// </summary>
        private bool _blockUpdateFunction = false;
        /// <summary>
        /// Seconds spent in the current stage or substage; reset in `PrepareRound`,
        /// `SetGuessSubstage` and `ShowContinueView`.
        /// </summary>
        private float _stageTimer = 0;
        /// <summary>
        /// Preview slot holding the correct answer, drawn again for every substage.
        /// </summary>
        private ObscuredInt _correctIndex = 0;
        private ObscuredBool _continueUsed = false;
        /// <summary>
        /// Number of active guess previews; `PrepareNewSession` sets it to 2, so this initial value
        /// only applies before any session has started.
        /// </summary>
        private ObscuredInt _previewsNumber = 6;

        /// <summary>
        /// Container scale from the scene, kept so the 1.25x enlargement used for two previews can
        /// be undone.
        /// </summary>
        private Vector3 _heroesContainerScale;

        /// <summary>
        /// Diamond price of a continue, used both to enable the pay button and to charge in
        /// `TryToContinue`.
        /// </summary>
        private const int ContinueCost = 30;

        /// <summary>
        /// False while the continue view is still animating in or an ad is showing, so the continue
        /// countdown holds at zero.
        /// </summary>
        private bool _continueTimeBarEnabled = true;

        /// <summary>
        /// Maps each score threshold to its achievement identifier; the keys must cover every
        /// target passed to `CheckScoreAchievement`, or the dictionary lookup throws.
        /// </summary>
        private readonly Dictionary<int, string> _scoreAchievementsKeys = new Dictionary<int, string>()
        {
            {10, "ACHIEVEMENT_ID_SCORE_10"},
            {20, "ACHIEVEMENT_ID_SCORE_20"},
            {30, "ACHIEVEMENT_ID_SCORE_30"},
            {40, "ACHIEVEMENT_ID_SCORE_40"},
            {50, "ACHIEVEMENT_ID_SCORE_50"},
            {100, "ACHIEVEMENT_ID_SCORE_100"},
        };

        /// <summary>
        /// Remember-stage length for the current round, clamped to the last list entry. With 5
        /// entries, round 3 reads index 2 and round 7 reads index 4.
        /// </summary>
        public float RememberTime
        {
            get
            {
                if (_round > _roundTimes.Count)
                {
                    return _roundTimes[_roundTimes.Count - 1];
                }
                return _roundTimes[_round - 1];
            }
        }

        /// <summary>
        /// Guess time per substage for the current round, with the same clamping as `RememberTime`.
        /// </summary>
        public float GuessTime
        {
            get
            {
                if (_round > _guessTimes.Count)
                {
                    return _guessTimes[_guessTimes.Count - 1];
                }
                return _guessTimes[_round - 1];
            }
        }

        /// <summary>
        /// Wires the preview buttons and hides every animated element, so the first
        /// `StartRememberStage` can scale and slide them in.
        /// </summary>
        private void Start()
        {
            _previewRemember.GetComponent<Button>().onClick.AddListener(SkipRememberStage);
            for (var idx = 0; idx < _heroesPreviews.Count; idx++)
            {
                // The loop variable is copied so that each listener captures its own index rather
                // than the final value of `idx`.
                var index = idx;
                _heroesPreviews[idx].GetComponent<Button>().onClick.AddListener(() =>
                {
                    PickFace(index);
                });
                _heroesPreviewsRect.Add(_heroesPreviews[idx].GetComponent<RectTransform>());
                // Previews start hidden at zero scale; `GuessStageResetElements` sets scale one
                // and `GenerateFacesForGuessStage` activates the needed ones.
                _heroesPreviewsRect[idx].localScale = Vector3.zero;
                _heroesPreviewsRect[idx].gameObject.SetActive(false);
            }

            _successExpBar.transform.localScale = Vector3.zero;
            // Primes the bar with the saved experience, so later animations start from the right
            // value.
            _successExpBar.SetNewValue(GameController.Instance.gameData.Exp);

            _stepLineRect = _stepLine.GetComponent<RectTransform>();
            // Parks the step line below its resting position; `StartRememberStage` slides it to
            // zero.
            _stepLineRect.anchoredPosition = new Vector2(0, -150);
            _stepLine.gameObject.SetActive(false);

            // Success label is collapsed on X only, matching the `DOScaleX` tweens that show and
            // hide it.
            _successLabel.localScale = new Vector3(0f, 1f, 1f);

            // Captured after the scene loads, so every later resize multiplies this original scale
            // instead of compounding.
            _heroesContainerScale = _heroesContainer.localScale;
        }

        /// <summary>
        /// Advances whichever timer belongs to the current stage and reacts once it expires. Each
        /// expiry handler changes `_stage`, so it fires only once.
        /// </summary>
        private void Update()
        {
            if (_blockUpdateFunction)
            {
                return;
            }
            switch (_stage)
            {
                case Stage.Remember:
                    _stageTimer += Time.deltaTime;
                    // Fills the bar from 0 to 1; for example, with a 4 s remember time, 1 s
                    // elapsed shows 0.25.
                    _timeBar.value = Mathf.Clamp01(_stageTimer / RememberTime);

                    if (_stageTimer >= RememberTime)
                    {
                        GameController.Instance.soundsSystem.Play(_clockTimeout, 2);
                        // Timing out the remember stage moves on to guessing, the same as tapping
                        // the preview.
                        StartGuessingStage();
                    }
                    break;
                case Stage.Guess:
                    _stageTimer += Time.deltaTime;
                    _timeBar.value = Mathf.Clamp01(_stageTimer / GuessTime);

                    if (_stageTimer >= GuessTime)
                    {
                        GameController.Instance.soundsSystem.Play(_clockTimeout, 2);
                        // Running out of guess time is handled like a wrong pick and offers a
                        // continue.
                        ShowContinueView();
                    }
                    break;
                case Stage.Continue:
                    if (_continueTimeBarEnabled)
                    {
                        _stageTimer += Time.deltaTime;
                        _continueTimeBar.time = Mathf.Clamp01(_stageTimer / _continueTime);

                        if (_stageTimer >= _continueTime)
                        {
                            // The offer expired without a choice, so the game ends with a
                            // one-second delay before the result view.
                            GameOver(1f);
                            _stepLineRect.DOAnchorPos(new Vector2(0, -300f), .45f);
                        }
                    }
                    else
                    {
                        // Holds the bar empty while the countdown is paused, so it restarts
                        // visually from zero.
                        _continueTimeBar.time = 0f;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Button handler on the remember preview; ignored outside the remember stage or during a
        /// transition.
        /// </summary>
        private void SkipRememberStage()
        {
            if (_stage == Stage.Remember && _blockUpdateFunction == false)
            {
                StartGuessingStage();
            }
        }

        /// <summary>
        /// Switches to the guess stage starting with clothes. Input stays blocked until the stage
        /// view has changed, and `SetGuessSubstage` also blocks while the previews are rebuilt.
        /// </summary>
        private void StartGuessingStage()
        {
            _stage = Stage.Guess;
            _blockUpdateFunction = true;
            SetGuessSubstage(GuessSubstage.Clothes);

            _stagesViewSwitcher.ChangeView("Guess Stage", 0f, () =>
            {
                _blockUpdateFunction = false;
            });
            _stepLine.Set(1);
            GameController.Instance.soundsSystem.Play(_stageChange, 0);
        }

        /// <summary>
        /// Enters one guess substage: restarts its timer, shows the localized title whose key is
        /// the lower-case enum name (for example "hair"), and rebuilds the previews.
        /// </summary>
        private void SetGuessSubstage(GuessSubstage stage)
        {
            _guessSubstage = stage;
            _stageTimer = 0f;
            _stagesTitles.SetTitle(Localization.Instance.GetText(stage.ToString().ToLower()));
            StartCoroutine(GenerateFacesCoroutine());
        }

        /// <summary>
        /// Collapses the visible previews on X over 0.1 s, swaps their faces while they are
        /// invisible, then expands them again. Input and timers stay blocked for about 0.2 s.
        /// </summary>
        private IEnumerator GenerateFacesCoroutine()
        {
            _blockUpdateFunction = true;
            for (var idx = 0; idx < _previewsNumber; idx++)
            {
                _heroesPreviews[idx].transform.DOScaleX(0f, 0.1f);
            }

            yield return new WaitForSeconds(0.1f);

            GenerateFacesForGuessStage();
            for (var idx = 0; idx < _previewsNumber; idx++)
            {
                _heroesPreviews[idx].transform.DOScaleX(1f, 0.1f);
            }

            yield return new WaitForSeconds(0.1f);
            _blockUpdateFunction = false;
        }

        /// <summary>
        /// Fills the active previews for the current substage. The correct slot copies the target's
        /// features up to the current one. Each decoy copies the target's earlier features and
        /// takes only the current feature from a random hero of the same gender. A decoy is redrawn
        /// whenever its feature repeats one already used, whether by the target or by an earlier
        /// decoy.
        /// </summary>
        private void GenerateFacesForGuessStage()
        {
            _correctIndex = UnityEngine.Random.Range(0, _previewsNumber);

            // Seeded with the target so that no decoy can show the correct feature by chance.
            var generatedHeroes = new List<Hero>() {_roundData.hero};

            for (var idx = 0; idx < _heroesPreviews.Count; idx++)
            {
                // Activates exactly the first `_previewsNumber` previews and deactivates the rest.
                _heroesPreviews[idx].gameObject.SetActive(idx < _previewsNumber);
            }

            switch (_guessSubstage)
            {
                case GuessSubstage.Clothes:
                    // In the clothes substage, decoys take both body and clothes from the random
                    // hero, while later substages keep the target's body.
                    for (var idx = 0; idx < _previewsNumber; idx++)
                    {
                        var hero = new Hero();
                        if (idx == _correctIndex)
                        {
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                        }
                        else
                        {
                            var newHero = GameController.Instance.heroesDatabase.GenerateHero(_roundData.hero.gender);
                            var skip = false;
                            foreach (var genHero in generatedHeroes)
                            {
                                if (newHero.clothes == genHero.clothes)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                            if (skip)
                            {
                                // Repeats the same slot with a new random hero; the loop only
                                // finishes once the database has enough distinct values of this
                                // feature for the gender.
                                idx--;
                                continue;
                            }
                            hero.body = newHero.body;
                            hero.clothes = newHero.clothes;
                            // The random hero is recorded, not the built preview hero, because
                            // only the feature compared in this substage matters.
                            generatedHeroes.Add(newHero);
                        }
                        _heroesPreviews[idx].Apply(hero);
                    }
                    break;
                case GuessSubstage.Hair:
                    for (var idx = 0; idx < _previewsNumber; idx++)
                    {
                        var hero = new Hero();
                        if (idx == _correctIndex)
                        {
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = _roundData.hero.hairs;
                        }
                        else
                        {
                            var newHero = GameController.Instance.heroesDatabase.GenerateHero(_roundData.hero.gender);
                            var skip = false;
                            foreach (var genHero in generatedHeroes)
                            {
                                if (newHero.hairs == genHero.hairs)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                            if (skip)
                            {
                                idx--;
                                continue;
                            }
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = newHero.hairs;
                            generatedHeroes.Add(newHero);
                        }
                        _heroesPreviews[idx].Apply(hero);
                    }
                    break;
                case GuessSubstage.Mouth:
                    for (var idx = 0; idx < _previewsNumber; idx++)
                    {
                        var hero = new Hero();
                        if (idx == _correctIndex)
                        {
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = _roundData.hero.hairs;
                            hero.mouth = _roundData.hero.mouth;
                        }
                        else
                        {
                            var newHero = GameController.Instance.heroesDatabase.GenerateHero(_roundData.hero.gender);
                            var skip = false;
                            foreach (var genHero in generatedHeroes)
                            {
                                if (newHero.mouth == genHero.mouth)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                            if (skip)
                            {
                                idx--;
                                continue;
                            }
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = _roundData.hero.hairs;
                            hero.mouth = newHero.mouth;
                            generatedHeroes.Add(newHero);
                        }
                        _heroesPreviews[idx].Apply(hero);
                    }
                    break;
                case GuessSubstage.Eyes:
                    for (var idx = 0; idx < _previewsNumber; idx++)
                    {
                        var hero = new Hero();
                        if (idx == _correctIndex)
                        {
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = _roundData.hero.hairs;
                            hero.mouth = _roundData.hero.mouth;
                            hero.eyes = _roundData.hero.eyes;
                        }
                        else
                        {
                            var newHero = GameController.Instance.heroesDatabase.GenerateHero(_roundData.hero.gender);
                            var skip = false;
                            foreach (var genHero in generatedHeroes)
                            {
                                if (newHero.eyes == genHero.eyes)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                            if (skip)
                            {
                                idx--;
                                continue;
                            }
                            hero.body = _roundData.hero.body;
                            hero.clothes = _roundData.hero.clothes;
                            hero.hairs = _roundData.hero.hairs;
                            hero.mouth = _roundData.hero.mouth;
                            hero.eyes = newHero.eyes;
                            generatedHeroes.Add(newHero);
                        }
                        _heroesPreviews[idx].Apply(hero);
                    }
                    break;
                default:
                    break;
            }
            for (var idx = 0; idx < _previewsNumber; idx++)
            {
                // All previews share the target's background, so the colour gives nothing away.
                _heroesPreviews[idx].SetBackgroundColor(_roundData.hero.backgroundColor);
            }


            // Arranges the active previews around the container centre with a 24 px gap, each rect
            // offset by half its size plus 12. Two previews sit side by side in an enlarged
            // container. Three form a pair over a single centred one, four a 2x2 grid, five a row
            // of three over a pair, and six two rows of three.
            if (_previewsNumber == 2)
            {
                var firstRect = _heroesPreviewsRect[0];
                var secondRect = _heroesPreviewsRect[1];

                firstRect.anchoredPosition = new Vector2(-firstRect.rect.width / 2 - 12, 0);
                secondRect.anchoredPosition = new Vector2(secondRect.rect.width / 2 + 12, 0);

                // With only two previews, the container is enlarged by 25% to fill the space; the
                // other layouts reset it to the stored scale.
                _heroesContainer.localScale = _heroesContainerScale * 1.25f;
            }
            else if (_previewsNumber == 3)
            {
                var firstRect = _heroesPreviewsRect[0];
                var secondRect = _heroesPreviewsRect[1];
                var thirdRect = _heroesPreviewsRect[2];

                firstRect.anchoredPosition = new Vector2(-firstRect.rect.width / 2 - 12, firstRect.rect.height / 2 + 12);
                secondRect.anchoredPosition = new Vector2(secondRect.rect.width / 2 + 12, secondRect.rect.height / 2 + 12);
                thirdRect.anchoredPosition = new Vector2(0, -thirdRect.rect.height / 2 - 12);

                _heroesContainer.localScale = _heroesContainerScale * 1f;
            }
            else if (_previewsNumber == 4)
            {
                var firstRect = _heroesPreviewsRect[0];
                var secondRect = _heroesPreviewsRect[1];
                var thirdRect = _heroesPreviewsRect[2];
                var fourthRect = _heroesPreviewsRect[3];

                firstRect.anchoredPosition = new Vector2(-firstRect.rect.width / 2 - 12, firstRect.rect.height / 2 + 12);
                secondRect.anchoredPosition = new Vector2(secondRect.rect.width / 2 + 12, secondRect.rect.height / 2 + 12);
                thirdRect.anchoredPosition = new Vector2(-thirdRect.rect.width / 2 - 12, -thirdRect.rect.height / 2 - 12);
                fourthRect.anchoredPosition = new Vector2(fourthRect.rect.width / 2 + 12, -fourthRect.rect.height / 2 - 12);

                _heroesContainer.localScale = _heroesContainerScale * 1f;
            }
            else if (_previewsNumber == 5)
            {
                for (var idx = 0; idx < 3; idx++)
                {
                    var rect = _heroesPreviewsRect[idx];

                    // Centres a row of three: slot 0 at -(w+24), slot 1 at 0 and slot 2 at w+24;
                    // with a width of 200 this gives -224, 0 and 224.
                    var xpos = (rect.rect.width + 24) * idx - (rect.rect.width + 24);

                    rect.anchoredPosition = new Vector2(xpos, rect.rect.height / 2 + 12);
                }

                var firstRect = _heroesPreviewsRect[3];
                var secondRect = _heroesPreviewsRect[4];

                firstRect.anchoredPosition = new Vector2(-firstRect.rect.width / 2 - 12, -firstRect.rect.height / 2 - 12);
                secondRect.anchoredPosition = new Vector2(secondRect.rect.width / 2 + 12, -secondRect.rect.height / 2 - 12);

                _heroesContainer.localScale = _heroesContainerScale * 1f;
            }
            else
            {
                for (var idx = 0; idx < 3; idx++)
                {
                    var rect = _heroesPreviewsRect[idx];

                    var xpos = (rect.rect.width + 24) * idx - (rect.rect.width + 24);

                    rect.anchoredPosition = new Vector2(xpos, rect.rect.height / 2 + 12);
                }

                for (var idx = 3; idx < 6; idx++)
                {
                    var rect = _heroesPreviewsRect[idx];

                    // Same three-column spacing for the lower row, using `idx - 3` as the column.
                    var xpos = (rect.rect.width + 24) * (idx - 3) - (rect.rect.width + 24);

                    rect.anchoredPosition = new Vector2(xpos, -rect.rect.height / 2 - 12);
                }

                _heroesContainer.localScale = _heroesContainerScale * 1f;
            }

            // Every preview rect, active or not, is lowered by 80 px after the layout.
            foreach(var rect in _heroesPreviewsRect)
            {
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 80f);
            }
        }

        /// <summary>
        /// Click handler for a preview slot; only acts during an unblocked guess stage.
        /// </summary>
        private void PickFace(int index)
        {
            if (_stage == Stage.Guess && _blockUpdateFunction == false)
            {
                if (_correctIndex == index)
                {
                    // Scores first, so `Success` still sees the current substage when it checks
                    // whether the face is complete.
                    Success();
                    _blockUpdateFunction = true;
                    // Short press pulse of 0.12 s down to 0.92 and 0.12 s back up; the next
                    // substage starts only after it, with input blocked meanwhile.
                    _heroesPreviews[index].transform.DOScale(0.92f, .12f).OnComplete(() =>
                    {
                        _heroesPreviews[index].transform.DOScale(1f, .12f).OnComplete(() =>
                        {
                            NextGuessSubstage();
                            _blockUpdateFunction = false;
                        });
                    });
                }
                else
                {
                    // A wrong pick marks every slot except the correct one with its overlay,
                    // showing the answer before the continue view appears.
                    for (var idx = 0; idx < _heroesPreviews.Count; idx++)
                    {
                        if (idx != _correctIndex)
                        {
                            _heroesPreviews[idx].GetComponent<HeroFrameOverlay>().SetVisibility(true);
                        }
                    }
                    GameController.Instance.soundsSystem.Play(_choiceBad, 0);
                    ShowContinueView();
                    // Hides the substage title, which `StartRememberStage` scales back in.
                    _stagesTitles.transform.DOScaleX(0f, .45f);
                }
            }
        }

        /// <summary>
        /// Enters the continue stage: restarts its timer but keeps the countdown paused until the
        /// continue view has arrived after a 1.5 s delay. It also clears the previews and step
        /// line.
        /// </summary>
        private void ShowContinueView()
        {
            _stage = Stage.Continue;
            _stageTimer = 0f;
            _continueTimeBarEnabled = false;
            GameController.Instance.viewSwitcher.ChangeView("Continue", 1.5f, () => {
                _continueTimeBarEnabled = true;
            });
            HideActivePreviews();
            _stagesViewSwitcher.ChangeView("RememberStage", 1f);
            _stepLineRect.DOAnchorPos(new Vector2(0, -300f), .45f);
            // The pay option is shown only when the player already holds at least `ContinueCost`
            // diamonds.
            _continuePayButton.SetActive(GameController.Instance.gameData.Diamonds >= ContinueCost);
            _continuePayButton.SetCostValue(ContinueCost);
            _continueUsed = true;
        }

        /// <summary>
        /// Shrinks only the previews that are currently active, after `delay` seconds.
        /// </summary>
        private void HideActivePreviews(float delay = .75f)
        {
            foreach (var preview in _heroesPreviews)
            {
                if (preview.gameObject.activeSelf)
                {
                    preview.transform.DOScale(0f, .25f).SetDelay(delay);
                }
            }
        }

        /// <summary>
        /// Offers a reward ad during the continue stage. The countdown freezes and music pauses
        /// while the ad runs.
        /// </summary>
        public void ContinueForAd()
        {
            if (_stage == Stage.Continue)
            {
                _continueTimeBarEnabled = false;
                GameController.Instance.musicSystem.Pause();
                GameController.Instance.adsManager.ShowRewardAd(() =>
                {
                    GameController.Instance.musicSystem.Resume();
                    // Continuing starts a new round with a new face; score, face count and preview
                    // count carry over, because `PrepareNewSession` is not called.
                    GameController.Instance.viewSwitcher.ChangeView("Gameplay", 0f, StartRememberStage);
                }, () =>
                {
                    // Second callback: music resumes and the countdown runs again, so the player
                    // can still choose another option before it expires.
                    Debug.Log("Continung time bar!");
                    GameController.Instance.musicSystem.Resume();
                    _continueTimeBarEnabled = true;
                });
            }
        }

        /// <summary>
        /// Continues without an ad. Players with ads removed continue for free; others pay
        /// `ContinueCost` diamonds. Nothing happens if they cannot pay.
        /// </summary>
        public void TryToContinue()
        {
            if (_stage == Stage.Continue)
            {
                if (GameController.Instance.gameData.AdsRemoved)
                {
                    _continueTimeBarEnabled = false;
                    GameController.Instance.viewSwitcher.ChangeView("Gameplay", 0f, StartRememberStage);
                }
                else
                {
                    if (GameController.Instance.gameData.Diamonds >= ContinueCost)
                    {
                        GameController.Instance.gameData.Diamonds -= ContinueCost;
                        _continueTimeBarEnabled = false;
                        GameController.Instance.viewSwitcher.ChangeView("Gameplay", 0f, StartRememberStage);
                    }
                }
            }
        }

        /// <summary>
        /// Player declined the offer: ends the game with only a 0.15 s delay before the result
        /// view.
        /// </summary>
        public void CloseContinue()
        {
            if (_stage == Stage.Continue)
            {
                GameOver(0.15f);
                _stepLineRect.DOAnchorPos(new Vector2(0f, -300), .45f);
            }
        }

        /// <summary>
        /// Adds one point for every correct pick, so a complete face is worth 4 points. Only the
        /// last substage also awards 10 experience, counts the face, and may add a preview.
        /// </summary>
        private void Success()
        {
            _score++;
            _scoreLabel.UpdateValue(_score);
            GameController.Instance.soundsSystem.Play(_choiceGood, 0);
            if (GetNextGuessSubstage() == GuessSubstage.Done)
            {
                GameController.Instance.gameData.Exp += 10;
                _facesGuessed++;
                foreach (var round in _roundsToIncreasePreviews)
                {
                    // Example: with thresholds {2,3,6,10}, the first completed face makes
                    // `_facesGuessed` equal 1 = 2 - 1, so previews go from 2 to 3.
                    if (_facesGuessed == round - 1)
                    {
                        _previewsNumber++;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the session: picks the rank-up or game-over view, then folds this session's score,
        /// faces and diamonds into the saved data. It also submits leaderboards, schedules a
        /// notification and reports score achievements.
        /// </summary>
        private void GameOver(float delay = 1f)
        {
            _stage = Stage.GameOver;
            HideActivePreviews();
            int newRank = GameController.Instance.GetRankToUnlock(_score);
            if (newRank >= 0)
            {
                // `GetRankToUnlock` returns a non-negative rank when the score earns one; the
                // difference from the saved rank is stored before the saved rank is overwritten.
                GameController.Instance.ranksUnlocked = newRank - GameController.Instance.gameData.Rank;
                Debug.Log(GameController.Instance.ranksUnlocked);
                GameController.Instance.gameData.Rank = newRank;
                GameController.Instance.viewSwitcher.ChangeView("RankUp", delay);
            }
            else
            {
                GameController.Instance.viewSwitcher.ChangeView("GameOver", delay);
                GameController.Instance.soundsSystem.Stop(1);
                GameController.Instance.soundsSystem.Play(_gameOverSfx, 0);
            }

            // Checked before `BestScore` is updated below; otherwise a new best could never be
            // detected.
            bool newRecord = _score > GameController.Instance.gameData.BestScore;

            GameController.Instance.gameData.FacesGuessed += _facesGuessed;

            GameController.Instance.leaderboards.SubmitGuessedFaces(GameController.Instance.gameData.FacesGuessed);

            // Rewards half the score rounded up: a score of 7 gives 4 diamonds and 0 gives none.
            int diamonds = Mathf.CeilToInt(_score / 2f);
            GameController.Instance.gameData.Diamonds += diamonds;
            GameController.Instance.gameData.TotalScored += _score;
            GameController.Instance.gameData.GamesPlayed++;

            _gameOver.UpdateStats(_score, newRecord, diamonds);
            _gameOver.SetHero(_roundData.hero);

            if (newRecord)
            {
                GameController.Instance.gameData.BestScore = _score;
                GameController.Instance.leaderboards.SubmitScore(_score);
            }
            
            GameController.Instance.gameData.ProcessScore(_score);

            GameController.Instance.musicSystem.Pause();
            GameController.Instance.gameData.PlayedFirstMatch = true;

            // Runs after a 1.5 s wait, while the result view is showing.
            StartCoroutine(ScheduledSetNotifications(1.5f));

            // Every threshold at or below the score is reported; for example, a score of 35
            // reports 10, 20 and 30.
            CheckScoreAchievement(_score, 10);
            CheckScoreAchievement(_score, 20);
            CheckScoreAchievement(_score, 30);
            CheckScoreAchievement(_score, 40);
            CheckScoreAchievement(_score, 50);
            CheckScoreAchievement(_score, 100);
        }

        /// <summary>
        /// Reports the achievement for `target` as fully complete when `current` has reached it;
        /// the success flag is only logged.
        /// </summary>
        private void CheckScoreAchievement(int current, int target)
        {
            if (current >= target)
            {
                string ach = _scoreAchievementsKeys[target];
                Social.ReportProgress(ach, 100.0f, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Reported progress");
                    }
                });
            }
        }

        /// <summary>
        /// After `t` seconds, schedules the notification unless one is already pending, so repeated
        /// game overs do not stack them.
        /// </summary>
        private IEnumerator ScheduledSetNotifications(float t)
        {
            yield return new WaitForSeconds(t);

            if (!Notifications.instance.HasScheduled())
            {
                Notifications.instance.ScheduleNotification();
            }
        }

        /// <summary>
        /// Moves to the next substage, or, after the eyes, finishes the face and enters the success
        /// stage.
        /// </summary>
        private void NextGuessSubstage()
        {
            var nextStage = GetNextGuessSubstage();

            if(nextStage != GuessSubstage.Done)
            {
                SetGuessSubstage(nextStage);
                _stepLine.Next();
            }
            else
            {
                GameController.Instance.soundsSystem.Play(_faceCompleted, 0);
                FaceGuessed();
                // Set after `FaceGuessed`, whose tween callbacks later call `StartRememberStage`
                // and switch the stage again.
                _stage = Stage.Success;
            }
        }

        /// <summary>
        /// Plays the success sequence: enlarges and centres the correct preview and shrinks the
        /// rest. It then animates the experience bar from 10 below the current value up to it,
        /// because `Success` already added the 10. Finally it moves the face away and starts the
        /// next round.
        /// </summary>
        private void FaceGuessed()
        {
            GameController.Instance.musicSystem.Pause();
            for (var idx = 0; idx < _heroesPreviews.Count; idx++)
            {
                if (idx == _correctIndex)
                {
                    _heroesPreviews[idx].transform.DOScale(1.8f, .45f);
                    var rect = _heroesPreviewsRect[idx];
                    rect.DOAnchorPos(new Vector2(0f, 0f), .45f);
                    _stepLineRect.DOAnchorPos(new Vector2(0f, -350f), .45f);
                }
                else
                {
                    _heroesPreviews[idx].transform.DOScale(0f, .25f);
                }
            }
            // Restores the container scale, undoing the 25% enlargement used in the two-preview
            // layout.
            _heroesContainer.DOScale(_heroesContainerScale.x, .25f);

            _starsParticleSystem.Play();
            _successLabel.DOScaleX(1, .25f);

            _stagesTitles.transform.DOScale(0f, .45f).OnComplete(() =>
            {
                _successExpBar.SetNewValue(Mathf.Max(GameController.Instance.gameData.Exp - 10, 0));
                _successExpBar.transform.DOScale(1f, .45f).OnComplete(() =>
                {
                    _successExpBar.SetNewValue(GameController.Instance.gameData.Exp, true, () =>
                    {
                        // A level-up goes through the reward flow, and the next round starts only
                        // when the reward view hides. Otherwise the next round starts after a
                        // fixed 1.25 s.
                        if (GameController.Instance.gameData.Exp >= GameController.Instance.gameData.NextLevelExp)
                        {
                            StartCoroutine(DelayedAction(.5f, () =>
                            {
                                GameController.Instance.soundsSystem.Play(_reward, 0);
                            }));
                            // Drops the face far below the screen; its scale is then zeroed so it
                            // stays hidden until the round reset.
                            _heroesPreviewsRect[_correctIndex].DOAnchorPos(new Vector2(0, -1900), .64f).SetDelay(.25f).OnComplete(() =>
                            {
                                _heroesPreviews[_correctIndex].transform.localScale = Vector3.zero;
                                _scoreBackgroundRect.DOAnchorPos(new Vector2(0, 200f), .33f );
                                StartCoroutine(DelayedAction(.25f, GameController.Instance.ExperienceCheck));
                                // Registered as a hide action so the next round waits for the
                                // player to dismiss the reward.
                                GameController.Instance.rewardView.onHideActions.Add(() =>
                                {
                                    StartCoroutine(DelayedAction(0.1f, StartRememberStage));
                                });
                            });
                            _successLabel.DOScaleX(0f, .25f);
                        }
                        else
                        {
                            _successLabel.DOScaleX(0f, .25f);
                            _heroesPreviewsRect[_correctIndex].DOAnchorPos(new Vector2(0, -1900), .64f).SetDelay(.25f).OnComplete(() =>
                            {
                                _heroesPreviews[_correctIndex].transform.localScale = Vector3.zero;
                            });
                            StartCoroutine(DelayedAction(1.25f, StartRememberStage));
                        }
                    });
                });
            });
            GameController.Instance.soundsSystem.Stop(1);
        }

        /// <summary>
        /// Returns all previews to the centre at full scale and inactive; the next guess substage
        /// activates and positions the ones it needs.
        /// </summary>
        private void GuessStageResetElements()
        {
            for(var idx = 0; idx < _heroesPreviews.Count; idx++)
            {
                _heroesPreviewsRect[idx].anchoredPosition = Vector2.zero;
                _heroesPreviews[idx].transform.localScale = Vector3.one;
                _heroesPreviews[idx].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Restarts play from the success stage only, switching back to the gameplay view first.
        /// </summary>
        private void SuccessContinue()
        {
            if (_stage == Stage.Success)
            {
                GameController.Instance.viewSwitcher.ChangeView("Gameplay");
                StartRememberStage();
            }
        }

        /// <summary>
        /// Substage order is clothes, hair, mouth, eyes; any other value, including eyes and
        /// `Done`, yields `Done`.
        /// </summary>
        private GuessSubstage GetNextGuessSubstage()
        {
            switch(_guessSubstage)
            {
                case GuessSubstage.Clothes:
                    return GuessSubstage.Hair;
                case GuessSubstage.Hair:
                    return GuessSubstage.Mouth;
                case GuessSubstage.Mouth:
                    return GuessSubstage.Eyes;
                default:
                    return GuessSubstage.Done;
            }
        }

        /// <summary>
        /// Resets per-session counters. Sessions always start with two previews, regardless of how
        /// many the previous session reached.
        /// </summary>
        private void PrepareNewSession()
        {
            _score = 0;
            _facesGuessed = 0;
            _round = 0;
            _continueUsed = false;
            _previewsNumber = 2;
            _scoreLabel.Reset();
        }
        
        /// <summary>
        /// Picks the face for the new round and shows it on the remember preview. A positive
        /// `ForceFace` is a one-based index into the hero database and is consumed once, so later
        /// rounds are random again.
        /// </summary>
        private void PrepareRound()
        {
            if (GameController.Instance.gameData.ForceFace > 0)
            {
                var previewHero = GameController.Instance.heroesDatabase.heroes[GameController.Instance.gameData.ForceFace - 1].hero;
                // Builds a new hero from the database entry, so clearing `displayName` below
                // leaves the entry itself untouched.
                _roundData.hero = new Hero
                {
                    gender = previewHero.gender,
                    hairs = previewHero.hairs,
                    body = previewHero.body,
                    eyes = previewHero.eyes,
                    mouth = previewHero.mouth,
                    clothes = previewHero.clothes,
                    backgroundColor = previewHero.backgroundColor
                };
                GameController.Instance.gameData.ForceFace = 0;
            }
            else
            {
                // Random faces get a random background as well; forced faces keep the background
                // stored with them.
                _roundData.hero = GameController.Instance.heroesDatabase.GenerateHero();
                _roundData.hero.backgroundColor = GameController.Instance.heroesDatabase.GetRandomBackgroundColor();
            }
            // Clears the name, so no name is shown during the remember stage.
            _roundData.hero.displayName = string.Empty;
            _previewRemember.Apply(_roundData.hero);
            _stageTimer = 0f;
        }

        /// <summary>
        /// Starts a round: new face, reset previews, remember title and a zeroed step line. It also
        /// starts the gameplay music if the menu music is on or nothing is playing.
        /// </summary>
        private void StartRememberStage()
        {
            _stage = Stage.Remember;
            PrepareRound();

            _stagesViewSwitcher.ChangeView("Remember Stage");
            GuessStageResetElements();
            
            _stagesTitles.SetTitle(Localization.Instance.GetText("remember"), false);

            // The substage title is scaled back in only after the experience bar has shrunk away.
            _successExpBar.transform.DOScale(0f, .25f).OnComplete(() =>
            {
                _stagesTitles.transform.DOScale(1f, .25f);
                _successExpBar.UpdateFace();
            });
            _successLabel.DOScaleX(0f, .25f);
            _scoreBackgroundRect.DOAnchorPos(new Vector2(0f, 0f), .25f);
            _stepLine.gameObject.SetActive(true);
            _stepLineRect.DOAnchorPos(Vector2.zero, .45f);
            _stepLine.Set(0);

            if (GameController.Instance.musicSystem.PlayingNow == MusicSystem.MusicType.Menu || GameController.Instance.musicSystem.IsPlaying == false)
            {
                GameController.Instance.musicSystem.SetVolume(0.5f);
                GameController.Instance.musicSystem.PlayGameplay();
            }

            // Shows the finger hint once per install, and never on a session's first round, since
            // `_round` is still 0 then; the flag is saved in prefs.
            if (_round >= 1 && ObscuredPrefs.GetInt("Finger") == 0)
            {
                _finger.TriggerAnimation();
                ObscuredPrefs.SetInt("Finger", 1);
            }

            // Incremented last, so the first round of a session reads index 0 of the time lists.
            _round++;
        }

        /// <summary>
        /// Public entry point for a new game: resets session state, shows the gameplay view and
        /// starts the first round.
        /// </summary>
        public void StartNewSession()
        {
            PrepareNewSession();
            GameController.Instance.viewSwitcher.ChangeView("Gameplay");
            StartRememberStage();
        }

        /// <summary>
        /// Runs `action` after `delay` seconds; a null action just ends the wait.
        /// </summary>
        private IEnumerator DelayedAction(float delay, CustomAction action)
        {
            yield return new WaitForSeconds(delay);
            if (action != null)
            {
                action();
            }
        }

        #region Enums

        /// <summary>
        /// Guess substages in play order; `Done` marks a fully guessed face and is never shown as a
        /// substage.
        /// </summary>
        private enum GuessSubstage
        {
            Clothes,
            Hair,
            Mouth,
            Eyes,
            Done
        }

        /// <summary>
        /// Session stages driven by `Update` and the click handlers; `GameOver` also covers the
        /// time before any session has started.
        /// </summary>
        private enum Stage
        {
            Remember,
            Guess,
            Success,
            GameOver,
            Continue
        }

        #endregion

        #region Delegates and Structs

        private delegate void CustomAction();

        /// <summary>
        /// Data for the current round; only the target hero is kept.
        /// </summary>
        private struct RoundData
        {
            public Hero hero;
        }

        #endregion
    }
}
