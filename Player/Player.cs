// The host's part of the Unity player, for the game's scripts: builds each scene's objects in code as its scene file would,
// runs frames and takes a user's commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>
/// Runs the game's scripts without a window. Main feeds each line of standard input to Run. Run
/// acts on a widget by name, drives input or frames, and answers either with text ending in a
/// newline or with an empty string. The builders registered through Scene fill widgets, which Run
/// and Show use to find what a command names.
/// </summary>
public static class Player
{
    /// <summary>
    /// Named objects a command can address, in creation order. It is cleared whenever a scene is
    /// built, so it holds only the current scene's widgets. The Label child that Widget makes is
    /// not in it.
    /// </summary>
    static List<GameObject> widgets = new List<GameObject>();
    /// <summary>
    /// Set by BuildGame to the table's right thumbstick reference, so the stick command drives the
    /// script of the latest Game scene.
    /// </summary>
    static InputActionReference rightThumbstick;
    /// <summary>
    /// Base address from --scores, with trailing slashes removed. It is null when the flag is
    /// absent, and BuildScores then leaves the score URLs of UIScores untouched.
    /// </summary>
    static string scoresUrl;

    public static void Main(string[] args)
    {
        Start(args);
        string line;
        // Quit is checked before reading, so no further line is consumed once quitting is
        // requested. Run's answers carry their own newlines, hence Write.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    /// <summary>
    /// Parses flags, registers a builder for each of the five scenes, loads Intro and runs two
    /// frames before any command is read.
    /// </summary>
    public static void Start(params string[] args)
    {
        // A flag that takes a value consumes the next argument through ++i, and unknown arguments
        // are ignored. For example, "--platform Android --vr" sets the platform and enables XR.
        // Enum.Parse throws on a name that RuntimePlatform lacks.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--platform")
                Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
            else if (args[i] == "--vr")
                XRSettings.enabled = true;
            else if (args[i] == "--scores")
                scoresUrl = args[++i].TrimEnd('/');
        }
        // Each builder creates its scene's objects when SceneManager loads that scene. Intro has
        // only its sound script, while the other four start with the shared navigation menu.
        Scene("Intro", () => new GameObject("PlayIntroSound").AddComponent<PlayIntroSound>());
        Scene("Game", BuildGame);
        Scene("Settings", BuildSettings);
        Scene("Scores", BuildScores);
        Scene("About", () => { Navigation("About"); new GameObject("UIAbout").AddComponent<UIAbout>(); });
        SceneManager.LoadScene("Intro");
        // Frame loads the requested scene before its Start pass, and that pass covers only the
        // behaviours found as it begins. Behaviours created by a Start call therefore get their
        // own Start on the second frame.
        PlayerLoop.Frame();
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Splits the line into command, widget name and the rest. Widget commands and stick then run
    /// one frame, key runs its own frame, frames runs as many as asked, and show and quit run none.
    /// </summary>
    public static string Run(string line)
    {
        // At most three parts, so the last keeps its spaces: "type inputRegisterName Ann Lee" sets
        // the text "Ann Lee". Two spaces in a row give an empty word, which names no widget.
        string[] words = line.Trim().Split(' ', 3);
        // Only an active widget matches, so one under a hidden panel answers unknown. With two
        // active widgets of one name, the first built wins.
        GameObject widget = words.Length > 1 ? widgets.Find(w => w.name == words[1] && w.activeInHierarchy) : null;
        switch (words[0])
        {
            // Toggles are tried before buttons. The flip fires onValueChanged. In a group, the
            // Toggle setter turns a toggle that was on back on, so clicking it still calls its
            // handler, with true.
            case "click" when widget?.GetComponent<Toggle>() != null:
                widget.GetComponent<Toggle>().isOn = !widget.GetComponent<Toggle>().isOn;
                break;
            case "click" when widget?.GetComponent<Button>() != null:
                widget.GetComponent<Button>().onClick.Invoke();
                break;
            case "slide" when widget?.GetComponent<Slider>() != null:
                // Invariant culture, so "0.5" reads the same under any locale. A value equal to
                // the current one fires no event, because the Slider setter returns early.
                widget.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "type" when widget?.GetComponent<InputField>() != null:
                // With no text after the name the field is cleared. No event fires, since
                // InputField has none.
                widget.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            // Reached when the name matches no active widget with the needed component. For
            // example, "click textTime" answers "unknown textTime". No frame runs.
            case "click":
            case "slide":
            case "type":
                return "unknown " + (words.Length > 1 ? words[1] : "") + "\n";
            // anyKeyDown is true for exactly one frame, so scripts polling it see a single press.
            // No further frame runs afterwards.
            case "key":
                Input.anyKeyDown = true;
                PlayerLoop.Frame();
                Input.anyKeyDown = false;
                return "";
            case "stick":
                // The value stays on the action until the next stick command. For example, "stick
                // 1 0" holds x at 1 and y at 0 for every later frame.
                rightThumbstick.action.value = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "frames":
                // A count of zero or less runs no frame.
                for (int i = int.Parse(words[1]); i > 0; i--)
                    PlayerLoop.Frame();
                return "";
            case "show":
                return Show();
            case "quit":
                // Every GameObject has one Transform, so each active object gets OnApplicationQuit
                // once and inactive ones get none. The loop in Main ends only on quitRequested or
                // at the end of input.
                foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
                    transform.gameObject.SendMessage("OnApplicationQuit");
                return "";
            default:
                return "unknown command " + words[0] + "\n";
        }
        // One frame after each change lets Update handlers and coroutines react before the next
        // command is read.
        PlayerLoop.Frame();
        return "";
    }

    /// <summary>
    /// Writes the scene name, then one line per active widget in build order. Each line has the
    /// widget's name, then, where they apply: its quoted text with newlines written as \n, on or
    /// off, the slider value, black or white, and bold.
    /// </summary>
    static string Show()
    {
        StringBuilder show = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject widget in widgets)
        {
            if (!widget.activeInHierarchy)
                continue;
            Toggle toggle = widget.GetComponent<Toggle>();
            // Toggles and buttons show the Text of the Label child that Widget made, and other
            // widgets show their own Text. GetComponentInChildren looks at the object itself
            // before its children.
            Text text = toggle != null || widget.GetComponent<Button>() != null ? widget.GetComponentInChildren<Text>() : widget.GetComponent<Text>();
            Slider slider = widget.GetComponent<Slider>();
            InputField input = widget.GetComponent<InputField>();
            show.Append(widget.name);
            // An input field's text is shown in place of any Text.
            if (input != null || text != null)
                show.Append(" \"" + (input != null ? input.text : text.text).Replace("\n", "\\n") + "\"");
            if (toggle != null)
                show.Append(toggle.isOn ? " on" : " off");
            if (slider != null)
                show.Append(" " + slider.value.ToString(CultureInfo.InvariantCulture));
            // Only exactly black or exactly white is reported; any other colour adds nothing.
            if (text != null && (text.color == Color.black || text.color == Color.white))
                show.Append(text.color == Color.black ? " black" : " white");
            if (text != null && text.fontStyle == FontStyle.Bold)
                show.Append(" bold");
            show.Append("\n");
        }
        return show.ToString();
    }

