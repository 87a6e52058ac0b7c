/*
 * Fills the 20 by 10 grid, three floors high, with tile faces (NumsArray) and occupied flags
 * (ActiveArray) when the scene starts, and counts the occupied cells in tilecount. Unless
 * UISettings.startNewGame is set, it continues the saved game from two comma-separated PlayerPrefs
 * strings and restores the counters and the timer. Otherwise it deals a new pyramid of 144
 * shuffled tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateTiles : MonoBehaviour
{
    public static int tilecount = 0;
    public static int maxfloors = 3;
    public static int[][][] NumsArray;
    public static int[][][] ActiveArray;
    public static int undoMove = 0;
    public static int movescounter = 0;

    // The pyramid: each floor's width (along i) and depth (along j), centred on the 20x10 grid
    int[] floorWidth = { 12, 10, 4 };
    /// <summary>
    /// These sizes give 96 + 40 + 8 cells, exactly the 144 tiles dealt, so the list of tiles is
    /// empty once every floor is filled.
    /// </summary>
    int[] floorDepth = { 8, 4, 2 };

    void Start()
    {
        string[] nums = null;
        string[] acts = null;
        if (!UISettings.startNewGame)
        {
            // Arrays built earlier in this run are kept, so the board already in memory is resumed
            // instead of being read again.
            if (NumsArray != null)
                return;
            nums = PlayerPrefs.GetString("xGame1", "").Split(',');
            acts = PlayerPrefs.GetString("xGame2", "").Split(',');
            undoMove = PlayerPrefs.GetInt("UndoMove", 0);
            movescounter = PlayerPrefs.GetInt("BoardHeight", 0);
            UINavigation.timer = PlayerPrefs.GetFloat("Time", 0);
            UISettings.tilesToScore = PlayerPrefs.GetInt("xx", 0) + 1234567890;
        }
        else
        {
            undoMove = 0;
            movescounter = 0;
        }

        // 36 faces, 4 tiles of each
        List<int> tiles = new List<int>();
        for (int n = 0; n < 144; n++)
            tiles.Add(n % 36 + 1);

        tilecount = 0;
        NumsArray = new int[20][][];
        ActiveArray = new int[20][][];
        for (int i = 0; i < 20; i++)
        {
            NumsArray[i] = new int[10][];
            ActiveArray[i] = new int[10][];
            for (int j = 0; j < 10; j++)
            {
                NumsArray[i][j] = new int[maxfloors];
                ActiveArray[i][j] = new int[maxfloors];
                for (int k = 0; k < maxfloors; k++)
                {
                    if (nums != null)
                    {
                        // SavePrefs writes floor by floor, then i, then j
                        int index = (k * 20 + i) * 10 + j;
                        // For example, k=1, i=2, j=3 reads entry (20+2)*10+3 = 223.
                        NumsArray[i][j][k] = int.Parse(nums[index]);
                        ActiveArray[i][j][k] = int.Parse(acts[index]);
                    }
                    else if (System.Math.Abs(2 * i - 19) < floorWidth[k] && System.Math.Abs(2 * j - 9) < floorDepth[k])
                    {
                        // A width of 12 keeps i from 4 to 15 and a depth of 8 keeps j from 1 to 8.
                        // Removing the drawn tile from the list deals each tile once.
                        int tile = Random.Range(0, tiles.Count);
                        NumsArray[i][j][k] = tiles[tile];
                        ActiveArray[i][j][k] = 1;
                        tiles.RemoveAt(tile);
                    }
                    tilecount += ActiveArray[i][j][k];
                }
            }
        }
        UISettings.startNewGame = false;
    }
}
