/*
 * Runs the navigation bar shared by the Game, Settings, Scores and About scenes. It marks the
 * current scene's toggle, localizes the labels and loads the scene the player picks. On every
 * navigation and on quit it saves settings and the in-progress board to PlayerPrefs. It owns the
 * static game timer that UIGame advances. On macOS player and editor builds it starts an
 * end-of-frame coroutine that lowers the render rate while the Game screen stays unchanged between
 * frames. SavePrefs reads static state from UISettings, CreateTiles and Analytiks at the moment it
 * is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.InputSystem;
using UnityEngine.XR;

public class UINavigation : MonoBehaviour
{
    /// <summary>
    /// Elapsed play time in seconds. Static, so it survives scene loads; in this file only
    /// OnClickButtonNewGame resets it, and SavePrefs stores it under Time.
    /// </summary>
    public static float timer = 0;
    public GameObject buttonGame;
    public GameObject buttonSetting;
    public GameObject buttonScores;
    public GameObject buttonAbout;
    public GameObject scrollbarVertical;
    public GameObject scrollbarHorizontal;

    bool isMobile;
    int currentLanguage;
    private string sceneName;
    bool changeLanguage = false;
    /// <summary>
    /// Set at the end of Start so that toggle changes made by InitializeInterfaz cannot trigger a
    /// Game scene load while this scene is still starting.
    /// </summary>
    bool loadedScene = false;
    private float sizeScroll = 0.3f;
    /// <summary>
    /// Last captured frame for EndOfFrameUpdate; it starts empty, so the first comparison always
    /// counts as a change.
    /// </summary>
    Color[] prevPixels = new Color[0];

    // Start is called before the first frame update
    void Start()
    {
        sceneName = SceneManager.GetActiveScene().name;
        if (sceneName != "Game")
            Cursor.visible = true;
        StartCoroutine(Analytiks.LogEvent("Load Scene"));
        // Session counters grow only when the Game scene is entered.
        if (sceneName == "Game")
        {
            Analytiks.session++;
            Analytiks.totalsessions++;
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            isMobile = true;
    
        SetLanguageButtons();
        InitializeInterfaz();
        loadedScene = true;

        Application.targetFrameRate = 60;

        // Frame skipping based on screen comparison runs only on macOS.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            StopCoroutine(EndOfFrameUpdate());
            StartCoroutine(EndOfFrameUpdate());
        }
    }

    /// <summary>
    /// Runs after each rendered frame for as long as this object lives. A held mouse button or any
    /// touch forces full rate. In Game, the whole screen is read back and compared pixel by pixel
    /// with the previous capture: identical frames set renderFrameInterval to 10, so only every
    /// tenth frame is rendered, and any difference restores 1. Other scenes always use 10.
    /// </summary>
    IEnumerator EndOfFrameUpdate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (Input.GetMouseButton(0) || Input.touchCount > 0)
                OnDemandRendering.renderFrameInterval = 1;
            else if (sceneName == "Game")
            {
                // ReadPixels runs after WaitForEndOfFrame so the finished image is available; the
                // texture is destroyed right after its pixels are copied, so a new texture made
                // each frame does not pile up.
                Texture2D tex2 = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                tex2.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                tex2.Apply();

                Color[] currentPixels = tex2.GetPixels(0);
                Destroy(tex2);
                bool equals = true;
                // A length change, such as a window resize or the first pass with the empty
                // prevPixels, counts as a change.
                if (currentPixels.Length == prevPixels.Length)
                {
                    for (int i = 0; i < currentPixels.Length; i++)
                    {
                        if (currentPixels[i] != prevPixels[i])
                        {
                            equals = false;
                            break;
                        }
                    }
                }
                else
                    equals = false;

                if (equals)
                    OnDemandRendering.renderFrameInterval = 10;
                else
                    OnDemandRendering.renderFrameInterval = 1;
                prevPixels = currentPixels;
            }
            else
                OnDemandRendering.renderFrameInterval = 10;
        }
    }

    void Update()
    {
        // Only in Settings are the labels polled every frame, to pick up a language change made
        // there.
        if (sceneName == "Settings")
            SetLanguageButtons();
    }

    private void InitializeInterfaz()
    {
        buttonGame.GetComponent<Toggle>().isOn = sceneName == "Game";
        buttonSetting.GetComponent<Toggle>().isOn = sceneName == "Settings";
        buttonScores.GetComponent<Toggle>().isOn = sceneName == "Scores"; 
        buttonAbout.GetComponent<Toggle>().isOn = sceneName == "About"; 

        buttonGame.GetComponentInChildren<Text>().color = sceneName == "Game" ? Color.black : Color.white;
        buttonSetting.GetComponentInChildren<Text>().color = sceneName == "Settings" ? Color.black : Color.white;
        buttonScores.GetComponentInChildren<Text>().color = sceneName == "Scores" ? Color.black : Color.white;
        buttonAbout.GetComponentInChildren<Text>().color = sceneName == "About" ? Color.black : Color.white;
    }

    /// <summary>
    /// Relabels the buttons when outside Settings (once, from Start) or when an earlier call
    /// recorded a language change. A new LanguageManager.loadedLang is noted here and applied on
    /// the next call, which in Settings is the next frame. Inside Game the game button reads New
    /// Game instead of Game.
    /// </summary>
    void SetLanguageButtons()
    {
        if (changeLanguage || sceneName != "Settings")
        {
            buttonGame.GetComponentsInChildren<Text>()[0].text = sceneName == "Game" ? LanguageManager.GetText("New Game") : LanguageManager.GetText("Game");
            buttonSetting.GetComponentsInChildren<Text>()[0].text = LanguageManager.GetText("Settings");
            buttonScores.GetComponentsInChildren<Text>()[0].text = LanguageManager.GetText("Scores");
            buttonAbout.GetComponentsInChildren<Text>()[0].text = LanguageManager.GetText("About");

            changeLanguage = false;
        }
        if(currentLanguage != LanguageManager.loadedLang)
        {
            currentLanguage = LanguageManager.loadedLang;
            changeLanguage = true;
        }
    }

    /// <summary>
    /// Toggle callbacks fire for both on and off, so SavePrefs runs either way; only the turning-on
    /// event loads the scene.
    /// </summary>
    public void OnClickButtonGame(bool isOn)
    {
        if (loadedScene && isOn)
            SceneManager.LoadScene("Game");

        SavePrefs(false);
    }

    /// <summary>
    /// SceneManager.LoadScene completes in a later frame, so setting startNewGame and zeroing timer
    /// after the call still takes effect before the new scene starts.
    /// </summary>
    public void OnClickButtonNewGame(bool isOn)
    {
        if (loadedScene && isOn)
        {
            SceneManager.LoadScene("Game");
            UISettings.startNewGame = true;
            timer = 0;
        }
    }

    public void OnClickButtonSettings(bool isOn)
    {
        // An empty sceneName means Start has not run yet; the scene check also avoids reloading
        // the scene already shown.
        if (!string.IsNullOrEmpty(sceneName) && sceneName != "Settings" && isOn)
            SceneManager.LoadScene("Settings");

        SavePrefs(false);
    }

    public void OnClickButtonScores(bool isOn)
    {
        if (!string.IsNullOrEmpty(sceneName) && sceneName != "Scores" && isOn)
            SceneManager.LoadScene("Scores");

        SavePrefs(false);
    }

    public void OnClickButtonAbout(bool isOn)
    {
        if (!string.IsNullOrEmpty(sceneName) && sceneName != "About" && isOn)
            SceneManager.LoadScene("About");

        SavePrefs(false);
    }

    /// <summary>
    /// Puts the handle back to the fixed size 0.3 whenever this handler is invoked.
    /// </summary>
    public void OnValueChangeSizeScrollbarVertical()
    {
        scrollbarVertical.GetComponent<Scrollbar>().size = sizeScroll;
    }

    public void OnValueChangeSizeScrollbarHorizontal()
    {
        scrollbarHorizontal.GetComponent<Scrollbar>().size = sizeScroll;
    }

    /// <summary>
    /// The quit is cancelled first so the analytics coroutine can start and the prefs can be saved;
    /// SavePrefs(true) then calls Application.Quit itself.
    /// </summary>
    void OnApplicationQuit()
    {
        Application.CancelQuit();
        StartCoroutine(Analytiks.LogEvent("Quit Game"));
        SavePrefs(true);
    }
    /// <summary>
    /// Writes every setting and, unless a new game is pending, the current board, then flushes with
    /// PlayerPrefs.Save; with quitting true it closes the application afterwards.
    /// </summary>
    void SavePrefs(bool quitting)
    {
        PlayerPrefs.SetInt("TotalSessions", Analytiks.totalsessions);
        PlayerPrefs.SetFloat("VolumeFX", UISettings.volumeFX);
        PlayerPrefs.SetFloat("VolumeBG", UISettings.volumeBG);
        PlayerPrefs.SetInt("Level", UISettings.selectionLevel);
        PlayerPrefs.SetInt("TileSet", UISettings.selectionSet);
        PlayerPrefs.SetInt("ShowTable", UISettings.showTable ? 1 : 0);
        PlayerPrefs.SetInt("LockTable", UISettings.lockTable ? 1 : 0);
        PlayerPrefs.SetInt("ShowInstructions", UISettings.showInstructions ? 1 : 0);
        PlayerPrefs.SetInt("RelaxMode", UISettings.relaxMode ? 1 : 0);
        PlayerPrefs.SetInt("AutoOrientation", UISettings.autoOrientation ? 1 : 0);
        PlayerPrefs.SetInt("Animate", UISettings.initialAnimation ? 1 : 0);
        PlayerPrefs.SetInt("Language", UISettings.defaultLanguage);
        PlayerPrefs.SetString("LangVersions", UISettings.langsVersions);
        PlayerPrefs.SetString("Username", UISettings.username); 
        if (!UISettings.startNewGame)
        {
            string numsString = "";
            string actString = "";
            // The board is walked as floors × 20 × 10 in k, i, j order, and both grids are written
            // as comma lists in that same order. Example: with maxfloors 5, each string holds 1000
            // values plus the trailing 0, 1001 in total.
            for (int k = 0; k < CreateTiles.maxfloors; k++)
            {
                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        int nVal = CreateTiles.NumsArray[i][j][k];
                        numsString = numsString + nVal.ToString() + ",";
                        int aVal = CreateTiles.ActiveArray[i][j][k];
                        actString = actString + aVal.ToString() + ",";
                    }
                }
            }
            // The trailing 0 closes each list so it never ends with a comma.
            numsString += "0";  
            actString += "0";
            PlayerPrefs.SetString("xGame1", numsString);
            PlayerPrefs.SetString("xGame2", actString);
            PlayerPrefs.SetInt("UndoMove", CreateTiles.undoMove);

            PlayerPrefs.SetFloat("Time", timer);
            // Stores CreateTiles.movescounter under the key BoardHeight.
            PlayerPrefs.SetInt("BoardHeight", CreateTiles.movescounter);

            // Stored with the constant subtracted; the reset branch writes the result for a
            // tilesToScore of 0.
            int quicksave = UISettings.tilesToScore - 1234567890;
            PlayerPrefs.SetInt("xx", quicksave);
        }
        else
        {
            // A pending new game replaces the saved board and its counters with empty or zero
            // values.
            PlayerPrefs.SetString("xGame1", "");
            PlayerPrefs.SetString("xGame2", "");
            PlayerPrefs.SetInt("UndoMove", 0);
            PlayerPrefs.SetFloat("Time", 0);
            PlayerPrefs.SetInt("BoardHeight", 0);
            PlayerPrefs.SetInt("xx", -1234567890);
        }
        PlayerPrefs.Save();

        if (quitting)
            Application.Quit();
    }
}