    /// <summary>
    /// The wrapper clears widgets before each build, so names from the previous scene are no longer
    /// found. Registering a name again replaces its builder.
    /// </summary>
    static void Scene(string name, Action build) => SceneManager.builders[name] = () => { widgets.Clear(); build(); };

    /// <summary>
    /// Makes a named object, optionally under parent, and records it in widgets. When label is
    /// given, it also adds a child named Label carrying a Text.
    /// </summary>
    static GameObject Widget(string name, GameObject parent = null, string label = null)
    {
        GameObject widget = new GameObject(name);
        if (parent != null)
            widget.transform.SetParent(parent.transform);
        if (label != null)
        {
            GameObject child = new GameObject("Label");
            child.transform.SetParent(widget.transform);
            child.AddComponent<Text>().text = label;
        }
        widgets.Add(widget);
        return widget;
    }

    /// <summary>
    /// A widget whose own Text starts empty.
    /// </summary>
    static Text Label(string name, GameObject parent = null) => Widget(name, parent).AddComponent<Text>();

    /// <summary>
    /// Groups live on their own object, outside widgets, so Show never lists them.
    /// </summary>
    static ToggleGroup Group() => new GameObject("ToggleGroup").AddComponent<ToggleGroup>();

    static GameObject Toggle(string name, string label, ToggleGroup group, UnityAction<bool> handler, GameObject parent = null)
    {
        GameObject widget = Widget(name, parent, label);
        Toggle toggle = widget.AddComponent<Toggle>();
        // The group setter adds the toggle to the group's list, so a null group is skipped.
        // Toggles start off and fire nothing until changed.
        if (group != null)
            toggle.group = group;
        toggle.onValueChanged.AddListener(handler);
        return widget;
    }

    static GameObject Button(string name, string label, UnityAction handler, GameObject parent = null)
    {
        GameObject widget = Widget(name, parent, label);
        widget.AddComponent<Button>().onClick.AddListener(handler);
        return widget;
    }

    /// <summary>
    /// T picks Slider or Scrollbar, and new() lets AddComponent build it.
    /// </summary>
    static GameObject Slider<T>(string name, UnityAction<float> handler, GameObject parent = null) where T : Slider, new()
    {
        GameObject widget = Widget(name, parent);
        widget.AddComponent<T>().onValueChanged.AddListener(handler);
        return widget;
    }

