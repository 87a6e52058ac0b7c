/*
 * Drives the game through the PlayerTest harness: Player.Start boots it, Run feeds scripted
 * clicks, slides, frame steps and quit, and Show returns a control's text, state and colors as one
 * string for exact comparison. Assertions check those strings alongside static fields on
 * UISettings, CreateTiles and Application and files on disk. Each test calls Player.Start before
 * any Run, and NewRun begins a second run so that persisted settings can be read back.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : PlayerTest
{
    [Fact]
    public void EachNavigationButtonLoadsItsSceneAndNewGameStartsAgain()
    {
        Player.Start();
        Assert.Equal("buttonGame \"New Game\" on black", Show("buttonGame"));
        Run("click buttonSetting");
        Assert.Equal("scene Settings", Show("scene"));
        Assert.Equal("buttonSetting \"Settings\" on black", Show("buttonSetting"));
        Assert.Equal("buttonGame \"Game\" off white", Show("buttonGame"));
        Run("click buttonAbout");
        Assert.Equal("buttonAbout \"About\" on black", Show("buttonAbout"));
        Run("click buttonScores");
        Assert.Equal("scene Scores", Show("scene"));
        // Starting a game and letting 120 frames pass leaves a board in CreateTiles.NumsArray, and
        // its reference is kept to compare after the second click.
        Run("click buttonGame", "frames 120");
        int[][][] board = CreateTiles.NumsArray;

        Run("click buttonGame");
        Assert.Equal("textTime \"Time: 00:00\"", Show("textTime"));
        // Clicking buttonGame while a game exists must replace the array object, not just reset
        // the timer.
        Assert.NotSame(board, CreateTiles.NumsArray);
        Run("quit");
        Assert.True(Application.quitRequested);
        // Quitting writes preferences to PlayerPrefs.txt, which must then hold a tab-separated
        // Level entry of 0.
        Assert.Contains("Level\t0", File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Fact]
    public void SettingsSetTheGameOptionsAndALevelOrRelaxModeChangeStartsANewGame()
    {
        Player.Start();
        Run("click buttonSetting", "click buttonAdvanced");
        Assert.Equal(2, UISettings.selectionLevel);
        Assert.Equal("buttonAdvanced \"Insane\" on black bold", Show("buttonAdvanced"));
        Assert.Equal("buttonBeginner \"Normal\" off white", Show("buttonBeginner"));
        Assert.True(UISettings.startNewGame);
        // Clearing the flag makes the next assertion prove that the relax-mode toggle sets it by
        // itself.
        UISettings.startNewGame = false;
        Run("click optionRelaxMode");
        Assert.True(UISettings.relaxMode && UISettings.startNewGame);

        // Each option is clicked once, and the assertions below expect three to end on and
        // showInstructions and showTable to end off.
        Run("click optionAutoOrientation", "click optionInitialAnimation", "click optionShowInstructions", "click optionShowTable", "click optionLockTable");
        Assert.True(UISettings.autoOrientation && UISettings.initialAnimation && UISettings.lockTable);
        Assert.False(UISettings.showInstructions || UISettings.showTable);
        Run("slide slideSoundsVolume 0.25", "slide SlideMusicVolume 0.75");
        Assert.Equal((0.25f, 0.75f), (UISettings.volumeFX, UISettings.volumeBG));
        for (int click = 0; click < 8; click++)
            Run("click buttonTiteTable");
        Assert.Equal(0, UISettings.selectionSet);
    }

    [Fact]
    public void ALanguageSwitchesTheWholeScreenAndTheNavigationBar()
    {
        Player.Start();
        // Two frames pass before any text is read.
        Run("click buttonSetting", "click buttonFrench", "frames 2");
        Assert.Equal("textDifficulty \"Difficulté\"", Show("textDifficulty"));
        Assert.Equal("optionLockTable \"Bloquer la table\" off", Show("optionLockTable"));
        Assert.Equal("buttonSetting \"Réglages\" on black", Show("buttonSetting"));
        Assert.Equal("buttonAbout \"À propos\" off white", Show("buttonAbout"));

        string[] texts = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages.txt"));
        Assert.Equal(47, texts.Length);
        // Every line must hold 13 cells that are not blank after trimming, so empty cells between
        // tabs do not count.
        Assert.All(texts, line => Assert.Equal(13, line.Split('\t').Count(text => text.Trim() != "")));
    }

    /// <summary>
    /// A desktop platform with published version 2 shows the button, while Android or published
    /// version 1 hides it.
    /// </summary>
    [Theory]
    [InlineData("LinuxPlayer", 2, true)]
    [InlineData("Android", 2, false)]
    [InlineData("LinuxPlayer", 1, false)]
    public void TheDownloadButtonShowsForANewVersionOffPhones(string platform, int published, bool shown)
    {
        // The published version is set before Start, so it is already in place when the settings
        // screen is built.
        PlayIntroSound.publmayorversion = published;
        Player.Start("--platform", platform);
        Run("click buttonSetting");
        Assert.Equal(shown, Show("buttonDownload") == "buttonDownload \"Download New Version\"");
        Run("click buttonDownload");
        // When the button is hidden, the click must open no URL at all.
        Assert.Equal(shown ? "https://downloads.example/MacJong/downloads/Linux/MacJong.zip" : null, Application.openedURL);
    }

    [Fact]
    public void SettingsChangedInOneRunAreThereInTheNext()
    {
        Player.Start();
        Run("click buttonSetting", "slide slideSoundsVolume 0.25", "click optionLockTable", "click buttonGerman", "click buttonIntermediate", "click buttonTiteTable", "quit");

        // The fresh run must read back the settings saved at quit, and the German labels show that
        // the language was kept too.
        NewRun();
        Player.Start();
        Run("click buttonSetting");
        Assert.Equal("slideSoundsVolume 0.25", Show("slideSoundsVolume"));
        Assert.Equal("optionLockTable \"Tisch sperren\" on", Show("optionLockTable"));
        Assert.Equal("buttonGerman \"German\" on", Show("buttonGerman"));
        Assert.Equal("buttonIntermediate \"Schwer\" on black bold", Show("buttonIntermediate"));
        Assert.Equal(3, UISettings.selectionSet);
    }
}
