/*
 * Drives the game scene through the Player host and checks what the screen shows and what the
 * scripts' statics hold. It covers instructions per platform and language, the time and tile
 * counters, dealing and continuing a board, headset orientation, the table's spin and turning,
 * rays and controller tracking, and on-demand rendering on Mac. Each test begins from the fresh
 * run that PlayerTest's constructor sets up. NewRun in the middle of a test sets the statics back
 * to their start values, as starting the program again would, while PlayerPrefs.txt stays. Run
 * sends host commands such as "frames N", "click X" and "key", and Show returns a widget's line,
 * or null while the widget is hidden.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class GameSceneTests : PlayerTest
{
    [Theory]
    [InlineData(0, "", "inst03")]
    [InlineData(0, "--platform Android", "inst03m")]
    [InlineData(0, "--vr", "inst03vr")]
    [InlineData(10, "", "inst03")]
    public void TheInstructionsShowThePlatformsTextsUntilAKeyIsPressed(int language, string args, string third)
    {
        // Set before Start so that, with no saved preferences, it is the default language the
        // start-up reads.
        UISettings.defaultLanguage = language;
        Player.Start(args.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        // The third key picks the platform's text: inst03 on desktop, inst03m on Android and
        // inst03vr with --vr. Replacing 3 by 4 or 5 gives the matching later keys, such as inst04m
        // and inst05m.
        string[] keys = { "inst01", "inst02", third, third.Replace('3', '4'), third.Replace('3', '5') };
        // In language 10 the first four texts lack the trailing blank line that the other language
        // has.
        Assert.All(keys.Take(4), key => Assert.Equal(language != 10, LanguageManager.GetText(key).EndsWith("\n\n")));
        // That is why language 10 joins the texts with a blank line while the other joins them
        // directly, so both show the same spacing.
        string expected = string.Join(language == 10 ? "\n\n" : "", keys.Select(LanguageManager.GetText));
        // The show line escapes line breaks as \n, so the expected text is escaped the same way.
        Assert.Equal("textInstruction \"" + expected.Replace("\n", "\\n") + "\"", Show("textInstruction"));
        Assert.Equal("textGuideTitle \"" + LanguageManager.GetText("inst0") + "\"", Show("textGuideTitle"));
        Run("key");
        // Any key press hides the game guide panel.
        Assert.Null(Show("panelGuiGame"));
    }

    [Fact]
    public void TheTimeAndTilesRunUnlessInRelaxMode()
    {
        Player.Start();
        Run("frames 125");
        // After 125 frames the clock shows two seconds, and none of the 144 tiles are gone yet.
        Assert.Equal("textTime \"Time: 00:02\"", Show("textTime"));
        Assert.Equal("textTiles \"Tiles: 144\"", Show("textTiles"));
        Assert.Equal("buttonHint \"Hint\"", Show("buttonHint"));
        Assert.Equal("buttonUndo \"Undo\"", Show("buttonUndo"));
        // Turning on relax mode in the settings and returning to the game hides both counters.
        Run("click buttonSetting", "click optionRelaxMode", "click buttonGame");
        Assert.Null(Show("textTime"));
        Assert.Null(Show("textTiles"));
    }

    [Fact]
    public void ANewBoardIsSavedOnLeavingAndContinuedInTheNextRun()
    {
        Player.Start();
        // The nonzero faces are the dealt tiles: there must be 144 of them, with 36 faces
        // appearing four times each.
        int[] tiles = CreateTiles.NumsArray.SelectMany(row => row.SelectMany(cell => cell)).Where(face => face > 0).ToArray();
        Assert.Equal(144, tiles.Length);
        Assert.All(tiles.GroupBy(face => face), face => Assert.Equal(4, face.Count()));
        Assert.Equal(36, tiles.Distinct().Count());
        // Going to the scores screen after 180 frames must save the board and the timer, which the
        // next run shows as 00:03.
        Run("frames 180", "click buttonScores");
        string board = Board();

        // NewRun clears the in-memory board along with the other statics, so only the saved
        // preferences can carry it into the second run.
        NewRun();
        Player.Start();
        Assert.Equal(board, Board());
        Assert.Equal("textTime \"Time: 00:03\"", Show("textTime"));
    }

    /// <summary>
    /// Both arrays are flattened in i, j, floor order, joined by commas and separated by a slash.
    /// Equal strings therefore mean the same faces in the same cells with the same flags.
    /// </summary>
    static string Board() => string.Join(",", CreateTiles.NumsArray.SelectMany(row => row.SelectMany(cell => cell))) + "/" + string.Join(",", CreateTiles.ActiveArray.SelectMany(row => row.SelectMany(cell => cell)));

    [Fact]
    public void AutoOrientationTurnsTheWorldAboutTheHeadsetOnce()
    {
        Player.Start();
        // Without auto-orientation the world counts as aligned at once and keeps facing forward.
        Assert.True(AlignWorldToPlayer.aligned);
        Assert.True(GameObject.Find("World").transform.forward == Vector3.forward);

        NewRun();
        UISettings.autoOrientation = true;
        Player.Start();
        Transform world = GameObject.Find("World").transform;
        Assert.False(AlignWorldToPlayer.aligned);
        // With auto-orientation the turn happens within the first ten frames after start.
        Run("frames 10");
        Assert.True(AlignWorldToPlayer.aligned);
        Vector3 right = new Vector3(1, 0, 0);
        Assert.Equal(-70f, Vector3.SignedAngle(Vector3.forward, world.forward, right), 3);
        // The world's z position is 1.6 times the sine of the 70 degree turn, 1.6 * 0.9397 = about
        // 1.504.
        Assert.Equal(1.6f * MathF.Sin(70f * MathF.PI / 180f), world.position.z, 3);
        Run("frames 10");
        // Ten more frames leave the angle at -70, so the turn is applied only once.
        Assert.Equal(-70f, Vector3.SignedAngle(Vector3.forward, world.forward, right), 3);
    }

    [Fact]
    public void InitialAnimationSpinsTheTableOneTurnAndRests()
    {
        UISettings.initialAnimation = true;
        Player.Start();
        Transform table = GameObject.Find("Table").transform;
        // By frame 268 the table is still animating and faces backwards, half a turn from the
        // start. After 280 more frames it has stopped and faces forward again.
        Run("frames 268");
        Assert.True(XRInteractRotate.animating);
        Assert.True(table.forward == new Vector3(0, 0, -1));
        Run("frames 280");
        Assert.False(XRInteractRotate.animating);
        Assert.True(table.forward == Vector3.forward);
    }

    [Fact]
    public void TheTableTurnsByThumbstickAndFingertipUnlessLockedOrAnimating()
    {
        Player.Start();
        GameObject table = GameObject.Find("Table");
        GameObject tip = GameObject.Find("IndexTip");
        // The same gesture is repeated with no guard, with the table locked and with an animation
        // under way.
        foreach (Action guard in new Action[] { () => { }, () => UISettings.lockTable = true, () => XRInteractRotate.animating = true })
        {
            Vector3 before = table.transform.forward;
            tip.transform.position = new Vector3(0.5f, 0, 0);
            // The fingertip touches the table before the guard is set, so the guard must also stop
            // a turn that has already started.
            table.SendMessage("OnTriggerEnter", tip.GetComponent<Collider>());
            guard();
            tip.transform.position = new Vector3(0, 0, 0.5f);
            // One frame runs with the tip moved, then 60 frames with the stick held, before the
            // stick and the tip are released.
            Run("frames 1", "stick 0.5 0.5", "frames 59", "stick 0 0");
            table.SendMessage("OnTriggerExit", tip.GetComponent<Collider>());
            // Unguarded, the tip move and the stick together turn the table -40 degrees about the
            // vertical. When locked or animating it does not turn at all.
            Assert.Equal(UISettings.lockTable || XRInteractRotate.animating ? 0f : -40f, Vector3.SignedAngle(before, table.transform.forward, Vector3.up), 3);
            // Both guards are cleared so that the next round, and the check below, start
            // unguarded.
            UISettings.lockTable = XRInteractRotate.animating = false;
        }
        Vector3 start = table.transform.forward;
        table.SendMessage("OnTriggerEnter", tip.GetComponent<Collider>());
        // The tip was last left at (0, 0, 0.5). Moving it to (0.5, 0, 0.5) swings its direction 45
        // degrees about the vertical, and the table follows by the same 45 degrees in one frame.
        tip.transform.position = new Vector3(0.5f, 0, 0.5f);
        Run("frames 1");
        Assert.Equal(45f, Vector3.SignedAngle(start, table.transform.forward, Vector3.up), 3);
    }

    [Fact]
    public void RaysSwitchOffAtTheirOriginTheFollowerTracksTheFingertipAndPokesAreLogged()
    {
        Player.Start();
        GameObject ray = GameObject.Find("LeftRayInteractor");
        // Moving the left ray to about 0.014 from its parent's origin switches it off, while the
        // right ray stays on.
        ray.transform.localPosition = new Vector3(0.01f, 0, 0.01f);
        Run("frames 1");
        Assert.False(ray.activeSelf);
        Assert.True(GameObject.Find("RightRayInteractor").activeSelf);
        // Started without --platform Android, the controller tracking monitor stays disabled.
        Assert.False(GameObject.Find("XRControllerTrackingMonitor").GetComponent<XRControllerTrackingMonitor>().enabled);

        GameObject.Find("IndexTip").transform.position = new Vector3(1, 2, 3);
        Run("frames 1");
        // After one frame the follower sits exactly at the fingertip's new position.
        Assert.True(GameObject.Find("FingerTipFollower").transform.position == new Vector3(1, 2, 3));

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to check the two log lines, and it is restored before the
        // assertion so a failure does not leave it redirected.
        Console.SetOut(log);
        PokeDebug poke = GameObject.Find("PokeInteractor").GetComponent<PokeDebug>();
        poke.HoverEvent(null);
        poke.SelectEvent(null);
        Console.SetOut(console);
        // Carriage returns are stripped so the comparison also holds with Windows line endings.
        Assert.Equal("POKE HOVER \nPOKE SELECT \n", log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void OnAndroidTheRaysFollowTheirControllersTracking()
    {
        // A tracked left controller is connected before start, so its ray is on from the first
        // frame and the right ray is off.
        InputDevice left = InputDevices.Connect(InputDeviceCharacteristics.Left | InputDeviceCharacteristics.HeldInHand, true);
        Player.Start("--platform", "Android");
        XRControllerTrackingMonitor monitor = GameObject.Find("XRControllerTrackingMonitor").GetComponent<XRControllerTrackingMonitor>();
        GameObject leftRay = monitor.leftRayInteractorObject, rightRay = monitor.rightRayInteractorObject;
        Assert.True(leftRay.activeSelf);
        Assert.False(rightRay.activeSelf);

        InputDevice right = InputDevices.Connect(InputDeviceCharacteristics.Right | InputDeviceCharacteristics.HeldInHand, true);
        Run("frames 1");
        // Connecting a tracked right controller turns its ray on within one frame.
        Assert.True(rightRay.activeSelf);
        InputDevices.SetTracked(right, false);
        InputDevices.Disconnect(left);
        Run("frames 1");
        // Losing tracking on the right controller and disconnecting the left one switches both
        // rays off.
        Assert.False(rightRay.activeSelf || leftRay.activeSelf);
        // The remaining controller is disconnected too, so no device stays connected after the
        // test.
        InputDevices.Disconnect(right);
    }

    [Fact]
    public void OnMacTheGameSceneRendersEveryFrameOnlyWhileItChangesOrTheMouseIsHeld()
    {
        Player.Start("--platform", "OSXPlayer");
        // The stub texture's ReadPixels copies Screen.pixels, so setting it changes the picture
        // the game compares between frames.
        Screen.pixels = new[] { Color.white };
        Run("frames 1");
        Assert.Equal(1, UnityEngine.Rendering.OnDemandRendering.renderFrameInterval);
        Run("frames 1");
        // The first frame shows a new picture and renders every frame. An unchanged frame drops to
        // every tenth frame, and holding the mouse button brings back every frame.
        Assert.Equal(10, UnityEngine.Rendering.OnDemandRendering.renderFrameInterval);
        Input.mouseButton = true;
        Run("frames 1");
        Assert.Equal(1, UnityEngine.Rendering.OnDemandRendering.renderFrameInterval);

        Input.mouseButton = false;
        Screen.pixels = new[] { Color.black };
        Run("click buttonScores");
        // After clicking the scores button, a changed picture (now black) leaves the interval at
        // 10.
        Assert.Equal(10, UnityEngine.Rendering.OnDemandRendering.renderFrameInterval);
    }
}
