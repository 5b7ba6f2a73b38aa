/*
 * Maps networked players onto GameController's two PlayerController slots so that each client sees
 * itself in slot 0. PunPlayer components register through AddPunPlayer. SortPlayerIds then orders
 * the Photon players by descending ID, finds the local index and runs ArrangePlayers. After that,
 * StartFirstTurn gives the turn to the player with the highest ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPlayerTableOrder : MonoBehaviour 
{
	public static MultiPlayerTableOrder instance;

	public int myPlayerIndex;
	public List<PhotonPlayer> playerList;
	public List<PunPlayer> punPlayerList;
	public List<PlayerController> sortedPlayers;
	public int masterPlayerIndex;
	void Start ()
	{
		instance = this;
		// AddPunPlayer uses this list, so registration has to come after Start.
		punPlayerList = new List<PunPlayer>(Global.maxPlayers);
	}
	
	void Update () 
	{
		
	}
	public void AddPunPlayer(PunPlayer punPlayer)
	{
		if(punPlayerList.IndexOf(punPlayer)==-1)
			punPlayerList.Add(punPlayer);
	}
	public void SortPlayerIds() 
	{
		playerList = new List<PhotonPlayer>(Global.maxPlayers);
		for (int i = 0; i < Global.maxPlayers; i++) {
			playerList.Add(PhotonNetwork.playerList[i]);
		}
		
		for (int i = 0; i < Global.maxPlayers-1; i++) 
		{
			for (int j = i+1; j < Global.maxPlayers; j++) 
			{
				// Swaps when the earlier ID is smaller, which gives descending order.
				if(playerList[i].ID < playerList[j].ID)
				{
					PhotonPlayer tempPlayer = playerList[i];
					playerList[i] = playerList[j];
					playerList[j] = tempPlayer;
				}
			}
		}
		
		CheckingMyOwnId();
		ArrangePlayers();
	}
	public void CheckingMyOwnId()
	{
		for (int i = 0; i < Global.maxPlayers; i++) 
		{
			if(playerList[i].ID == PhotonNetwork.player.ID)
			{
				myPlayerIndex = i;
			}
		}
	}
    public void ArrangePlayers() 
	{
		sortedPlayers = new List<PlayerController>(Global.maxPlayers);
		for (int i = 0; i < playerList.Count; i++) {
			// Rotates by the local index. With sorted IDs [2, 1] and local ID 1, myPlayerIndex is
			// 1, so i = 0 picks ID 1 for slot 0 and i = 1 picks ID 2 for slot 1.
			PhotonPlayer pPlayer = playerList[(i+myPlayerIndex)%Global.maxPlayers];
			for (int j = 0; j < punPlayerList.Count; j++) 
			{
				if(pPlayer == punPlayerList[j].GetPhotonPlayer())
				{
					punPlayerList[j].playerController = GameController.instance.players[i];
					punPlayerList[j].playerController.punPlayer = punPlayerList[j];
					break;
				}
			}
		}
		// sortedPlayers keeps the descending-ID order whatever the local slot, so its order
		// depends only on the IDs. Photon players with no registered PunPlayer are skipped.
		for (int i = 0; i < playerList.Count; i++) {
			PhotonPlayer pPlayer = playerList[i];
			for (int j = 0; j < punPlayerList.Count; j++) 
			{
				if(pPlayer == punPlayerList[j].GetPhotonPlayer())
				{
					sortedPlayers.Add(punPlayerList[j].playerController);
					break;
				}
			}
		}
	}
	public void StartFirstTurn()
	{
		GameController.instance.SetPlayerTurn(sortedPlayers[0]);
	}
}
