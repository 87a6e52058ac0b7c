/*
 * Logs a fixed line for each poke hover or select event and ignores the argument.
 */
using UnityEngine;

public class PokeDebug : MonoBehaviour {
    public void HoverEvent(Object args) {
        Debug.Log("POKE HOVER ");
    }

    public void SelectEvent(Object args) {
        Debug.Log("POKE SELECT ");
    }
}
