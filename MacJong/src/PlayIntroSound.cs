/*
 * Runs once at start-up. It marks Android and iPhone as mobile, copies saved settings from
 * PlayerPrefs into UISettings and Analytiks, decides whether a new game is needed, starts loading
 * the chosen language, and then requests the Game scene. Each read passes the field's current
 * value as the default, so a missing key keeps what the field already held. Flags are stored as 1
 * or 0, and only 1 reads back as true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayIntroSound : MonoBehaviour
{
    public static bool mobile = false;
    public static int mayorversion = 1;
    public static int publmayorversion = 1;

    void Start()
    {
        mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", Analytiks.totalsessions);
        UISettings.volumeFX = PlayerPrefs.GetFloat("VolumeFX", UISettings.volumeFX);
        UISettings.volumeBG = PlayerPrefs.GetFloat("VolumeBG", UISettings.volumeBG);
        UISettings.selectionLevel = PlayerPrefs.GetInt("Level", UISettings.selectionLevel);
        UISettings.selectionSet = PlayerPrefs.GetInt("TileSet", UISettings.selectionSet);
        UISettings.showTable = PlayerPrefs.GetInt("ShowTable", UISettings.showTable ? 1 : 0) == 1;
        UISettings.lockTable = PlayerPrefs.GetInt("LockTable", UISettings.lockTable ? 1 : 0) == 1;
        UISettings.showInstructions = PlayerPrefs.GetInt("ShowInstructions", UISettings.showInstructions ? 1 : 0) == 1;
        UISettings.relaxMode = PlayerPrefs.GetInt("RelaxMode", UISettings.relaxMode ? 1 : 0) == 1;
        UISettings.autoOrientation = PlayerPrefs.GetInt("AutoOrientation", UISettings.autoOrientation ? 1 : 0) == 1;
        UISettings.initialAnimation = PlayerPrefs.GetInt("Animate", UISettings.initialAnimation ? 1 : 0) == 1;
        UISettings.defaultLanguage = PlayerPrefs.GetInt("Language", UISettings.defaultLanguage);
        UISettings.langsVersions = PlayerPrefs.GetString("LangVersions", UISettings.langsVersions);
        UISettings.username = PlayerPrefs.GetString("Username", UISettings.username);
        // A missing or empty saved board means there is no game to continue, so CreateTiles deals
        // a new one.
        UISettings.startNewGame = string.IsNullOrEmpty(PlayerPrefs.GetString("xGame1", ""));

        // LoadLanguage does all its work before its only yield, so StartCoroutine finishes loading
        // the texts before the scene is requested.
        StartCoroutine(LanguageManager.LoadLanguage(UISettings.defaultLanguage));
        SceneManager.LoadScene("Game");
    }
}