    /// <summary>
    /// Builds the menu shared by the four non-intro scenes: four toggles in one group, so once one
    /// is on exactly one stays on, plus two scrollbars. In the Game scene the first toggle is
    /// labelled New Game and calls the new-game handler.
    /// </summary>
    static void Navigation(string scene)
    {
        UINavigation nav = new GameObject("UINavigation").AddComponent<UINavigation>();
        ToggleGroup group = Group();
        nav.buttonGame = scene == "Game" ? Toggle("buttonGame", "New Game", group, nav.OnClickButtonNewGame) : Toggle("buttonGame", "Game", group, nav.OnClickButtonGame);
        nav.buttonSetting = Toggle("buttonSetting", "Settings", group, nav.OnClickButtonSettings);
        nav.buttonScores = Toggle("buttonScores", "Scores", group, nav.OnClickButtonScores);
        nav.buttonAbout = Toggle("buttonAbout", "About", group, nav.OnClickButtonAbout);
        // The scrollbar value is dropped, since these handlers take no argument.
        nav.scrollbarVertical = Slider<Scrollbar>("scrollbarVertical", value => nav.OnValueChangeSizeScrollbarVertical());
        nav.scrollbarHorizontal = Slider<Scrollbar>("scrollbarHorizontal", value => nav.OnValueChangeSizeScrollbarHorizontal());
    }

