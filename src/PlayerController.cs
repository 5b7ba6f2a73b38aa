/*
 * Runs one player's turns in a tile game against an opponent. Opening a tile whose value is "X"
 * scores a gold mine and keeps the turn, while any other tile passes the turn through
 * GameController. EnableTurn and DisableTurn switch the turn timer, board touch and hint text. A
 * turn is then driven by taps, by network actions through PunPlayer, or by the AITurn coroutine.
 * OnTilePressed applies a move locally and, when online, sends the tile's name so the other side
 * replays it through TilePressed(string).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class PlayerController : MonoBehaviour
{
    public PunPlayer punPlayer;
    public PlayerProfile profile;
    public bool isMainPlayer;
    public PlayerMode mode = PlayerMode.Offline;
    public Text mineCountText;
    private int minesFound;
    public Text hint;
    /// <summary>
    /// Index 0 is shown while waiting and 1 after finding a mine. Indices 2 to 4 take turns at the
    /// start of the main player's turns.
    /// </summary>
    private string[] hints = new string[] { "Wait for your opponent to finish move.", "You got gold mine. Tap again for more.", "It's your turn. tap on tile to open.", "Number on tile tells how many gold mines are there around it.", "Try to collect more gold mines than your opponent." };
    private int hintCounter = 0;

    public int MinesFound
    {
        set
        {
            minesFound = value;
            mineCountText.text = string.Empty + minesFound;
        }
        get
        {
            return minesFound;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// The chance that a fallback AI guess goes to a hidden mine. EnableTurn resets it and each
    /// AITurn halves it.
    /// </summary>
    private float mineFoundProbability = 0.5f;
    private float probalityReduceFactor = 0.5f;

    public void Init()
    {
        DisableTurn();
    }

    public void EnableTurn()
    {
        // Set to 1.0 so the multiply at the start of AITurn brings the first pick of a turn to
        // 0.5. Each further mine found in the same turn takes it to 0.25, then 0.125.
        mineFoundProbability = 0.5f / probalityReduceFactor;
        profile.ShowTimer();
        if (isMainPlayer || mode == PlayerMode.Offline)
        {
            BoardController.instance.SetTileTouchStatus(true);
        }
        else
        {
            // An online opponent with no network player is taken over by the AI.
            if (punPlayer == null)
            {
                mode = PlayerMode.AI;
            }
        }
        if (mode == PlayerMode.AI)
        {
            StartCoroutine(AITurn());
        }
        if (isMainPlayer)
        {
            // Starting from 0 the counter goes 1 (raised to 2), 3, 4, then 0 (raised to 2). It
            // cycles through the turn hints 2 to 4 and never lands on the waiting or mine hints.
            hintCounter = ++hintCounter % hints.Length;
            if (hintCounter < 2)
                hintCounter = 2;
            hint.text = hints[hintCounter];
        }
    }

    public void DisableTurn()
    {
        profile.HideTimer();
        BoardController.instance.SetTileTouchStatus(false);
        if (isMainPlayer)
        {
            hint.text = hints[0];
        }
    }

    IEnumerator AITurn()
    {
        mineFoundProbability *= probalityReduceFactor;
        // Random.Range with a float bound gives a delay anywhere from 2 to 5 seconds.
        yield return new WaitForSeconds(Random.Range(2, 5f));
        // The threshold is 0.5 + matchType/8, so a purely random move happens 50% of the time at
        // matchType 0, 25% at 2, and never at 4 or above.
        if (Random.value > 0.5f + Global.matchType * 0.5f / 4)
        {
            Tile[] closed = BoardController.instance.allTiles.Values.Where(t => !t.IsOpened).ToArray();
            OnTilePressed(closed[Random.Range(0, closed.Length)]);
            yield break;
        }
        Dictionary<string, Tile> alltiles = BoardController.instance.allTiles;
        int size = BoardController.instance.size;
        // Cell codes: -5 closed and unknown, -4 closed but known safe, -1 opened mine, 0 opened
        // blank, and a positive value is an opened count. allTiles keys have the form
        // "row_column".
        int[,] board = new int[size, size];
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                board[i, j] = -5;
                Tile tile = alltiles[string.Empty + i + "_" + j];
                if (tile.IsOpened)
                {
                    if (tile.Value == "X")
                    {
                        board[i, j] = -1;
                    }
                    else if (tile.Value == string.Empty)
                    {
                        board[i, j] = 0;
                    }
                    else
                    {
                        board[i, j] = int.Parse(tile.Value);
                    }
                }
            }
        }
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (board[i, j] >= 0)
                {
                    int closedCount = 0;
                    int minesCount = 0;
                    for (int ni = -1; ni <= 1; ni++)
                    {
                        for (int nj = -1; nj <= 1; nj++)
                        {
                            if (ni + i < 0 || ni + i >= size || nj + j < 0 || nj + j >= size)
                                continue;
                            if (board[ni + i, nj + j] == -5)
                                closedCount++;
                            else if (board[ni + i, nj + j] == -1)
                                minesCount++;

                        }
                    }
                    // A number already matched by that many opened mines means its unknown
                    // neighbours are safe. They are marked -4, which keeps them out of the counts
                    // and guesses below.
                    if (board[i, j] == minesCount)
                    {
                        for (int ni = -1; ni <= 1; ni++)
                        {
                            for (int nj = -1; nj <= 1; nj++)
                            {
                                if (ni + i < 0 || ni + i >= size || nj + j < 0 || nj + j >= size)
                                    continue;
                                if (board[ni + i, nj + j] == -5)
                                {
                                    board[ni + i, nj + j] = -4;
                                }
                            }
                        }
                    }
                }
            }
        }
        List<Tile> fixedMines = new List<Tile>();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (board[i, j] >= 0)
                {
                    int closedCount = 0;
                    int minesCount = 0;
                    for (int ni = -1; ni <= 1; ni++)
                    {
                        for (int nj = -1; nj <= 1; nj++)
                        {
                            if (ni + i < 0 || ni + i >= size || nj + j < 0 || nj + j >= size)
                                continue;
                            if (board[ni + i, nj + j] == -5)
                                closedCount++;
                            else if (board[ni + i, nj + j] == -1)
                                minesCount++;
                        }
                    }
                    // If opened mines plus unknown neighbours exactly equal the number, every
                    // unknown neighbour must be a mine. For example, a 2 with one opened mine and
                    // one unknown neighbour adds that neighbour.
                    if (board[i, j] == minesCount + closedCount)
                    {
                        for (int ni = -1; ni <= 1; ni++)
                        {
                            for (int nj = -1; nj <= 1; nj++)
                            {
                                if (ni + i < 0 || ni + i >= size || nj + j < 0 || nj + j >= size)
                                    continue;
                                if (board[ni + i, nj + j] == -5)
                                {
                                    // A tile next to several such numbers is added once per
                                    // number, which raises its chance of being picked.
                                    fixedMines.Add(alltiles[string.Empty + (ni + i) + "_" + (nj + j)]);
                                }
                            }
                        }
                    }
                }
            }
        }
        // A deduced mine is taken first; otherwise the AI makes a weighted guess.
        if (fixedMines.Count > 0)
        {
            OnTilePressed(fixedMines[Random.Range(0, fixedMines.Count)]);
        }
        else
        {
            List<Tile> closedTiles = new List<Tile>();
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    // Only -5 cells count, so tiles proven safe stay out of the guess.
                    if (board[i, j] == -5)
                    {
                        closedTiles.Add(alltiles[string.Empty + i + "_" + j]);
                    }
                }
            }
            if (closedTiles.Count > 0)
            {
                List<Tile> mineTiles = new List<Tile>();
                List<Tile> emptyTiles = new List<Tile>();
                foreach (Tile t in closedTiles)
                {
                    // Splits by each tile's actual Value, so mineFoundProbability steers the
                    // guess, not what the board shows.
                    if (t.Value.Equals("X"))
                    {
                        mineTiles.Add(t);
                    }
                    else
                    {
                        emptyTiles.Add(t);
                    }
                }
                // With both kinds present, a Random.value below mineFoundProbability picks a mine.
                // If only one kind remains, the AI picks at random among all candidates.
                if (mineTiles.Count > 0 && emptyTiles.Count > 0)
                {
                    if (Random.value < mineFoundProbability)
                        OnTilePressed(mineTiles[Random.Range(0, mineTiles.Count)]);
                    else
                        OnTilePressed(emptyTiles[Random.Range(0, emptyTiles.Count)]);
                }
                else
                    OnTilePressed(closedTiles[Random.Range(0, closedTiles.Count)]);
            }
        }
        yield return new WaitForSeconds(0.5f);

    }

    public void OnTilePressed(Tile tile)
    {
        TilePressed(tile);
        // The move is applied locally before sending, and the receiving side replays it by tile
        // name.
        if (mode == PlayerMode.Online && punPlayer != null)
        {
            punPlayer.DoAction("TilePressed", tile.gameObject.name);
        }
    }

    public void TilePressed(string tilename)
    {
        List<GameObject> tiles = BoardController.instance.tiles;
        // Searches in order by GameObject name. The first match is pressed, and a name that
        // matches nothing is ignored.
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].name.Equals(tilename))
            {
                TilePressed(tiles[i].GetComponent<Tile>());
                break;
            }
        }
    }

    public void TilePressed(Tile tile)
    {
        SoundController.PlaySound("MineOpen");
        tile.SetTilePressed();
        if (tile.Value.Equals("X"))
        {
            MinesFound++;
            // The coin animation flies from the tile to this player's count text and removes
            // itself when done.
            GamePlayManager.instance.ShowCoinAnimation().SetPos(tile.transform.position, mineCountText.transform.position).DestroyOnFinish();
            if (!GameController.instance.IsGameOver())
            {
                // ShowTimer refills the timer to 1, giving a full new period for the extra move.
                profile.ShowTimer();
                if (mode == PlayerMode.AI)
                {
                    // The AI keeps its turn after a mine, so another AITurn starts here, and the
                    // mine probability halves again on entry.
                    StartCoroutine(AITurn());
                }
                if (isMainPlayer)
                {
                    hint.text = hints[1];
                }
            }
            else
            {
                profile.HideTimer();
            }
        }
        else
        {
            // A tile that is not a mine ends the turn, and GameController picks who moves next.
            GameController.instance.SetNextPlayerTurn();
        }
    }
}
