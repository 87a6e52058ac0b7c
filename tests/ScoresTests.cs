/*
 * Checks the scores screen against a local ScoreServer seeded with eleven entries. It covers the
 * global top list, the messages when the server is down or empty, the local top ten kept across
 * runs, switching between the two lists, and posting a new score under a forum name. For each test
 * a free port is found and the server is started on it; Dispose closes the server again.
 * Player.Start receives the server's address through --scores.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class ScoresTests : PlayerTest, IDisposable
{
    readonly HttpListener server;
    readonly string url;

    public ScoresTests()
    {
        // Names may contain spaces, because the server splits each line at its last space. "Carla
        // Maria Dos Santos 11000" gives that whole name and 11000, and these names also form the
        // server's set of registered users.
        File.WriteAllText("scores.txt", "Ann Lee 9000\nBob 12000\nCarla Maria Dos Santos 11000\nDan 8000\nEve 7000\nFay 6000\nGus 5000\nHal 4000\nIvy 3000\nJo Ann Smith 2000\nKim 1000\n");
        // Binding to port 0 lets the system pick a free port, which is read and then released for
        // the server to use.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The server accepts a post only when its MD5 hash of name, score and this secret matches,
        // so the posting test passes only if the game hashes with the same secret.
        server = ScoreServer.Start(port, "scores.txt", "YOUR_SECRET_KEY");
        url = "http://127.0.0.1:" + port;
    }

    /// <summary>
    /// Closing the listener makes the server thread's GetContext throw, which ends its loop.
    /// </summary>
    public void Dispose() => server.Close();

    [Fact]
    public void TheGlobalListShowsRanksWholeNamesAndScores()
    {
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1");
        Assert.Equal("textScoreTitle \"Top 100 Scores\"", Show("textScoreTitle"));
        // Eleven entries give ranks 1 to 11, each after a line break and separated by a blank
        // line.
        Assert.Equal("textListOrderGlobal \"\\n1\\n\\n2\\n\\n3\\n\\n4\\n\\n5\\n\\n6\\n\\n7\\n\\n8\\n\\n9\\n\\n10\\n\\n11\"", Show("textListOrderGlobal"));
        // Sorted by score, Bob's 12000 comes first. Names keep their inner spaces and are indented
        // by one space.
        Assert.StartsWith("textListPlayerNameGlobal \"\\n Bob\\n\\n Carla Maria Dos Santos\\n\\n Ann Lee", Show("textListPlayerNameGlobal"));
        Assert.EndsWith("\\n\\n Ivy\\n\\n Jo Ann Smith\\n\\n Kim\"", Show("textListPlayerNameGlobal"));
        // Scores are shown with thousands separators, so 12000 appears as 12,000.
        Assert.StartsWith("textListScoreGlobal \"\\n12,000\\n\\n11,000\\n\\n9,000", Show("textListScoreGlobal"));
    }

    [Fact]
    public void WithoutTheServerTheListAsksForTheInternet()
    {
        // With the server closed the request fails, and the list asks the player to go online.
        server.Close();
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1");
        Assert.Equal("textErrorMessageGlobal \"Go online to see the scores.\"", Show("textErrorMessageGlobal"));
    }

    [Fact]
    public void AnEmptyBoardEndsTheLoadingMessage()
    {
        server.Close();
        File.WriteAllText("scores.txt", "");
        // On the same port but with an empty file, the server answers with an empty body, and no
        // error message may then remain.
        HttpListener empty = ScoreServer.Start(new Uri(url).Port, "scores.txt", "YOUR_SECRET_KEY");
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1");
        empty.Close();
        Assert.Null(Show("textErrorMessageGlobal"));
    }

    [Fact]
    public void TheLocalListKeepsThisMachinesTenBestScoresAcrossRuns()
    {
        Player.Start("--scores", url);
        UISettings.score = 500;
        // The first run's score of 500 must outlive NewRun, which resets the statics, so it can
        // only reach the second run through the saved preferences.
        Run("click buttonScores", "quit");
        NewRun();
        Player.Start("--scores", url);
        UISettings.score = 300;
        Run("click buttonScores", "click buttonLocal");
        // The second run's 300 joins it, and the eight unused places of the ten show 0.
        Assert.Equal("textListScoreLocal \"500\\n\\n300\\n\\n0\\n\\n0\\n\\n0\\n\\n0\\n\\n0\\n\\n0\\n\\n0\\n\\n0\\n\\n\"", Show("textListScoreLocal"));
    }

    [Fact]
    public void GlobalAndLocalSwitchTheListAndTheTitle()
    {
        Player.Start("--scores", url);
        Run("click buttonScores", "click buttonLocal");
        Assert.Equal("textScoreTitle \"My Top 10 Scores\"", Show("textScoreTitle"));
        Assert.Null(Show("panelListScoreGlobal"));
        Assert.NotNull(Show("panelListScoreLocal"));
        Run("click buttonGlobal");
        Assert.Equal("textScoreTitle \"Top 100 Scores\"", Show("textScoreTitle"));
        Assert.Null(Show("panelListScoreLocal"));
        Assert.NotNull(Show("panelListScoreGlobal"));
    }

    [Fact]
    public void AScoreAboveTheListIsPostedUnderARegisteredName()
    {
        // With unlocked set, a score of 10000, above the list's lowest of 1000, opens the form to
        // enter a name.
        UIAbout.unlocked = true;
        UISettings.score = 10000;
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1");
        Assert.Equal("textScoreTitle \"Your Score 10000\"", Show("textScoreTitle"));
        Assert.Equal("textScoreEnterName \"Enter your forum name.\"", Show("textScoreEnterName"));
        // Dan is already one of the server's users, so the post is accepted. After the 64 frames
        // the reloaded list holds this 10000 between Carla's 11000 and Ann Lee's 9000.
        Run("type inputRegisterName Dan", "click buttonPost", "frames 64");
        Assert.Contains("\\n\\n Carla Maria Dos Santos\\n\\n Dan\\n\\n Ann Lee\\n\\n", Show("textListPlayerNameGlobal"));
        Assert.Contains("\\n\\n11,000\\n\\n10,000\\n\\n9,000\\n\\n", Show("textListScoreGlobal"));
    }

    [Fact]
    public void AnUnregisteredNameIsCutAndSentToTheForum()
    {
        UIAbout.unlocked = true;
        UISettings.score = 10000;
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1", "click buttonRegister");
        // The stub Application only records the opened address, which the test reads back.
        Assert.Equal("https://www.game-scores.example/Forums/register.html", Application.openedURL);
        Run("type inputRegisterName Carla Maria Dos Santos Junior", "click buttonPost", "frames 1");
        // The typed name is cut to its first 25 characters, "Carla Maria Dos Santos Ju".
        Assert.Equal("Carla Maria Dos Santos Ju", UISettings.username);
        // That cut name is not among the server's users, so the post is refused with a request to
        // register first.
        Assert.Equal("textErrorMessageGlobal \"Register on the forum first.\"", Show("textErrorMessageGlobal"));
    }

    [Fact]
    public void WithoutThePurchaseNoScoreIsPosted()
    {
        UISettings.score = 10000;
        Player.Start("--scores", url);
        Run("click buttonScores", "frames 1");
        // Without unlocked, even a score of 10000 leaves the register panel hidden and the title
        // on the global list.
        Assert.Null(Show("panelRegisterScore"));
        Assert.Equal("textScoreTitle \"Top 100 Scores\"", Show("textScoreTitle"));
    }
}
