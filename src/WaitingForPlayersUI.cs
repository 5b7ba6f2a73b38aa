/*
 * Shows a waiting message and starts a coroutine that begins the game. Outside a Photon room, it
 * waits waitTime seconds, then makes the opponent a guest and starts the AI. In a room, it creates
 * one PunPlayer per room player and polls every frame until MultiPlayerTableOrder holds
 * Global.maxPlayers of them. It then sets both players Online, names the opponent, seeds Random,
 * and starts the game and the first turn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WaitingForPlayersUI : MonoBehaviour
{
    public static WaitingForPlayersUI instance;
    public float waitTime = 2f;

    void Awake()
    {
        instance = this;
    }

    public static WaitingForPlayersUI ShowUI()
    {
        GameObject go = new GameObject("WaitingForPlayersUI");
        go.AddComponent<Text>().text = "Waiting for players";
        WaitingForPlayersUI ui = go.AddComponent<WaitingForPlayersUI>();
        ui.StartCoroutine(PhotonNetwork.inRoom ? ui.WaitForRoom() : ui.WaitForGuest());
        return ui;
    }

    // Outside an online room no one comes: the opponent is a guest played by the AI.
    IEnumerator WaitForGuest()
    {
        yield return new WaitForSeconds(waitTime);
        Global.instance.SetOppAsGuest();
        GameController.instance.InitAI();
    }

    IEnumerator WaitForRoom()
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            GameObject go = new GameObject("PunPlayer" + player.ID);
            go.AddComponent<PhotonView>().owner = player;
            go.AddComponent<PunPlayer>();
        }
        // PunPlayer registers itself in Start, which runs on a later frame, so the list only fills
        // after yielding.
        while (MultiPlayerTableOrder.instance == null || MultiPlayerTableOrder.instance.punPlayerList.Count < Global.maxPlayers)
        {
            yield return null;
        }
        MultiPlayerTableOrder table = MultiPlayerTableOrder.instance;
        table.SortPlayerIds();
        GameController.instance.players[0].mode = PlayerMode.Online;
        GameController.instance.players[1].mode = PlayerMode.Online;
        // The opponent is the next seat after this client's, wrapping around: with two players and
        // myPlayerIndex 1, it is seat 0.
        PhotonPlayer opp = table.playerList[(table.myPlayerIndex + 1) % Global.maxPlayers];
        Global.instance.SetOpp(opp.NickName, opp.FacebookId, opp.UserId);
        // Both clients lay out the same board.
        Random.InitState(table.playerList[0].ID * 1000 + table.playerList[1].ID);
        GameController.instance.Init();
        table.StartFirstTurn();
    }
}
