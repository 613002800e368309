// The game's scene, built in code as the engine would load it: objects, components, serialized fields set by
// name and buttons wired where the editor would wire them. Sprites and clips are blank named placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BRARIVEL.FaceGuess.Presentation;
using BRARIVEL.FaceGuess.Systems;
using BRARIVEL.FaceGuess.Systems.AdsNetworks;
using BRARIVEL.FaceGuess.Tests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects, components and references that a loaded scene would hold. Build
/// makes the root Game object and its systems first, then content data, prefabs, the canvas and
/// each view, and finally hands the systems to the controller. Each helper that makes a button,
/// label or badge registers it with the controller in _gc, so Build must assign _gc before any of
/// them runs.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Sixteen heroes and eighteen themes are generated, and the loops in Build use these counts
    /// directly. Changing one changes how many holders or themes the databases receive.
    /// </summary>
    public const int HeroCount = 16, ThemeCount = 18;

    /// <summary>
    /// Pairs of a HeroPreview field name and the child object name Preview gives it. The order also
    /// sets sibling order, and in engine UI later siblings draw over earlier ones. So back hair
    /// sits under the body, and front hair sits over the eyes.
    /// </summary>
    static readonly string[][] Parts =
    {
        new[] { "_backHair", "Back Hair" }, new[] { "_body", "Body" }, new[] { "_clothes", "Clothes" },
        new[] { "_mouth", "Mouth" }, new[] { "_eyes", "Eyes" }, new[] { "_frontHair", "Front Hair" },
    };

    /// <summary>
    /// Rows of id, English text and German text. Language reads column 1 or 2 of each row, so every
    /// row needs all three entries. The rank_ ids match the rank names made in Build.
    /// </summary>
    static readonly string[][] Texts =
    {
        new[] { "remember", "Remember!", "Merken!" }, new[] { "clothes", "Clothes", "Kleidung" },
        new[] { "hair", "Hair", "Haare" }, new[] { "mouth", "Mouth", "Mund" }, new[] { "eyes", "Eyes", "Augen" },
        new[] { "rank_0", "Rookie", "Neuling" }, new[] { "rank_1", "Observer", "Beobachter" },
        new[] { "rank_2", "Detective", "Detektiv" }, new[] { "rank_3", "Profiler", "Profiler" },
        new[] { "rank_4", "Face Master", "Gesichtsmeister" }, new[] { "rank_5", "Legend", "Legende" },
        new[] { "play", "Play", "Spielen" }, new[] { "gift", "Gift", "Geschenk" }, new[] { "themes", "Themes", "Designs" },
        new[] { "faces", "Faces", "Gesichter" }, new[] { "statistics", "Statistics", "Statistik" },
        new[] { "ranks", "Ranks", "Ränge" }, new[] { "settings", "Settings", "Einstellungen" },
        new[] { "no_ads", "No Ads", "Keine Werbung" }, new[] { "leaderboards", "Leaderboards", "Bestenlisten" },
        new[] { "share", "Share", "Teilen" }, new[] { "free_diamonds", "Free Diamonds", "Gratis-Diamanten" },
        new[] { "buy_gems", "Buy Gems", "Edelsteine kaufen" }, new[] { "exit", "Exit", "Beenden" },
        new[] { "home", "Home", "Start" }, new[] { "back", "Back", "Zurück" }, new[] { "success", "Success!", "Geschafft!" },
        new[] { "continue", "Continue", "Weiter" }, new[] { "watch_ad", "Watch Ad", "Werbung ansehen" },
        new[] { "no_thanks", "No Thanks", "Nein danke" }, new[] { "play_again", "Play Again", "Nochmal" },
        new[] { "new_record", "New Record!", "Neuer Rekord!" }, new[] { "apply", "Apply", "Anwenden" },
        new[] { "buy", "Buy", "Kaufen" }, new[] { "unlock_all", "Unlock All", "Alle freischalten" },
        new[] { "sound", "Sound", "Ton" }, new[] { "music", "Music", "Musik" },
        new[] { "ads_tracking", "Ads Tracking", "Werbe-Tracking" }, new[] { "reset", "Reset", "Zurücksetzen" },
        new[] { "buy_diamonds", "Buy With Diamonds", "Mit Diamanten kaufen" }, new[] { "ok", "OK", "OK" },
        new[] { "close", "Close", "Schließen" },
    };

    /// <summary>
    /// The controller being built, kept static so Label, Btn and Badge can add to its lists of
    /// localized labels and themed elements without passing it along. It is null until Build
    /// assigns it, and those helpers would throw a null reference before then.
    /// </summary>
    static GameController _gc;

    /// <summary>Builds the whole scene; the player then wakes it on start.</summary>
    public static GameController Build()
    {
        // All core systems are components of this one root object.
        var game = Obj("Game");
        _gc = game.AddComponent<GameController>();
        var data = game.AddComponent<GameData>();
        var session = game.AddComponent<GameSession>();
        var shop = game.AddComponent<ThemesShop>();
        var heroes = game.AddComponent<HeroesDatabase>();
        var themes = game.AddComponent<ThemesDatabase>();
        var ranks = game.AddComponent<RanksDatabase>();
        var localization = game.AddComponent<Localization>();
        var music = game.AddComponent<MusicSystem>();
        // The music source is fetched from the Game object after MusicSystem is added, not added
        // here. It is later set as MusicSystem's _audioSource.
        var musicSource = game.GetComponent<AudioSource>();
        var leaderboards = game.AddComponent<Leaderboards>();
        game.AddComponent<Notifications>();
        game.AddComponent<ApplovinAnals>();
        var share = game.AddComponent<Share>();
        var buyGems = game.AddComponent<BuyGemsViewController>();
        var expUpdater = game.AddComponent<ExpBarUpdaterImmediate>();

        var soundsObject = Obj("Sounds");
        var sounds = soundsObject.AddComponent<SoundsSystem>();
        // SoundsSystem receives three sources: whatever source GetComponent finds on the Sounds
        // object, followed by two newly added ones.
        Set(sounds, "_audioSources", new[] { soundsObject.GetComponent<AudioSource>(), soundsObject.AddComponent<AudioSource>(), soundsObject.AddComponent<AudioSource>() });

        var adsObject = Obj("Ads");
        var ads = adsObject.AddComponent<AdsManager>();
        adsObject.AddComponent<AdsNetwork_AppLovin>();
        adsObject.AddComponent<AdsNetwork_UnityAds>();

        // The purchaser sits on its own root object. Its price labels and buttons are wired in
        // further down in Build.
        var purchaser = Obj("Purchaser").AddComponent<GuessFacePurchaser>();

        // Content
        for (var i = 0; i < HeroCount; i++)
        {
            // Each hero is wrapped in a holder asset, and n names its sprites. For example, i = 7
            // gives "hero 07 body", while displayName is one-based, so the same hero shows as
            // "Hero 8".
            var holder = ScriptableObject.CreateInstance<HeroHolder>();
            string n = "hero " + i.ToString("00");
            // Hair is one part with separate back and front sprites, unlike the single-sprite
            // parts made by Part.
            var hairs = ScriptableObject.CreateInstance<HeroPart_Hairs>();
            hairs.gender = Gender.Unisex;
            hairs.hairsBack = new Sprite(n + " back hair");
            hairs.hairsFront = new Sprite(n + " front hair");
            holder.hero = new Hero
            {
                displayName = "Hero " + (i + 1), gender = Gender.Unisex, hairs = hairs, body = Part(n + " body"),
                eyes = Part(n + " eyes"), mouth = Part(n + " mouth"), clothes = Part(n + " clothes"),
                headPreview = new Sprite(n + " head"), backgroundColor = Tint(i),
            };
            heroes.heroes.Add(holder);
        }
        for (var i = 0; i < ThemeCount; i++)
        {
            // Price is zero for the first three themes and 40 times the index after, so theme 3
            // costs 120 and theme 17 costs 680. Colours come from Tint with offset indices, so a
            // theme's button, notification, pay button and hero background colours differ from
            // each other.
            themes.themes.Add(new Theme
            {
                background = new Sprite("theme " + i.ToString("00") + " background"), value = i < 3 ? 0 : 40 * i,
                buttonColor = Tint(i), buttonLabelColor = Color.white, notificationsColor = Tint(i + 5),
                payButtonColor = Tint(i + 9), heroBackground = Tint(i + 2),
            });
        }
        // Points needed for each rank, rising from 0. Rank i is named rank_i, which is also its
        // localization id in Texts.
        int[] points = { 0, 5, 12, 24, 40, 60 };
        for (var i = 0; i < points.Length; i++)
        {
            ranks.ranks.Add(new Rank { name = "rank_" + i, pointsToUnlock = points[i], sprite = new Sprite("rank " + i), spriteWithBorder = new Sprite("rank " + i + " border") });
        }
        // English reads column 1 of Texts and German reads column 2.
        Set(localization, "_languages", new List<LocalizationData> { Language(SystemLanguage.English, 1), Language(SystemLanguage.German, 2) });

        Set(music, "_audioSource", musicSource);
        Set(music, "_menuMusic", new AudioClip("menu music"));
        Set(music, "_gameplayClips", new List<AudioClip> { new AudioClip("gameplay music 1"), new AudioClip("gameplay music 2") });
        // Each session clip field gets a blank clip named after the field without its underscore;
        // for example, _choiceGood becomes "choiceGood sfx". A misspelled field name here makes
        // Set throw.
        foreach (var clip in new[] { "_clockTimeout", "_choiceGood", "_choiceBad", "_faceCompleted", "_gameOverSfx", "_clockTicking", "_stageChange", "_reward" })
        {
            Set(session, clip, new AudioClip(clip.Substring(1) + " sfx"));
        }
        // Five round times and five guess times, each list shrinking by half a second per entry.
        // This is the same count as the five step images made for the step line below.
        Set(session, "_roundTimes", new List<float> { 5f, 4.5f, 4f, 3.5f, 3f });
        Set(session, "_guessTimes", new List<float> { 6f, 5.5f, 5f, 4.5f, 4f });
        _gc.expBarSfx = new AudioClip("exp bar sfx");
        _gc.selectedSfx = new AudioClip("selected sfx");
        _gc.expBarDiamondsSprite = new Sprite("exp bar diamonds");

        // Prefabs
        var facePrefab = Player.NewPrefab("Face Preview Item");
        // The face prefab and the theme prefab get the same layout as in-scene previews, plus a
        // Button. They are set as _previewPrefab on the faces grid, the themes grid and the debug
        // panel.
        Preview(facePrefab);
        facePrefab.AddComponent<Button>();
        var themePrefab = Player.NewPrefab("Theme Preview");
        ThemeCard(themePrefab);
        themePrefab.AddComponent<Button>();

        // Canvas
        var canvas = Obj("Canvas");
        // The canvas raycaster is handed to the ads manager as _uiInput at the end of Build.
        var raycaster = canvas.AddComponent<GraphicRaycaster>();
        var background = Obj("Background", canvas);
        background.AddComponent<Image>();
        var views = Obj("Views", canvas);
        // This switcher is the parent of every full-screen view that View creates under Views. The
        // popups further down are direct children of the canvas instead, so they sit outside it.
        var switcher = views.AddComponent<ViewSwitcher>();

        // Menu
        var menu = View(views, "Menu");
        // Btn wires the click action, a themed colour and a localized label whose id is the last
        // argument.
        Btn(menu, "Play", _gc.StartGame, "play");
        Btn(menu, "Gift", _gc.ClaimGift, "gift");
        // The Themes and Faces buttons open their views and clear their notification in one click.
        // Each carries a badge image that a notification component lists as its only image.
        var themesBadge = Badge(Btn(menu, "Themes", () => { _gc.Themes(); _gc.DisableThemesNotification(); }, "themes"));
        Set(themesBadge.gameObject.AddComponent<ThemesNotification>(), "_images", new List<Image> { themesBadge });
        var facesBadge = Badge(Btn(menu, "Faces", () => { _gc.UnlockedFaces(); _gc.DisableFacesNotification(); }, "faces"));
        Set(facesBadge.gameObject.AddComponent<FacesNotification>(), "_images", new List<Image> { facesBadge });
        Btn(menu, "Statistics", _gc.Statistics, "statistics");
        Btn(menu, "Ranks", _gc.Ranks, "ranks");
        Btn(menu, "Settings", _gc.Settings, "settings");
        var noAdsButton = Btn(menu, "No Ads", _gc.NoAds, "no_ads");
        Btn(menu, "Leaderboards", leaderboards.Show, "leaderboards");
        Btn(menu, "Share", share.ShareScreenshoot, "share");
        Btn(menu, "Free Diamonds", _gc.WatchAdForDiamonds, "free_diamonds");
        Btn(menu, "Buy Gems", buyGems.OpenBuyGemsView, "buy_gems");
        // The language flag is a plain Button rather than one made by Btn, so it has no themed
        // colour and no label. A click calls NextLanguage.
        var flag = Obj("Flag", menu);
        flag.AddComponent<Image>();
        flag.AddComponent<Button>().onClick.AddListener(flag.AddComponent<FlagButton>().NextLanguage);
        Btn(menu, "Exit", _gc.Exit, "exit");
        var diamonds = Obj("Diamonds", menu);
        diamonds.AddComponent<Text>();
        _gc.diamonds = diamonds.AddComponent<Diamonds>();
        // The menu's exp bar is the only bar the immediate updater gets. The gameplay success bar
        // is given to the session instead.
        Set(expUpdater, "_bars", new List<ExpBar> { Bar(menu, "Exp Bar") });
        Obj("Platform Badge", menu).AddComponent<AndroidHideButton>();

        // Gameplay
        var gameplay = View(views, "Gameplay");
        var timeBar = Obj("Time Bar", gameplay).AddComponent<TimeBar>();
        Set(timeBar, "_leftFill", Img(timeBar.gameObject, "Left Fill", "time fill"));
        Set(timeBar, "_rightFill", Img(timeBar.gameObject, "Right Fill", "time fill"));
        var clock = Obj("Clock", timeBar.gameObject);
        // The clock is nested under the time bar, and the time bar holds it as _clock besides its
        // two fill images.
        Set(clock.AddComponent<Clock>(), "_fill", Img(clock, "Clock Fill", "clock fill"));
        Set(timeBar, "_clock", clock.GetComponent<Clock>());
        var title = Obj("Stage Title", gameplay);
        title.AddComponent<Text>();
        var stepLine = Obj("Step Line", gameplay).AddComponent<StepLine>();
        var steps = new List<Transform>();
        for (var i = 1; i <= 5; i++)
        {
            // Step images are numbered from 1, giving "Step 1" to "Step 5".
            steps.Add(Img(stepLine.gameObject, "Step " + i, "step " + i).transform);
        }
        Set(stepLine, "_stepsElements", steps);
        var score = Obj("Score", gameplay);
        score.AddComponent<Text>();
        var success = Label(gameplay, "Success", "success");
        var stars = Obj("Stars", gameplay).AddComponent<ParticleSystem>();
        var finger = Obj("Finger", gameplay).AddComponent<Finger>();
        Set(finger, "_hand", (RectTransform)Img(finger.gameObject, "Hand", "finger").transform);
        var stagesObject = Obj("Stages", gameplay);
        // A second switcher, inside Gameplay, changes between the remember and guess stages.
        var stages = stagesObject.AddComponent<ViewSwitcher>();
        var rememberStage = View(stagesObject, "Remember Stage");
        var remember = Preview(Obj("Preview Remember", rememberStage));
        remember.gameObject.AddComponent<Button>();
        var guessStage = View(stagesObject, "Guess Stage");
        var heroesContainer = Obj("Heroes", guessStage);
        var previews = new List<HeroPreview>();
        // Six guess choices, each clickable and each with a frame overlay image that uses the
        // "wrong frame" sprite.
        for (var i = 1; i <= 6; i++)
        {
            var preview = Preview(Obj("Preview " + i, heroesContainer));
            preview.gameObject.AddComponent<Button>();
            Set(preview.gameObject.AddComponent<HeroFrameOverlay>(), "_overlay", Img(preview.gameObject, "Overlay", "wrong frame"));
            previews.Add(preview);
        }
        // The session gets every gameplay element here. The continue bar, pay button and game-over
        // view are added to it as they are built below.
        Set(session, "_stagesViewSwitcher", stages);
        Set(session, "_timeBar", timeBar);
        Set(session, "_previewRemember", remember);
        Set(session, "_stagesTitles", title.AddComponent<StagesTitle>());
        Set(session, "_stepLine", stepLine);
        Set(session, "_heroesPreviews", previews);
        Set(session, "_scoreLabel", score.AddComponent<ScoreLabel>());
        Set(session, "_successExpBar", Bar(gameplay, "Success Exp Bar"));
        Set(session, "_successLabel", success.transform);
        Set(session, "_starsParticleSystem", stars);
        Set(session, "_scoreBackgroundRect", Img(gameplay, "Score Background", "score background").transform);
        Set(session, "_heroesContainer", heroesContainer.transform);
        Set(session, "_finger", finger);

        // Continue
        var continueView = View(views, "Continue");
        var continueBar = Obj("Continue Time Bar", continueView).AddComponent<ContinueTimeBar>();
        Set(continueBar, "_fill", Img(continueBar.gameObject, "Fill", "continue fill"));
        Set(session, "_continueTimeBar", continueBar);
        // Pay uses the PayButton theme colour. Its cost label has no id, so it stays plain text
        // and is not localized.
        var pay = Btn(continueView, "Pay", session.TryToContinue, "continue", ThemeObject.PayButton);
        Set(session, "_continuePayButton", pay.AddComponent<ContinuePayButton>());
        Set(pay.GetComponent<ContinuePayButton>(), "_costLabel", Label(pay, "Cost", null));
        Btn(continueView, "Watch Ad", session.ContinueForAd, "watch_ad");
        Btn(continueView, "No Thanks", session.CloseContinue, "no_thanks");

        // GameOver
        var gameOverView = View(views, "GameOver");
        // Labels with a null id stay plain Text, filled in by code rather than by localization.
        // Only New Record is localized.
        var gameOver = gameOverView.AddComponent<GameOver>();
        Set(gameOver, "_scoreLabel", Label(gameOverView, "Score", null));
        Set(gameOver, "_bestScoreLabel", Label(gameOverView, "Best Score", null));
        Set(gameOver, "_diamondsLabel", Label(gameOverView, "Earned Diamonds", null));
        Set(gameOver, "_newRecord", Label(gameOverView, "New Record", "new_record").gameObject);
        Set(gameOver, "_heroPreview", Preview(Obj("Last Face", gameOverView)));
        Set(session, "_gameOver", gameOver);
        Btn(gameOverView, "Play Again", _gc.StartGame, "play_again");
        Btn(gameOverView, "Home", _gc.Home, "home");

        // RankUp
        var rankUpView = View(views, "RankUp");
        // The rank-up view's own Continue method serves as its button's click action.
        _gc.rankUpView = rankUpView.AddComponent<RankUpView>();
        Set(_gc.rankUpView, "_rankIcon", Img(rankUpView, "Rank Icon", null));
        Set(_gc.rankUpView, "_rankLabel", Label(rankUpView, "Rank Name", null));
        Set(_gc.rankUpView, "_ranksUnlockedLabel", Label(rankUpView, "Ranks Unlocked", null));
        Btn(rankUpView, "Continue", _gc.rankUpView.Continue, "continue");

        // Themes
        var themesView = View(views, "Themes");
        var themesGrid = Obj("Themes Grid", themesView).AddComponent<UnlockedThemes>();
        var themesCounter = Obj("Themes Counter", themesView);
        themesCounter.AddComponent<Text>();
        Set(themesGrid, "_previewPrefab", themePrefab);
        Set(themesGrid, "_counter", themesCounter.AddComponent<UnlockedThemesCounter>());
        var proceed = Obj("Proceed", themesView).AddComponent<ThemesProceedButton>();
        // Apply and Buy both call shop.Proceed. ThemesProceedButton holds both button transforms
        // and the price label.
        Set(proceed, "_applyButton", Btn(proceed.gameObject, "Apply", shop.Proceed, "apply").transform);
        var buy = Btn(proceed.gameObject, "Buy", shop.Proceed, "buy", ThemeObject.PayButton);
        Set(proceed, "_buyButton", buy.transform);
        Set(proceed, "_value", Label(buy, "Price", null));
        Set(shop, "_proceedButton", proceed);
        Set(shop, "_unlockedThemes", themesGrid);
        Set(shop, "_unlockAll", Btn(themesView, "Unlock All Themes", purchaser.BuyAllThemes, "unlock_all").transform);
        // Leaving the themes view first applies the theme, then returns home.
        Btn(themesView, "Home", () => { shop.ApplyTheme(); _gc.Home(); }, "home");

        // Unlocked Faces
        var facesView = View(views, "Unlocked Faces");
        var facesGrid = Obj("Faces Grid", facesView).AddComponent<UnlockedFaces>();
        var facesCounter = Obj("Faces Counter", facesView);
        facesCounter.AddComponent<Text>();
        var unlockAllFaces = Btn(facesView, "Unlock All Faces", purchaser.BuyAllFaces, "unlock_all");
        // The unlock-all faces button carries an animation component given a face image that has
        // no sprite.
        Set(unlockAllFaces.AddComponent<UnlockAllButtonAnimation>(), "_face", Img(unlockAllFaces, "Face", null));
        Set(facesGrid, "_previewPrefab", facePrefab);
        Set(facesGrid, "_unlockAll", unlockAllFaces.transform);
        Set(facesGrid, "_counter", facesCounter.AddComponent<UnlockedFacesCounter>());
        Btn(facesView, "Home", _gc.Home, "home");

        // Statistics and Ranks
        var statsView = View(views, "Statistics");
        var stats = statsView.AddComponent<StatisticsWindow>();
        Set(stats, "_bestScoreLabel", Label(statsView, "Best", null));
        Set(stats, "_averageScoreLabel", Label(statsView, "Average", null));
        Set(stats, "_rankIcon", Img(statsView, "Rank Icon", null));
        Set(stats, "_rankLabel", Label(statsView, "Rank", null));
        // Seven daily-best columns and ten last-result columns, each an image with a value label.
        Set(stats, "_dailyBestsColumns", Columns(statsView, "Daily Best", 7));
        Set(stats, "_lastResultsColumns", Columns(statsView, "Last Result", 10));
        Btn(statsView, "Home", _gc.Home, "home");
        // The ranks view holds only its Home button.
        Btn(View(views, "Ranks"), "Home", _gc.Home, "home");

        // Settings
        var settings = View(views, "Settings");
        // Each settings button flips one GameData flag. Reset calls data.Reset directly.
        Btn(settings, "Sound", () => data.AudioEnabled = !data.AudioEnabled, "sound");
        Btn(settings, "Music", () => data.MusicEnabled = !data.MusicEnabled, "music");
        Btn(settings, "Ads Tracking", () => data.AdsTrackingEnabled = !data.AdsTrackingEnabled, "ads_tracking");
        Btn(settings, "Reset", data.Reset, "reset");
        Btn(settings, "Home", _gc.Home, "home");

        // No Ads and Buy Gems
        var noAdsView = View(views, "No Ads");
        // The no-ads price label is created on the buy button. It is later given to the purchaser
        // as the only entry of _noAdsLabels.
        var noAdsPrice = Label(Btn(noAdsView, "Buy No Ads", purchaser.BuyNoAds, "no_ads"), "Price", null);
        Btn(noAdsView, "Buy With Diamonds", _gc.BuyNoAds10000, "buy_diamonds");
        Btn(noAdsView, "Home", _gc.Home, "home");
        var gemsView = View(views, "Buy Gems");
        // Gem buttons pass a null label id, so they have no localized label. Only their price
        // child is given to the purchaser.
        Set(purchaser, "_diamonds300PriceLabel", Label(Btn(gemsView, "Buy 300", purchaser.Buy300Diamonds, null), "Price", null));
        Set(purchaser, "_diamonds1000PriceLabel", Label(Btn(gemsView, "Buy 1000", purchaser.Buy1000Diamonds, null), "Price", null));
        Set(purchaser, "_diamonds2000PriceLabel", Label(Btn(gemsView, "Buy 2000", purchaser.Buy2000Diamonds, null), "Price", null));
        Set(purchaser, "_noAdsLabels", new[] { noAdsPrice });
        // The purchaser gets the menu's No Ads button, not the button inside the No Ads view.
        Set(purchaser, "_noAdsButton", noAdsButton.transform);
        Btn(gemsView, "Back", buyGems.Back, "back");

        // GiftOpen
        var giftView = View(views, "GiftOpen");
        _gc.freeGiftOpenView = giftView.AddComponent<FreeGiftOpenView>();
        var giftTheme = Obj("Gift Theme", giftView);
        // The gift view reuses ThemeCard for its theme preview.
        Set(_gc.freeGiftOpenView, "_themePreview", ThemeCard(giftTheme));
        Set(_gc.freeGiftOpenView, "_diamondsLabel", Label(giftView, "Gift Diamonds", null));
        Btn(giftView, "Home", _gc.Home, "home");

        // Popups
        var rewardObject = Obj("Reward", canvas);
        _gc.rewardView = rewardObject.AddComponent<RewardView>();
        var rewardItem = Obj("Reward Item", rewardObject);
        Set(_gc.rewardView, "_reward", rewardItem.transform);
        Set(_gc.rewardView, "_heroPreview", Preview(Obj("Reward Face", rewardItem)));
        Set(_gc.rewardView, "_diamondsLabel", Label(rewardItem, "Reward Diamonds", null));
        Btn(rewardObject, "OK", _gc.rewardView.Hide, "ok");
        rewardObject.SetActive(false);
        var facePopup = Obj("Face Preview", canvas);
        _gc.facePreview = facePopup.AddComponent<FacePreview>();
        Set(_gc.facePreview, "_heroPreview", Preview(Obj("Face", facePopup)));
        Set(_gc.facePreview, "_nameLabel", Label(facePopup, "Face Name", null));
        Set(_gc.facePreview, "_unlockAllButton", Btn(facePopup, "Unlock All", purchaser.BuyAllFaces, "unlock_all"));
        Btn(facePopup, "Close", _gc.facePreview.Hide, "close");
        facePopup.SetActive(false);
        // The debug panel shares the face prefab with the faces grid.
        var debug = Obj("Characters Debug", canvas);
        Set(debug.AddComponent<CharactersPreviewDebug>(), "_previewPrefab", facePrefab);
        debug.SetActive(false);

        // The final wiring hands the controller each system and view made above. The facesGrid
        // assigned here is the same grid that received the face prefab.
        Set(ads, "_uiInput", raycaster);
        _gc.viewSwitcher = switcher;
        _gc.gameSession = session;
        _gc.gameData = data;
        _gc.heroesDatabase = heroes;
        _gc.musicSystem = music;
        _gc.soundsSystem = sounds;
        _gc.themesDatabase = themes;
        _gc.gameBackground = background.AddComponent<GameBackground>();
        _gc.themesShop = shop;
        _gc.leaderboards = leaderboards;
        _gc.ranksDatabase = ranks;
        _gc.buyGemsViewController = buyGems;
        _gc.adsManager = ads;
        _gc.purchaser = purchaser;
        _gc.unlockedFaces = facesGrid;
        return _gc;
    }

    /// <summary>
    /// Makes an object, parented under parent when one is given and at the root otherwise.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    /// <summary>Sets a serialized field by name, as the editor does.</summary>
    static void Set(object target, string field, object value)
    {
        // Walks up from the runtime type, because GetField with NonPublic does not return private
        // fields declared on a base class. The first match found wins.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        // Throws when no class in the chain has the field. A renamed or misspelled field therefore
        // fails during Build rather than leaving a reference unset.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// Each channel is the index times a multiplier, wrapped at 100. For example, i = 2 gives 74,
    /// 106 % 100 = 6 and 142 % 100 = 42, so red 0.74, green 0.06, blue 0.42, fully opaque. Indices
    /// 100 apart give the same colour.
    /// </summary>
    static Color Tint(int i) => new Color(i * 37 % 100 / 100f, i * 53 % 100 / 100f, i * 71 % 100 / 100f, 1f);

    /// <summary>
    /// Makes a single-sprite, unisex hero part, used for body, eyes, mouth and clothes.
    /// </summary>
    static HeroPart Part(string sprite)
    {
        var part = ScriptableObject.CreateInstance<HeroPart>();
        part.gender = Gender.Unisex;
        part.sprite = new Sprite(sprite);
        return part;
    }

    /// <summary>
    /// column picks the Texts entry: 1 for English, 2 for German.
    /// </summary>
    static LocalizationData Language(SystemLanguage language, int column)
    {
        var data = ScriptableObject.CreateInstance<LocalizationData>();
        data.language = language;
        data.flagSprite = new Sprite("flag " + language.ToString().ToLower());
        // Element is a private nested type of LocalizationData, so the list is built by
        // reflection. It is a List of that type, filled with one item per Texts row, with the
        // item's public id and text fields set.
        var element = typeof(LocalizationData).GetNestedType("Element", BindingFlags.NonPublic);
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
        foreach (var text in Texts)
        {
            var item = Activator.CreateInstance(element);
            element.GetField("id").SetValue(item, text[0]);
            element.GetField("text").SetValue(item, text[column]);
            list.Add(item);
        }
        Set(data, "_elements", list);
        return data;
    }

    static GameObject View(GameObject parent, string name)
    {
        var go = Obj(name, parent);
        // Each view gets a View component and a move animation whose offset is 2000 up the y axis.
        var view = go.AddComponent<View>();
        var move = go.AddComponent<UIAnimation_RectTransformMove>();
        Set(move, "_target", (RectTransform)go.transform);
        Set(move, "_move", new Vector2(0f, 2000f));
        view.CollectElements();
        return go;
    }

    static Image Img(GameObject parent, string name, string sprite)
    {
        var image = Obj(name, parent).AddComponent<Image>();
        // A null sprite name leaves the image without a sprite, for images filled in by code.
        image.sprite = sprite == null ? null : new Sprite(sprite);
        return image;
    }

    static Text Label(GameObject parent, string name, string id)
    {
        var go = Obj(name, parent);
        var text = go.AddComponent<Text>();
        // Only labels with an id get a LocalizationBasedLabel and join the controller's list; the
        // others stay plain Text.
        if (id != null)
        {
            var label = go.AddComponent<LocalizationBasedLabel>();
            Set(label, "_id", id);
            _gc.localizationBasedLabels.Add(label);
        }
        return text;
    }

    static GameObject Btn(GameObject parent, string name, UnityAction onClick, string labelId, ThemeObject type = ThemeObject.Button)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>().sprite = new Sprite("button");
        // Every button gets a themed colour component registered with the controller. type
        // defaults to Button, and pay buttons pass PayButton.
        go.AddComponent<Button>().onClick.AddListener(onClick);
        var themed = go.AddComponent<ThemeBased_Color>();
        themed.objectType = type;
        _gc.themeBasedElements.Add(themed);
        if (labelId != null)
        {
            Label(go, "Label", labelId);
        }
        return go;
    }

    static Image Badge(GameObject button)
    {
        // The badge is an image child of the button, themed with the Notification object type and
        // registered like button colours.
        var badge = Img(button, "Badge", "badge");
        var themed = badge.gameObject.AddComponent<ThemeBased_Color>();
        themed.objectType = ThemeObject.Notification;
        _gc.themeBasedElements.Add(themed);
        return badge;
    }

    static ExpBar Bar(GameObject parent, string name)
    {
        var bar = Obj(name, parent).AddComponent<ExpBar>();
        Set(bar, "_fill", Img(bar.gameObject, "Fill", "exp fill"));
        Set(bar, "_face", Img(bar.gameObject, "Face", null));
        return bar;
    }

    static HeroPreview Preview(GameObject go)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(200f, 260f);
        var preview = go.AddComponent<HeroPreview>();
        // The background comes first, then the six parts in Parts order, and Unknown last. That
        // makes Unknown the top sibling over all parts.
        Set(preview, "_background", Img(go, "Background", "face background"));
        foreach (var part in Parts)
        {
            Set(preview, part[0], Img(go, part[1], null));
        }
        Set(preview, "_unknown", Img(go, "Unknown", "unknown face"));
        return preview;
    }

    static ThemePreview ThemeCard(GameObject go)
    {
        var card = go.AddComponent<ThemePreview>();
        // Background and border start with no sprite. The idle and selected border sprites are
        // kept on the card.
        Set(card, "_backgroundPreview", Img(go, "Background", null));
        Set(card, "_border", Img(go, "Border", null));
        Set(card, "_lockedOverlay", Img(go, "Locked", "lock").transform);
        Set(card, "_idleBorderSprite", new Sprite("border"));
        Set(card, "_selectedBorderSprite", new Sprite("border selected"));
        return card;
    }

    static List<StatsColumn> Columns(GameObject parent, string name, int count)
    {
        var columns = new List<StatsColumn>();
        for (var i = 1; i <= count; i++)
        {
            // Each column is an image named with a one-based number, such as "Daily Best 1". Its
            // image is stored in columnn, and a plain value label is added under it.
            var column = Img(parent, name + " " + i, "column").gameObject.AddComponent<StatsColumn>();
            column.columnn = column.GetComponent<Image>();
            column.label = Label(column.gameObject, "Value", null);
            columns.Add(column);
        }
        return columns;
    }
}
