/*
 * Plays each feature of the game end to end through the GameTest helpers. Prefs set before Start
 * stand in for saved progress. Taps and waits advance the player's frames, and the assertions read
 * the shown objects, the game data, the console log and Time.timeScale. Each test starts from its
 * own reset, so no test sees another's prefs or scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRARIVEL.FaceGuess.Common;
using BRARIVEL.FaceGuess.Presentation;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through the scene as a user would.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The music is read as the AudioSource on the Game object; the tests check its clip, whether
    /// it plays and its mute flag.
    /// </summary>
    static AudioSource Music => GameObject.Find("Game").GetComponent<AudioSource>();

    [Fact]
    public void StartShowsTheMenuWithTheSavedTheme()
    {
        // The theme is stored before Start, so the menu must load it as saved progress; the
        // background sprite name pads the number to two digits, 2 giving "theme 02".
        SetPrefs(("SelectedTheme", 2));
        Start();
        Assert.Contains("Play <button> [button]", Player.Screen());
        Assert.Equal("theme 02 background", SpriteOf(GameObject.Find("Background")));
        Assert.Equal("menu music", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.Contains("banner shown", Log.ToString());
    }

    [Fact]
    public void FourRightPicksGuessTheFace()
    {
        Start();
        Tap("Play");
        // Round(4) makes no miss, so it returns without the continue screen and the game goes on
        // to a new remember stage.
        Round(4);
        Assert.Equal("4", TextOf("Score"));
        Assert.Equal(10, Data.Exp);
        WaitFor(() => Shows("Preview Remember"));
        Assert.Equal("Remember!", TextOf("Stage Title"));
    }

    [Fact]
    public void ContinueByPayingOrWatchingAnAd()
    {
        SetPrefs(("Diamonds", 40));
        Start();
        Tap("Play");
        // Round(0) picks wrong at once and waits until No Thanks shows, leaving the game on the
        // continue screen.
        Round(0);
        Player.Wait(0.5f);
        Assert.Equal(0f, GameObject.Find("Continue Time Bar").GetComponent<ContinueTimeBar>().time);
        Tap("Pay");
        // 40 diamonds less the continue price leave 10, so paying to continue costs 30 here.
        Assert.Equal(10, Data.Diamonds);
        Round(0);
        Tap("Watch Ad");
        // Watching the ad resumes only after the ad's frames pass, so the test waits for the next
        // remember stage instead of a fixed time.
        WaitFor(() => Shows("Preview Remember"));
        Round(0);
        // After the third miss, declining with a two-second wait lands on the game over screen.
        Tap("No Thanks", 2f);
        Assert.True(Shows("GameOver"));
    }

    [Fact]
    public void GameOverKeepsTheResults()
    {
        Start();
        Tap("Play");
        Round(3);
        Tap("No Thanks", 0.1f);
        Tap("No Thanks", 2f);
        Assert.Equal(2, Data.Diamonds);
        Assert.Equal("3", TextOf("Best Score"));
        Assert.True(Shows("New Record"));
        // Time is stopped while the first game over with its new record shows, and the test waits
        // until it runs again.
        Assert.Equal(0f, Time.timeScale);
        WaitFor(() => Time.timeScale == 1f);
        Player.Wait(2f);
        // The fire date is cut from the notifications log line; it must lie more than 23 hours
        // ahead for the daily reminder.
        var fireDate = Regex.Match(Log.ToString(), "Notifications: scheduled .* at (.*), repeat DAY").Groups[1].Value;
        Assert.True(DateTime.Parse(fireDate) > DateTime.Now.AddHours(23), fireDate);
        Tap("Play Again");
        Round(1);
        Tap("No Thanks", 2f);
        // The second score, 1, does not beat the kept 3, so no record shows and time is not
        // stopped.
        Assert.False(Shows("New Record"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { 3, 1 }, Gc.lastResults);
        // Two games scoring 3 and 1 give 2 played, a total of 3 + 1 = 4 and a best of 3.
        Assert.Equal((2, 4, 3), (Data.GamesPlayed, Data.TotalScored, Data.BestScore));
        Tap("Home");
        Tap("Leaderboards");
        Assert.Contains("YOUR_TOP_SCORE_LEADERBOARD_ID: 3", Log.ToString());
    }

    [Fact]
    public void ReachingARankShowsRankUpFirst()
    {
        Start();
        // Game(5) plays one round of four right picks, then a round of one right pick and a miss,
        // for a score of 5, which reaches the Observer rank.
        Game(5);
        Assert.True(Shows("RankUp"));
        Assert.Equal("Observer", TextOf("Rank Name"));
        Tap("Continue");
        Assert.True(Shows("GameOver"));
    }

    [Fact]
    public void LevelUpUnlocksTheNextFace()
    {
        SetPrefs(("Exp", 90));
        Start();
        Tap("Play");
        // The saved 90 plus the 10 that a round of four earns makes 100, which brings the level-up
        // reward with hero 10.
        Round(4);
        WaitFor(() => Shows("Reward"));
        Assert.Equal("hero 10 body", SpriteOf(Child("Reward Face", "Body")));
        Assert.Contains(10, Gc.unlockedHeroes);
        Tap("OK");
        WaitFor(() => Shows("Preview Remember"));
        Assert.Equal("hero 10 clothes", SpriteOf(Child("Preview Remember", "Clothes")));
        Round(0);
        Tap("No Thanks", 5f);
        Tap("Home");
        // After hero 10 is won, the experience bar's face shows hero 11.
        Assert.Equal("hero 11 head", SpriteOf(Child("Exp Bar", "Face")));

        Data.UnlockAllFaces();
        // Setting Exp to exactly the next level's need, with every face unlocked, makes one
        // level-up that pays 200 diamonds in place of a face.
        Data.Exp = Data.NextLevelExp;
        var diamonds = Data.Diamonds;
        Gc.ExperienceCheck();
        Assert.Equal(diamonds + 200, Data.Diamonds);
        Assert.Equal("+200", TextOf("Reward Diamonds"));
    }

    [Fact]
    public void LevelUpPendingAtStartGivesTheNextFace()
    {
        SetPrefs(("Exp", 100));
        Start();
        // A saved Exp of 100 is already enough for a level, so the reward shows at start without a
        // round being played.
        Assert.Equal("hero 10 body", SpriteOf(Child("Reward Face", "Body")));
        Assert.Equal((11, 11), (Gc.unlockedHeroes.Count, Data.ForceFace));
    }

    [Fact]
    public void FreeGiftGivesAThemeThenDiamonds()
    {
        Start();
        Tap("Gift");
        // A gift that is not ready yet leaves the player on the menu.
        Assert.True(Shows("Menu"));
        // Backdating the gift timer's start by 1000 seconds makes the gift ready; the first ready
        // gift unlocks theme 15.
        SetPrefs(("FreeGift Timestamp Start", Timestamp.Seconds() - 1000));
        Tap("Gift");
        Assert.Equal("theme 15 background", SpriteOf(Child("Gift Theme", "Background")));
        Assert.Contains(15, Gc.unlockedThemes);
        Tap("Home");
        SetPrefs(("FreeGift Timestamp Start", Timestamp.Seconds() - 1000));
        Tap("Gift");
        // Starting from 0 diamonds, the whole balance is the second gift, which lies from 99 to
        // 106, and the label shows that amount with a plus sign.
        Assert.InRange(Data.Diamonds, 99, 106);
        Assert.Equal("+" + Data.Diamonds, TextOf("Gift Diamonds"));
    }

    [Fact]
    public void ThemesAreBoughtWithDiamonds()
    {
        SetPrefs(("Diamonds", 200));
        Start();
        Tap("Themes");
        Tap("Theme Preview(Clone) #4");
        Tap("Buy");
        // 200 less 120 leaves 80, the same price RuleTests checks; preview clone #4 selects theme
        // 3.
        Assert.Equal((80, 3), (Data.Diamonds, Data.SelectedTheme));
        Assert.Contains(3, Gc.unlockedThemes);
        Assert.True(Shows("Menu"));
        Tap("Themes");
        Tap("Theme Preview(Clone) #5");
        Tap("Buy");
        // With 80 diamonds the next theme cannot be afforded, so Buy opens the diamond shop
        // instead.
        Assert.True(Shows("Buy Gems"));
        Assert.Equal(80, Data.Diamonds);
        Tap("Back");
        Tap("Theme Preview(Clone) #5");
        Tap("Home");
        // Only previewing theme 5 and going home keeps theme 3 selected and shown.
        Assert.Equal(("theme 03 background", 3), (SpriteOf(GameObject.Find("Background")), Data.SelectedTheme));
    }

    [Fact]
    public void FacesGalleryShowsLockedFacesAsUnknown()
    {
        Start();
        Tap("Faces");
        var grid = GameObject.Find("Faces Grid").transform;
        Assert.Equal(6, grid.childCount);
        // Child 7 of every cell is enabled while no face is unlocked, matching the "0/6" counter.
        Assert.All(Enumerable.Range(0, 6), i => Assert.True(grid.GetChild(i).GetChild(7).GetComponent<Image>().enabled));
        Assert.Equal("0/6", TextOf("Faces Counter"));
        // Invoking onClick directly skips EventSystem's checks (shown, enabled, raycaster), so the
        // cell opens even if it would not take a tap; one frame then lets the preview appear.
        grid.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Player.Frame();
        Assert.True(Shows("Face Preview"));
        Assert.Contains("Unlock All <button> [button]", Player.Screen());
    }

    [Fact]
    public void StatisticsShowTheKeptResults()
    {
        SetPrefs(("Best Score", 7), ("TotalScored", 7), ("GamesPlayed", 2), ("Rank", 2));
        ObscuredPrefs.SetString("LastResults", "{\"list\":[3,4]}");
        ObscuredPrefs.SetString("DailyBests", "{\"list\":[5]}");
        Start();
        Tap("Statistics");
        // 7 scored over 2 games shows as 3, the fraction dropped, and the saved rank 2 is named
        // Detective.
        Assert.Equal(("7", "3", "Detective"), (TextOf("Best"), TextOf("Average"), TextOf("Rank")));
        // The two kept results fill the last slots 9 and 10, and the one daily best fills slot 7
        // with slot 6 left at 0.
        Assert.Equal("3", Child("Last Result 9", "Value").GetComponent<Text>().text);
        Assert.Equal("5", Child("Daily Best 7", "Value").GetComponent<Text>().text);
        Assert.Equal("0", Child("Daily Best 6", "Value").GetComponent<Text>().text);
        // The 3 bar is three quarters of the 4 bar, which is full.
        Assert.Equal(0.75f, GameObject.Find("Last Result 9").GetComponent<Image>().fillAmount);
        Assert.Equal(1f, GameObject.Find("Last Result 10").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void SettingsMuteAndReset()
    {
        SetPrefs(("Diamonds", 50));
        Start();
        Tap("Settings");
        Tap("Sound");
        // Sound mutes every effect source but leaves the music on; only Music mutes that.
        Assert.All(GameObject.Find("Sounds").GetComponents<AudioSource>(), source => Assert.True(source.mute));
        Assert.False(Music.mute);
        Tap("Music");
        Assert.True(Music.mute);
        Tap("Reset");
        // Reset clears the saved 50 diamonds to 0.
        Assert.Equal(0, Data.Diamonds);
    }

    [Fact]
    public void FlagSwitchesTheLanguage()
    {
        Start();
        Tap("Flag");
        // One tap switches to German and a second switches back, as the later check of "Play"
        // shows.
        Assert.Equal(("Spielen", "flag german"), (Child("Play", "Label").GetComponent<Text>().text, SpriteOf(GameObject.Find("Flag"))));
        Tap("Flag");
        Assert.Equal("Play", Child("Play", "Label").GetComponent<Text>().text);
        Tap("Flag");
        Tap("Play");
        Assert.Equal("Merken!", TextOf("Stage Title"));
        Remember();
        // After Remember, the guess stage is titled in German too.
        Assert.Equal("Kleidung", TextOf("Stage Title"));
    }

    [Fact]
    public void FreeDiamondsAfterTheAd()
    {
        Start();
        // With no wait, the balance is still 0 right after the tap; the 30 diamonds arrive only
        // when the ad has finished.
        Tap("Free Diamonds", 0f);
        Assert.Equal(0, Data.Diamonds);
        WaitFor(() => Data.Diamonds == 30);
    }

    [Fact]
    public void NoAdsForDiamonds()
    {
        SetPrefs(("Diamonds", 9999), ("PlayedFirstMatch", 1));
        Start();
        Tap("No Ads");
        Tap("Buy With Diamonds");
        // 9999 is one short, while 10000 buys it and spends the whole balance, so removing ads
        // costs 10000.
        Assert.False(Data.AdsRemoved);
        Data.Diamonds = 10000;
        Tap("Buy With Diamonds");
        Assert.True(Data.AdsRemoved);
        Assert.Equal(0, Data.Diamonds);
        Assert.Contains("banner hidden", Log.ToString());
    }

    [Fact]
    public void StoreSellsDiamondsOnlyWhenPaid()
    {
        Start();
        Tap("Buy Gems");
        Assert.Equal("no store", Child("Buy 300", "Price").GetComponent<Text>().text);
        // The stub store refuses by default, so the first purchase adds nothing; the one-second
        // wait after a tap covers its one-frame answer.
        Tap("Buy 300");
        Assert.Equal(0, Data.Diamonds);
        // Swapping Pays to always pay lets the same tap add 300 diamonds and log the purchase
        // event.
        UnityPurchasing.Pays = product => true;
        Tap("Buy 300");
        Assert.Equal(300, Data.Diamonds);
        Assert.Contains("event iap", Log.ToString());
        Tap("Back");
        Assert.True(Shows("Menu"));
    }

    [Fact]
    public void ShareAndLeaderboards()
    {
        Start();
        Tap("Share");
        // The share log names the image size, which matches the screen's size.
        Assert.Contains("Share: \"\" with an image of " + Screen.width + "x" + Screen.height, Log.ToString());
        Gc.leaderboards.SubmitScore(7);
        Tap("Leaderboards");
        Assert.Contains("Leaderboards:\n  YOUR_TOP_SCORE_LEADERBOARD_ID: 7", Log.ToString());
        Player.Run(new StringReader("tap Exit"));
        var restart = Log.ToString().Length;
        // Resetting with the current persistentDataPath keeps the same prefs folder, so the second
        // Start loads what the first session saved; only log text after the restart mark is
        // searched for the sign-in.
        Player.Reset(Application.persistentDataPath);
        Start();
        Assert.Contains("Social: signed in", Log.ToString().Substring(restart));
    }

    [Fact]
    public void CharactersDebugShowsEveryHero()
    {
        Start();
        // Canvas child 4 is switched on by hand, since the test reaches it only by its index.
        var debug = GameObject.Find("Canvas").transform.GetChild(4).gameObject;
        debug.SetActive(true);
        Assert.Equal(Scene.HeroCount, debug.transform.childCount);
        // The third hero in the debug view sits 600 across.
        Assert.Equal(new Vector2(600f, 0f), ((RectTransform)debug.transform.GetChild(2)).anchoredPosition);
    }
}
