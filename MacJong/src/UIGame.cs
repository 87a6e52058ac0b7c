/*
 * Drives the in-game overlay. At Start it hides the instruction panel, hides the time and tile
 * counters in relax mode, localizes the Hint and Undo labels, and builds one instruction string
 * for the platform: XR, mobile or desktop. Each frame, Update shows or hides the instruction panel
 * from the static showInst flag, which any key press clears. Outside relax mode, and while no new
 * game is pending, it also advances the shared UINavigation.timer and redraws the time and
 * remaining-tile texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

public class UIGame : MonoBehaviour
{
    [Header("Interfaz general")]
    public GameObject buttonHint;
    public GameObject buttonUndo;
    public Text textTime;
    public Text textTiles;
    [Header("Guia juego modo normal")]
    public GameObject panelGuiGame;
    public Text textGuideTitle;
    public Text textInstruction;
    
    /// <summary>
    /// Static, so the value is shared by every instance; Start reloads it from
    /// UISettings.showInstructions each time the scene starts.
    /// </summary>
    public static bool showInst;
    public static bool gameOver;
    /// <summary>
    /// Built once in Start and reused on every frame the panel is shown.
    /// </summary>
    string strInstructions;


    // Start is called before the first frame update
    void Start()
    {
        showInst = UISettings.showInstructions;
        panelGuiGame.SetActive(false);
        textGuideTitle.gameObject.SetActive(false);
        textInstruction.gameObject.SetActive(false);
        if(UISettings.relaxMode)
        {
            textTime.gameObject.SetActive(false);
            textTiles.gameObject.SetActive(false);
        }
        buttonHint.GetComponentInChildren<Text>().text = LanguageManager.GetText("Hint");
        buttonUndo.GetComponentInChildren<Text>().text = LanguageManager.GetText("Undo");

        // Picks the instruction keys: XR uses the keys ending in vr, mobile those ending in m,
        // desktop the plain ones. When defaultLanguage is 10 the five parts are joined with blank
        // lines between them; otherwise they are joined directly as returned.
        if (XRSettings.enabled)
        {
            if (UISettings.defaultLanguage == 10)
                strInstructions = LanguageManager.GetText("inst01") + "\n\n" + LanguageManager.GetText("inst02") + "\n\n" + LanguageManager.GetText("inst03vr") + "\n\n" + LanguageManager.GetText("inst04vr") + "\n\n" + LanguageManager.GetText("inst05vr");
            else
                strInstructions = LanguageManager.GetText("inst01") + LanguageManager.GetText("inst02") + LanguageManager.GetText("inst03vr") + LanguageManager.GetText("inst04vr") + LanguageManager.GetText("inst05vr");
        }
        else
        {
            if (PlayIntroSound.mobile)
            {
                if (UISettings.defaultLanguage == 10)
                    strInstructions = LanguageManager.GetText("inst01") + "\n\n" + LanguageManager.GetText("inst02") + "\n\n" + LanguageManager.GetText("inst03m") + "\n\n" + LanguageManager.GetText("inst04m") + "\n\n" + LanguageManager.GetText("inst05m");
                else
                    strInstructions = LanguageManager.GetText("inst01") + LanguageManager.GetText("inst02") + LanguageManager.GetText("inst03m") + LanguageManager.GetText("inst04m") + LanguageManager.GetText("inst05m");
            }
            else
            {
                if (UISettings.defaultLanguage == 10)
                    strInstructions = LanguageManager.GetText("inst01") + "\n\n" + LanguageManager.GetText("inst02") + "\n\n" + LanguageManager.GetText("inst03") + "\n\n" + LanguageManager.GetText("inst04") + "\n\n" + LanguageManager.GetText("inst05");
                else
                    strInstructions = LanguageManager.GetText("inst01") + LanguageManager.GetText("inst02") + LanguageManager.GetText("inst03") + LanguageManager.GetText("inst04") + LanguageManager.GetText("inst05");
            }
        }
   
    }

    // Update is called once per frame
    void Update()
    {
        // Any key press dismisses the instructions for the rest of the scene; nothing in this file
        // sets showInst back to true.
        if (showInst && Input.anyKeyDown)
        {
            showInst = false;
        }
        if (!showInst)
        {
            panelGuiGame.SetActive(false);
        }
        else 
        { 
            panelGuiGame.SetActive(true);
            HelperUI.TextControl(textGuideTitle, LanguageManager.GetText("inst0"), TextAnchor.MiddleCenter, false);
            HelperUI.TextControl(textInstruction, strInstructions, TextAnchor.MiddleLeft, true);
        }

        if(!UISettings.relaxMode)
        {
            // The timer only advances while startNewGame is false, so it stays paused while a new
            // game is pending.
            if (!UISettings.startNewGame)
            {
                UINavigation.timer += Time.deltaTime;

                // Example: timer 125.7 gives minute 2 and seconds 5, shown as 02:05; minutes are
                // not capped, so 3725 s shows 62:05.
                int minute = (int)(UINavigation.timer / 60);
                int seconds = (int)(UINavigation.timer % 60);

                string t = string.Format("{0:00}:{1:00}", minute, seconds);
                textTime.text = LanguageManager.GetText("Time") + ": " + t;
                textTiles.text = LanguageManager.GetText("Tiles") + ": " + CreateTiles.tilecount.ToString();
            }
        }
    }
}
