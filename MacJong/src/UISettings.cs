/*
 * Holds the game's settings as static fields that other components read directly, such as the
 * table rotation, the intro animation and the world alignment, and keeps the settings menu in step
 * with them. UI callbacks write the statics. Each frame, Update watches the language index, the
 * difficulty and relax mode: a language change starts a load, and a difficulty or relax mode
 * change raises startNewGame. UpdateInterface pushes localized labels and the current values back
 * into the toggles and sliders. It is called from Start and again one frame after each language
 * change.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class UISettings : MonoBehaviour
{
    // Toggle Menu Difficulty
    public static int score = 0;
    public static int level = 1;
    [Header("Toggle Menu Difficulty")]
    public Text textDifficulty;
    public GameObject buttonBeginner;
    public GameObject buttonIntermediate;
    public GameObject buttonAdvanced;
    /// <summary>
    /// Both volumes are written only by the two slider handlers below, and UpdateInterface copies
    /// them back to the sliders.
    /// </summary>
    public static float volumeFX = 1f;
    public static float volumeBG = 0.5f;
    
    // Controls Volume
    [Header("Controls Volume")]
    public Text textSoundsVolume;
    public GameObject slideSoundsVolume;
    public Text textMusicVolume;
    public GameObject SlideMusicVolume;

    /// <summary>
    /// Difficulty index: 0, 1 and 2 select the three difficulty toggles in UpdateInterface, and any
    /// other value shows the first toggle as on.
    /// </summary>
    public static int selectionLevel = 0;

    // Layouts Slide
    public static int widthLimit = 1280;
    
    // Center Buttons
    [Header("Center Buttons")]
    public GameObject buttonTiteTable;
    public GameObject buttonDownload;

    // Toggle Menu Options
    [Header("Toggle Menu Options")]
    public GameObject optionAutoOrientation;
    public GameObject optionInitialAnimation;
    public GameObject optionRelaxMode;
    public GameObject optionShowInstructions;
    public GameObject optionShowTable;
    public GameObject optionLockTable;

    public static bool showInstructions = true;
    /// <summary>
    /// Table and tile set index, which OnClickButtonTileTable cycles from 0 to 9.
    /// </summary>
    public static int selectionSet = 2;
    public static bool showTable = true;
    /// <summary>
    /// While true, RotateWithJoystickInputSystem and XRInteractRotate ignore all rotation input.
    /// </summary>
    public static bool lockTable = false;
    /// <summary>
    /// Read only in XRInteractRotate.Start, so a change takes effect when that component next
    /// starts.
    /// </summary>
    public static bool initialAnimation = false;
    public static string username = "";
    /// <summary>
    /// Read only in AlignWorldToPlayer.Start, so toggling it changes nothing until that component
    /// next starts.
    /// </summary>
    public static bool autoOrientation = false;
    /// <summary>
    /// This class only ever sets it to true, when Update sees a difficulty or relax mode change.
    /// </summary>
    public static bool startNewGame = true;
    public static bool relaxMode = false;
    public static int tilesToScore = 1234567890;

    // Toggle Menu Language
    [Header("Toggle Menu Language")]
    public GameObject buttonEnglish;
    public GameObject buttonFrench;
    public GameObject buttonGerman;
    public GameObject buttonItalian;
    public GameObject buttonPortuguese;
    public GameObject buttonSpanish;
    public GameObject buttonRussian;
    public GameObject buttonJapanese;
    public GameObject buttonChinese;
    public GameObject buttonKorean;
    public GameObject buttonArabic;
    public GameObject buttonHindi;

    public Light mainLight;

    public static bool gamePad = false;

    /// <summary>
    /// Language index from 0 to 11, in the order of the language toggles below. Update picks up and
    /// loads any change, whether it comes from a toggle or from another class.
    /// </summary>
    public static int defaultLanguage = 0;
    /// <summary>
    /// Index of the language last requested. UpdateInterface selects the language toggle from this
    /// field, not from defaultLanguage.
    /// </summary>
    int prevLang;
    public static string langsVersions = "1.0.0";

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            isMobile = true;
        }

        // Seeding the previous values from the current ones stops the first Update from seeing a
        // change. Opening the menu therefore neither reloads the language nor forces a new game.
        prevLang = defaultLanguage;
        UISettings.prevlevel = UISettings.selectionLevel;

        prevRelaxMode = relaxMode;

        UpdateInterface();
    }

    void Update()
    {
        // This check runs before the language check below, so the labels are refreshed on the
        // frame after LoadLanguage starts, not on the same frame.
        if (changeLanguage) {
            UpdateInterface();
            changeLanguage = false;
        }

        if (defaultLanguage != prevLang) {
            // The coroutine belongs to this component, so it stops if this GameObject is
            // deactivated or destroyed.
            StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
            prevLang = defaultLanguage;
            changeLanguage = true;
        }

        // Any difficulty change, for example from 0 to 2, marks a new game. The previous value is
        // updated every frame, so one change raises the flag only once.
        if (UISettings.prevlevel != UISettings.selectionLevel) {
            UISettings.startNewGame = true;
        }
        UISettings.prevlevel = UISettings.selectionLevel;

        if (prevRelaxMode != relaxMode) {
            UISettings.startNewGame = true;
        }
        prevRelaxMode = relaxMode;
    }
    
    /// <summary>
    /// These are static, so every UISettings instance shares the last-seen difficulty and relax
    /// mode, and the values survive scene reloads; Start reseeds them.
    /// </summary>
    static public int prevlevel = 0;
    static public bool prevRelaxMode = false;
    private bool isMobile = false;
    private bool changeLanguage = false;

    /// <summary>
    /// Relabels every control through LanguageManager.GetText and turns on the toggles that match
    /// the current static values. Each serialized reference is used without a null check, so all of
    /// them must be assigned.
    /// </summary>
    public void UpdateInterface() 
    {
        // Toggle Menu Difficulty
        textDifficulty.text = LanguageManager.GetText("Difficulty");
        buttonBeginner.GetComponentInChildren<Text>().text = LanguageManager.GetText("Normal");
        buttonIntermediate.GetComponentInChildren<Text>().text = LanguageManager.GetText("Hard");
        buttonAdvanced.GetComponentInChildren<Text>().text = LanguageManager.GetText("Insane");

        // Toggle Menu Options
        optionShowInstructions.GetComponentInChildren<Text>().text = LanguageManager.GetText("Show Instructions");
        optionRelaxMode.GetComponentInChildren<Text>().text = LanguageManager.GetText("Relax Mode");
        optionInitialAnimation.GetComponentInChildren<Text>().text = LanguageManager.GetText("Initial Animation");
        optionAutoOrientation.GetComponentInChildren<Text>().text = LanguageManager.GetText("Auto Orientation");
        optionShowTable.GetComponentInChildren<Text>().text = LanguageManager.GetText("Show Table");
        optionLockTable.GetComponentInChildren<Text>().text = LanguageManager.GetText("Lock Table");

        // Controls Volume
        textSoundsVolume.text = LanguageManager.GetText("Sounds Volume");
        textMusicVolume.text = LanguageManager.GetText("Music Volume");

        // Center Buttons
        buttonTiteTable.GetComponentInChildren<Text>().text = LanguageManager.GetText("Tiles & Table");

        switch (selectionLevel) {
            case 0:
                buttonBeginner.GetComponent<Toggle>().isOn = true;
                break;
            case 1:
                buttonIntermediate.GetComponent<Toggle>().isOn = true;
                break;
            case 2:
                buttonAdvanced.GetComponent<Toggle>().isOn = true;
                break;
            default:
                buttonBeginner.GetComponent<Toggle>().isOn = true;
                break;
        }

        // Toggle Menu Language
        switch (prevLang) {
            // Keyed on prevLang. For example, after index 3 is picked, the Italian toggle turns on
            // once Update has copied 3 into prevLang.
            case 0:
                buttonEnglish.GetComponent<Toggle>().isOn = true;
                break;
            case 1:
                buttonFrench.GetComponent<Toggle>().isOn = true;
                break;
            case 2:
                buttonGerman.GetComponent<Toggle>().isOn = true;
                break;
            case 3:
                buttonItalian.GetComponent<Toggle>().isOn = true;
                break;
            case 4:
                buttonPortuguese.GetComponent<Toggle>().isOn = true;
                break;
            case 5:
                buttonSpanish.GetComponent<Toggle>().isOn = true;
                break;
            case 6:
                buttonRussian.GetComponent<Toggle>().isOn = true;
                break;
            case 7:
                buttonJapanese.GetComponent<Toggle>().isOn = true;
                break;
            case 8:
                buttonChinese.GetComponent<Toggle>().isOn = true;
                break;
            case 9:
                buttonKorean.GetComponent<Toggle>().isOn = true;
                break;
            case 10:
                buttonArabic.GetComponent<Toggle>().isOn = true;
                break;
            case 11:
                buttonHindi.GetComponent<Toggle>().isOn = true;
                break;
            default:
                buttonEnglish.GetComponent<Toggle>().isOn = true;
                break;
        }

        // Instruction
        if (showInstructions == true) {
            // These option toggles are only ever switched on here. A false setting leaves the
            // toggle in whatever state it has in the scene.
            optionShowInstructions.GetComponent<Toggle>().isOn = true;
        }

        // Relax Mode
        if (relaxMode == true) {
            optionRelaxMode.GetComponent<Toggle>().isOn = true;
        }

        // Table
        if (showTable == true) {
            optionShowTable.GetComponent<Toggle>().isOn = true;
        }

        if (lockTable == true) {
            optionLockTable.GetComponent<Toggle>().isOn = true;
        }

        // Animation
        if (initialAnimation == true) {
            optionInitialAnimation.GetComponent<Toggle>().isOn = true;
        }

        if (autoOrientation == true) {
            optionAutoOrientation.GetComponent<Toggle>().isOn = true;
        }

        // Volume levels
        slideSoundsVolume.GetComponent<Slider>().value = volumeFX;
        // The sliders receive the stored volumes, which are 1 and 0.5 before any change.
        SlideMusicVolume.GetComponent<Slider>().value = volumeBG;

        // Show the download button or not
        if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion) {
            // The download button appears only when PlayIntroSound.publmayorversion differs from
            // PlayIntroSound.mayorversion and PlayIntroSound.mobile is false. In every other case
            // it is hidden.
            if (PlayIntroSound.mobile == false) {
                buttonDownload.GetComponentInChildren<Text>().text = LanguageManager.GetText("Download New Version");
                buttonDownload.gameObject.SetActive(true);
            }
            else {
                buttonDownload.gameObject.SetActive(false);
            }
        }
        else {
            buttonDownload.gameObject.SetActive(false);
        }

    }

    private float sizeScroll = 0.3f;

    /// <summary>
    /// Opens a zip download for the running platform: the macOS player, the Windows player or
    /// editor, or the Linux player. On any other platform, including mobile and the macOS editor,
    /// nothing opens.
    /// </summary>
    public void OnClickButtonDownload() {
        // For MacOSX
        Debug.Log("Donwload...");
        if (Application.platform == RuntimePlatform.OSXPlayer) {
            Application.OpenURL("https://downloads.example/MacJong/downloads/MacOSX/MacJong.zip");
        }
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            Application.OpenURL("https://downloads.example/MacJong/downloads/Windows/MacJong.zip");
        }
        if (Application.platform == RuntimePlatform.WindowsEditor) {
            Application.OpenURL("https://downloads.example/MacJong/downloads/Windows/MacJong.zip");
        }
        if (Application.platform == RuntimePlatform.LinuxPlayer) {
            Application.OpenURL("https://downloads.example/MacJong/downloads/Linux/MacJong.zip");
        }
    }

    /// <summary>
    /// Cycles the set index with wraparound: 8 becomes 9, and 9 becomes 10, which is then reset to
    /// 0.
    /// </summary>
    public void OnClickButtonTileTable() {
        UISettings.selectionSet += 1;

        if (UISettings.selectionSet > 9) {
            UISettings.selectionSet = 0;
        }
    }

    public void OnChangeValueSlideSoundsVolume(float value) {
        volumeFX = value;
    }

    public void OnChangeValueSlideMusicVolume(float value) {
        volumeBG = value;
    }

    /// <summary>
    /// Each option handler copies the toggle's new state straight into its static setting.
    /// </summary>
    public void OnClickOptionShowInstructions(bool isOn) {
        UISettings.showInstructions = isOn;
    }

    public void OnClickOptionRelaxMode(bool isOn) {
        UISettings.relaxMode = isOn;
    }

    public void OnClickOptionShowTable(bool isOn) {
        UISettings.showTable = isOn;
    }

    /// <summary>
    /// Takes the value from the option toggle itself rather than from the isOn argument.
    /// </summary>
    public void OnClickOptionLockTable(bool isOn) {
        UISettings.lockTable = optionLockTable.GetComponent<Toggle>().isOn;
    }
    
    public void OnClickOptionInitialAnimation(bool isOn) {
        UISettings.initialAnimation = isOn;
    }
    
    public void OnClickOptionAutoOrientation(bool isOn) {
        UISettings.autoOrientation = optionAutoOrientation.GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// Difficulty handlers: an on event stores the level and shows the label in bold black. An off
    /// event only restores white normal text and leaves selectionLevel to whichever toggle turns
    /// on.
    /// </summary>
    public void OnClickButtonAdvanced(bool isOn) {
        if (isOn == true) {
            selectionLevel = 2;
            buttonAdvanced.GetComponentInChildren<Text>().color = Color.black;
            buttonAdvanced.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
        }
        else {
            buttonAdvanced.GetComponentInChildren<Text>().color = Color.white;
            buttonAdvanced.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        }
    }

    public void OnClickButtonIntermediate(bool isOn) {
        if (isOn == true) {
            selectionLevel = 1;
            buttonIntermediate.GetComponentInChildren<Text>().color = Color.black;
            buttonIntermediate.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
        }
        else {
            buttonIntermediate.GetComponentInChildren<Text>().color = Color.white;
            buttonIntermediate.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        }
    }

    public void OnClickButtonBeginner(bool isOn) {
        if (isOn == true) {
            selectionLevel = 0;
            buttonBeginner.GetComponentInChildren<Text>().color = Color.black;
            buttonBeginner.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
        }
        else {
            buttonBeginner.GetComponentInChildren<Text>().color = Color.white;
            buttonBeginner.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        }
    }

	/// <summary>
	/// Language handlers store the index only on an on event, so the off event from the previously
	/// chosen toggle does not change defaultLanguage.
	/// </summary>
	public void OnClickButtonEnglish(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 0;
        }
    }

	public void OnClickButtonFrench(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 1;
        }
    }

	public void OnClickButtonGerman(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 2;
        }
    }

	public void OnClickButtonItalian(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 3;
        }
    }

	public void OnClickButtonPortuguese(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 4;
        }
    }

	public void OnClickButtonSpanish(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 5;
        }
    }

	public void OnClickButtonRussian(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 6;
        }
    }

	public void OnClickButtonJapanese(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 7;
        }
    }

	public void OnClickButtonChinese(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 8;
        }
    }

	public void OnClickButtonKorean(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 9;
        }
    }

	public void OnClickButtonArabic(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 10;
        }
    }

	public void OnClickButtonHindi(bool isOn) {
        if (isOn == true) {
            defaultLanguage = 11;
        }
    }
}
