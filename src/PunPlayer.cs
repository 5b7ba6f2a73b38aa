/*
 * Relays actions between clients. Each instance registers with MultiPlayerTableOrder in Start, and
 * DoAction sends an OnAction RPC to the others. On the receiving side, only "TilePressed" is
 * passed on to playerController; any other action is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PunPlayer : MonoBehaviour
{
    public PlayerController playerController;

    void Start()
    {
        MultiPlayerTableOrder.instance.AddPunPlayer(this);
    }

    public PhotonPlayer GetPhotonPlayer()
    {
        return GetComponent<PhotonView>().owner;
    }

    public void DoAction(string action, string data)
    {
        GetComponent<PhotonView>().RPC("OnAction", PhotonTargets.Others, action, data);
    }

    [PunRPC]
    void OnAction(string action, string data)
    {
        if (action == "TilePressed")
        {
            playerController.TilePressed(data);
        }
    }
}