    static void BuildGame()
    {
        Navigation("Game");
        UIGame game = new GameObject("UIGame").AddComponent<UIGame>();
        // The handlers given here do nothing, so clicking Hint or Undo only runs a frame.
        game.buttonHint = Button("buttonHint", "Hint", () => { });
        game.buttonUndo = Button("buttonUndo", "Undo", () => { });
        game.textTime = Label("textTime");
        game.textTiles = Label("textTiles");
        game.panelGuiGame = Widget("panelGuiGame");
        game.textGuideTitle = Label("textGuideTitle", game.panelGuiGame);
        game.textInstruction = Label("textInstruction", game.panelGuiGame);
        new GameObject("CreateTiles").AddComponent<CreateTiles>();

        // The VR rig: the headset, the world, the table and the hands' interactors
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 1.6f, 0);
        new GameObject("World").AddComponent<AlignWorldToPlayer>();
        GameObject table = new GameObject("Table");
        table.AddComponent<Collider>();
        table.AddComponent<XRInteractRotate>();
        RotateWithJoystickInputSystem joystick = table.AddComponent<RotateWithJoystickInputSystem>();
        // The right reference is kept for the stick command; nothing in Run drives the left one.
        joystick.thumbstickInput = rightThumbstick = new InputActionReference();
        joystick.thumbstickInputLeft = new InputActionReference();
        GameObject indexTip = new GameObject("IndexTip");
        indexTip.AddComponent<Collider>();
        // The follower is given the index tip's transform to track.
        new GameObject("FingerTipFollower").AddComponent<FollowFingerTip>().tipToFollow = indexTip.transform;
        new GameObject("PokeInteractor").AddComponent<PokeDebug>();
        XRControllerTrackingMonitor monitor = new GameObject("XRControllerTrackingMonitor").AddComponent<XRControllerTrackingMonitor>();
        // The rays sit 0.2 to either side of centre, 1 high and 0.3 ahead, below the camera placed
        // 1.6 high.
        monitor.leftRayInteractorObject = RayInteractor("LeftRayInteractor", -0.2f);
        monitor.rightRayInteractorObject = RayInteractor("RightRayInteractor", 0.2f);
    }

    static GameObject RayInteractor(string name, float x)
    {
        GameObject ray = new GameObject(name);
        ray.AddComponent<ControllerRaycasterControl>();
        ray.transform.localPosition = new Vector3(x, 1f, 0.3f);
        return ray;
    }

    /// <summary>
    /// The difficulty toggles share one group, and their labels differ from their fields: Beginner
    /// shows Normal. Wire makes the option and language toggles from the name lists.
    /// </summary>
    static void BuildSettings()
    {
        Navigation("Settings");
        UISettings settings = new GameObject("UISettings").AddComponent<UISettings>();
        ToggleGroup level = Group();
        settings.textDifficulty = Label("textDifficulty");
        settings.buttonBeginner = Toggle("buttonBeginner", "Normal", level, settings.OnClickButtonBeginner);
        settings.buttonIntermediate = Toggle("buttonIntermediate", "Hard", level, settings.OnClickButtonIntermediate);
        settings.buttonAdvanced = Toggle("buttonAdvanced", "Insane", level, settings.OnClickButtonAdvanced);
        settings.textSoundsVolume = Label("textSoundsVolume");
        settings.slideSoundsVolume = Slider<Slider>("slideSoundsVolume", settings.OnChangeValueSlideSoundsVolume);
        settings.textMusicVolume = Label("textMusicVolume");
        settings.SlideMusicVolume = Slider<Slider>("SlideMusicVolume", settings.OnChangeValueSlideMusicVolume);
        settings.buttonTiteTable = Button("buttonTiteTable", "Tiles & Table", settings.OnClickButtonTileTable);
        settings.buttonDownload = Button("buttonDownload", "Download New Version", settings.OnClickButtonDownload);
        // Each option toggle is independent, with no group. For example, "AutoOrientation" gives
        // the field optionAutoOrientation and the handler OnClickOptionAutoOrientation.
        foreach (string option in new[] { "AutoOrientation", "InitialAnimation", "RelaxMode", "ShowInstructions", "ShowTable", "LockTable" })
            Wire(settings, "option" + option, "OnClickOption" + option, null);
        ToggleGroup language = Group();
        // The language toggles share one group, so once one is on exactly one stays on.
        foreach (string lang in new[] { "English", "French", "German", "Italian", "Portuguese", "Spanish", "Russian", "Japanese", "Chinese", "Korean", "Arabic", "Hindi" })
            Wire(settings, "button" + lang, "OnClickButton" + lang, language);
        settings.mainLight = new GameObject("Directional Light").AddComponent<Light>();
    }

    // A toggle set into the script's field of that name, wired to its handler of that name
    static void Wire(MonoBehaviour script, string field, string handler, ToggleGroup group)
    {
        // Binds by name to the script's method that takes a bool. A handler or public field the
        // script lacks makes this line or the next throw.
        UnityAction<bool> action = (UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), script, handler);
        // Substring(6) drops the six letters of "option" or "button", so buttonFrench is labelled
        // French.
        script.GetType().GetField(field).SetValue(script, Toggle(field, field.Substring(6), group, action));
    }

    static void BuildScores()
    {
        Navigation("Scores");
        UIScores scores = new GameObject("UIScores").AddComponent<UIScores>();
        // For a base of "base", the URLs become base/MahJong/addscore.php?,
        // base/MahJong/display.php and base/forum/validuser.php?.
        if (scoresUrl != null)
        {
            scores.addScoreUrl = scoresUrl + "/MahJong/addscore.php?";
            scores.highscoreUrl = scoresUrl + "/MahJong/display.php";
            scores.validateUrl = scoresUrl + "/forum/validuser.php?";
        }
        ToggleGroup list = Group();
        scores.textScoreTitle = Label("textScoreTitle");
        scores.toggleMenu = Widget("toggleMenu");
        // Local and Global share a group and sit under toggleMenu, so hiding toggleMenu makes both
        // unaddressable.
        scores.buttonLocal = Toggle("buttonLocal", "Local", list, scores.onClickButtonLocal, scores.toggleMenu);
        scores.buttonGlobal = Toggle("buttonGlobal", "Global", list, scores.onClickButtonGlobal, scores.toggleMenu);

        // Each panel's children are active only while the panel is, since activeInHierarchy
        // follows the parent chain.
        GameObject global = scores.panelListScoreGlobal = Widget("panelListScoreGlobal");
        scores.textListOrderGlobal = Label("textListOrderGlobal", global);
        scores.textListPlayerNameGlobal = Label("textListPlayerNameGlobal", global);
        scores.textListScoreGlobal = Label("textListScoreGlobal", global);
        scores.scrollBarListScoreGlobal = Slider<Scrollbar>("scrollBarListScoreGlobal", value => scores.OnValueChangeSizeGlobal(), global);
        scores.textErrorMessageGlobal = Label("textErrorMessageGlobal", global);

        GameObject local = scores.panelListScoreLocal = Widget("panelListScoreLocal");
        scores.textListOrderLocal = Label("textListOrderLocal", local);
        scores.textListScoreLocal = Label("textListScoreLocal", local);
        scores.scrollBarListScoreLocal = Slider<Scrollbar>("scrollBarListScoreLocal", value => scores.OnValueChangeSizeLocal(), local);
        scores.textErrorMessageLocal = Label("textErrorMessageLocal", local);

        GameObject register = scores.panelRegisterScore = Widget("panelRegisterScore");
        scores.textScoreEnterName = Label("textScoreEnterName", register);
        // The name field, which the type command sets.
        scores.inputRegisterName = Widget("inputRegisterName", register).AddComponent<InputField>();
        scores.buttonPost = Button("buttonPost", "Post", scores.onClickButtonPost, register);
        scores.buttonRegister = Button("buttonRegister", "Register", scores.onClickButtonRegister, register);
    }
}
