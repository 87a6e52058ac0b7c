/*
 * Logs an event name with the current and total session counts to the Unity console, as a
 * coroutine that ends at once.
 */
using System.Collections;
using UnityEngine;

public class Analytiks
{
    public static int session = 0;
    public static int totalsessions = 0;

    public static IEnumerator LogEvent(string eventName)
    {
        Debug.Log("Analytiks: " + eventName + " (session " + session + ", total sessions " + totalsessions + ")");
        yield break;
    }
}
