using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh through the start's own scene code.</summary>
static class Play
{
    public static void Fresh(string adSettingsUrl = "file:///no/ad/settings")
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UnityEngine.Random.InitState(7);
        FB.SignIn(null, null);
        PlayFabClientAPI.ForgetAllCredentials();
        PhotonNetwork.LeaveRoom();
        Store.Paid = false;
        Global.matchType = 0;
        Scenes.Persistent(adSettingsUrl);
    }

    /// <summary>A guest's match against the AI, run until it is the main player's turn.</summary>
    public static GameController Match()
    {
        Fresh();
        Scenes.SignIn();
        GameController game = Scenes.Game();
        Scenes.Settle();
        return game;
    }

    public static Tile Closed(bool mine) =>
        BoardController.instance.allTiles.Values.First(t => !t.IsOpened && (t.Value == "X") == mine);

    /// <summary>The main player opens that tile; then frames run until the AI's turn ends or the game is over.</summary>
    public static void AITurnAfter(GameController game, Tile tile)
    {
        Assert.True(Scenes.Press(tile.name));
        for (int n = 0; n < 2000 && game.GetCurrentPlayer() == game.players[1] && BoardController.instance.MineLeft > 0; n++)
        {
            Engine.Frame();
        }
    }

    /// <summary>What the game logs while the action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
