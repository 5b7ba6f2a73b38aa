// Stand-in for Photon PUN (a game's server, not rebuilt): one client's view of a room. The RPCs this client
// sends are kept in PhotonNetwork.sent; the start or a test puts it in a room and delivers the other player's RPCs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonPlayer
{
    public int ID;
    public string NickName, UserId, FacebookId;

    public PhotonPlayer(int id, string nickName, string userId = "", string facebookId = "")
    {
        ID = id;
        NickName = nickName;
        UserId = userId;
        FacebookId = facebookId;
    }
}

public enum PhotonTargets { Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonView : MonoBehaviour
{
    public PhotonPlayer owner;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        Debug.Log("Photon: sent " + methodName + "(" + string.Join(", ", parameters) + ")");
        PhotonNetwork.sent.Add((owner, methodName, parameters));
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer(1, "");
    public static PhotonPlayer[] playerList = { player };
    public static bool inRoom;
    public static List<(PhotonPlayer sender, string method, object[] parameters)> sent = new List<(PhotonPlayer, string, object[])>();

    /// <summary>Puts this client, as local, in a room with another player.</summary>
    public static void JoinRoom(PhotonPlayer local, PhotonPlayer other)
    {
        player = local;
        playerList = new[] { local, other };
        inRoom = true;
        sent.Clear();
    }

    public static void LeaveRoom()
    {
        playerList = new[] { player };
        inRoom = false;
    }

    /// <summary>Delivers an RPC that the sender's view sent, as the network would: its [PunRPC] method runs here.</summary>
    public static void Deliver(PhotonPlayer sender, string methodName, params object[] parameters)
    {
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetComponent<PhotonView>()?.owner == sender).ToArray())
        {
            MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.IsDefined(typeof(PunRPC))) m.Invoke(b, parameters);
        }
    }
}
