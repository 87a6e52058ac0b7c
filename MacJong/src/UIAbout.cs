/*
 * Holds two shared static values: the unlocked flag and the koins count.
 */
using UnityEngine;

public class UIAbout : MonoBehaviour
{
    public static bool unlocked = false;
    public static int koins = 0;
}
