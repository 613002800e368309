/*
 * Checks the rules behind the jobs by calling GameController and GameData directly on a started
 * scene, with only the step line test playing through a tap.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Presentation;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Every test builds and starts the scene before it runs.
    /// </summary>
    public RuleTests() => Start();

    [Fact]
    public void DailyBestsFillMissedDaysAndKeepTodaysBest()
    {
        var before = DateTime.Now.AddDays(-3);
        Data.SetLastDailyBestDate(before.Day, before.Month, before.Year);
        Data.ProcessScore(5);
        // The last daily best was 3 days ago, so the two missed days get 0 and today gets 5.
        Assert.Equal(new[] { 0, 0, 5 }, Gc.dailyBests);
        Data.ProcessScore(2);
        Data.ProcessScore(7);
        // Later scores on the same day keep only the highest, 7.
        Assert.Equal(new[] { 0, 0, 7 }, Data.DailyBests);
    }

    [Fact]
    public void LastResultsKeepTheLatestTen()
    {
        for (var score = 1; score <= 12; score++)
        {
            Data.ProcessScore(score);
        }
        // Twelve scores keep only the latest ten, dropping 1 and 2.
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, Data.LastResults);
    }

    [Fact]
    public void RankToUnlockIsTheHighestMetAboveTheCurrent()
    {
        Assert.Equal(-1, Gc.GetRankToUnlock(3));
        // A score of 30 meets rank 3, but once rank 3 is held nothing higher is met, giving -1.
        Assert.Equal(3, Gc.GetRankToUnlock(30));
        Data.Rank = 3;
        Assert.Equal(-1, Gc.GetRankToUnlock(30));
    }

    [Fact]
    public void ExperienceCheckGainsOneLevelPerCall()
    {
        Data.Exp = 260;
        Gc.ExperienceCheck();
        // 260 exp pays 100 for level 1, leaving 160; the next call pays 150, leaving 10, too
        // little for a third level.
        Assert.Equal((1, 160), (Data.Level, Data.Exp));
        Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, Gc.unlockedHeroes);
        Gc.ExperienceCheck();
        Assert.Equal((2, 10), (Data.Level, Data.Exp));
        Gc.ExperienceCheck();
        Assert.Equal(2, Data.Level);
    }

    [Fact]
    public void NewThemeIsBuyableOnlyWhenAffordableAndLocked()
    {
        Assert.False(Gc.CanBuyNewTheme());
        Data.Diamonds = 119;
        Assert.False(Gc.CanBuyNewTheme());
        Data.Diamonds = 120;
        // 120 diamonds is the least that buys a theme.
        Assert.True(Gc.CanBuyNewTheme());
        Data.UnlockAllThemes();
        Assert.False(Gc.CanBuyNewTheme());
    }

    [Fact]
    public void StepLineWrapsToTheFirstStep()
    {
        Tap("Play");
        var line = GameObject.Find("Step Line").GetComponent<StepLine>();
        line.Set(4);
        line.Next();
        // Next after step 4 wraps back to step 0.
        Assert.True(line.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(line.transform.GetChild(4).gameObject.activeSelf);
    }

    [Fact]
    public void OnlyPositiveStatusesSucceed()
    {
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Timeout));
        // Status 0 is not a success.
        Assert.False(CommonTypesUtil.StatusIsSuccess((ResponseStatus)0));
    }
}
