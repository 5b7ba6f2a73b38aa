/*
 * Runs a two-player turn loop over a mine board. Init sets up the board and both PlayerController
 * entries. The turn methods disable the current player and enable the next, and tile presses go to
 * whoever holds the turn. IsGameOver checks for zero remaining mines and, if so, starts the
 * delayed result screen. Entry 0 of players is the local side: its profile comes from
 * Global.myData and results are reported from its count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	public static GameController instance;
	public List<PlayerController> players;
	/// <summary>
	/// -1 means no turn has been given yet, so the turn methods skip disabling anyone.
	/// </summary>
	int playerIndex = -1;
	private void Awake()
	{

		instance = this;
	}
	private  void Start()
	{
		WaitingForPlayersUI.ShowUI();
	}
	public void InitAI()
	{
		players[1].mode = PlayerMode.AI;
		// Init stores this random index, so SetPlayerTurn below gives the first turn to that
		// player.
		Init(UnityEngine.Random.Range(0, Global.maxPlayers));
		SetPlayerTurn(players[playerIndex]);
	}
	public void Init(int playerIndex = 0)
	{
		if(WaitingForPlayersUI.instance!=null){
			Destroy(WaitingForPlayersUI.instance.gameObject);
		}
		if(Global.myData!=null){
			players[0].profile.SetProfileData(Global.myData);
		}
		if(Global.oppData!=null){
			players[1].profile.SetProfileData(Global.oppData);
		}
		this.playerIndex = playerIndex;
		BoardController.instance.InitBoard();
		// Assumes two entries; (index + 1) % maxPlayers is the other player.
		players[playerIndex].Init();
		players[(playerIndex+1)%Global.maxPlayers].Init();

		ServerManager.SetDataAndStats();
	}
	public void TimeOut()
	{
		SetNextPlayerTurn();
	}
	public void SetNextPlayerTurn()
	{
		if(playerIndex>-1)
			players[playerIndex].DisableTurn();
		// Wraps by maxPlayers: with two players, index 1 goes to 0, and the starting -1 also goes
		// to 0.
		playerIndex = (playerIndex+1)%Global.maxPlayers;
		players[playerIndex].EnableTurn();
	}
	public void SetPlayerTurn(PlayerController player)
	{
		if(playerIndex>-1)
			players[playerIndex].DisableTurn();
		playerIndex = players.IndexOf(player);
		players[playerIndex].EnableTurn();
	}
	public PlayerController GetCurrentPlayer()
	{
		return players[playerIndex];
	}
	public void OnTilePressed(Tile tile)
	{
		GetCurrentPlayer().OnTilePressed(tile);
	}
	public bool IsGameOver()
	{
		if(BoardController.instance.MineLeft==0)
		{
			StartCoroutine(GameOver());
			return true;
		}
		return false;
	}
	public IEnumerator GameOver()
	{
		yield return new WaitForSeconds(1);
		// Equal counts fall to the draw branch. The first ResultUI argument is 1 for a win, -1 for
		// a loss and 0 for a draw.
		if(players[0].MinesFound > players[1].MinesFound)
		{
			Debug.Log("You Won");
			ResultUI.ShowUI(1, players[0].MinesFound);
		}
		else if(players[1].MinesFound > players[0].MinesFound)
		{
			Debug.Log("You Lose");
			ResultUI.ShowUI(-1, players[0].MinesFound);
		}
		else
		{
			Debug.Log("Draw");
			ResultUI.ShowUI(0, players[0].MinesFound);
		}
	}
}
