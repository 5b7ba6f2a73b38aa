/*
 * Lays out the minefield and answers questions about it, and Awake publishes the component as the
 * static instance. InitBoard destroys the previous grid and builds size×size tile objects keyed by
 * their "row_col" name. It then puts mines on distinct random tiles and writes each other tile's
 * neighbour count. MineLeft and SetTileTouchStatus read the same allTiles dictionary, so they only
 * reflect a board once InitBoard has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BoardController : MonoBehaviour
{
    public static BoardController instance;
    public int size = 8;
    public int mines = 20;
    public List<GameObject> tiles = new List<GameObject>();
    public Dictionary<string, Tile> allTiles = new Dictionary<string, Tile>();

    // The gold mines not opened yet.
    public int MineLeft
    {
        get { return allTiles.Values.Count(t => t.Value == "X" && !t.IsOpened); }
    }

    void Awake()
    {
        instance = this;
    }

    public void InitBoard()
    {
        foreach (GameObject tile in tiles)
        {
            Destroy(tile);
        }
        tiles.Clear();
        allTiles.Clear();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                GameObject go = new GameObject(i + "_" + j);
                // Row i runs down the screen (y = -i) and column j runs to the right.
                go.transform.position = new Vector3(j, -i);
                tiles.Add(go);
                allTiles.Add(go.name, go.AddComponent<Tile>());
            }
        }
        // Drawing from a shrinking list keeps every mine on a different tile. If mines exceeds
        // size*size, the loop stops when the list is empty, so an 8×8 board holds at most 64.
        List<Tile> free = new List<Tile>(allTiles.Values);
        for (int m = 0; m < mines && free.Count > 0; m++)
        {
            int k = Random.Range(0, free.Count);
            free[k].Value = "X";
            free.RemoveAt(k);
        }
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                Tile tile = allTiles[i + "_" + j];
                if (tile.Value == "X")
                    continue;
                int count = 0;
                for (int ni = -1; ni <= 1; ni++)
                {
                    for (int nj = -1; nj <= 1; nj++)
                    {
                        Tile near;
                        // The 3×3 scan also visits the tile itself, which is no mine at this
                        // point. Keys off the edge, such as "-1_0", are missing from allTiles, so
                        // TryGetValue acts as the bounds check.
                        if (allTiles.TryGetValue((i + ni) + "_" + (j + nj), out near) && near.Value == "X")
                            count++;
                    }
                }
                tile.Value = count == 0 ? string.Empty : string.Empty + count;
            }
        }
    }

    // Only closed tiles can be made pressable.
    public void SetTileTouchStatus(bool status)
    {
        foreach (Tile tile in allTiles.Values)
        {
            tile.GetComponent<UnityEngine.UI.Button>().interactable = status && !tile.IsOpened;
        }
    }
}
