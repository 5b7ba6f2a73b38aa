// Builds in code what the game's scenes would hold, and reads and presses the screen, for the start and the tests.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The persistent object of the first scene, with a frame run so that it starts.</summary>
    public static GameObject Persistent(string adSettingsUrl)
    {
        GameObject go = new GameObject("Persistent");
        go.AddComponent<MineTo.Purchaser>();
        go.AddComponent<GoogleMobileAdsDemoScript>();
        go.AddComponent<SoundController>().clips.Add(new AudioClip { name = "MineOpen" });
        go.AddComponent<ServerManager>();
        go.AddComponent<Global>();
        go.AddComponent<MineTo.DAdController>().urlLink = adSettingsUrl;
        Engine.Frame();
        return go;
    }

    /// <summary>Signs in with Facebook, or as a guest when that fails.</summary>
    public static void SignIn()
    {
        Global.instance.FetchMe(null, Global.instance.SetMeAsGuest);
    }

    /// <summary>The game scene: GameController with both players, the board, the coin flights and the table order.</summary>
    public static GameController Game()
    {
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.players = new List<PlayerController> { Player(0), Player(1) };
        new GameObject("Board").AddComponent<BoardController>();
        new GameObject("GamePlayManager").AddComponent<GamePlayManager>();
        new GameObject("MultiPlayerTableOrder").AddComponent<MultiPlayerTableOrder>();
        return game;
    }

    static PlayerController Player(int i)
    {
        PlayerController player = new GameObject("Player" + i).AddComponent<PlayerController>();
        player.isMainPlayer = i == 0;
        player.mineCountText = Text("Mines" + i);
        player.mineCountText.text = "0";
        player.mineCountText.transform.position = new Vector3(9, -7 * i);
        if (i == 0)
        {
            player.hint = Text("Hint");
        }
        GameObject go = new GameObject(i == 0 ? "MyProfile" : "OppProfile");
        PlayerProfile profile = player.profile = go.AddComponent<PlayerProfile>();
        go.AddComponent<Button>().onClick.AddListener(profile.OnProfilePressed);
        profile.name = Text("Name" + i);
        profile.level = Text("Level" + i);
        profile.image = new GameObject("Picture" + i).AddComponent<Image>();
        profile.defaultImage = new GameObject("DefaultPicture" + i).AddComponent<Image>();
        profile.timer = new GameObject("Timer" + i).AddComponent<Image>();
        profile.timer.transform.SetParent(go.transform);
        return player;
    }

    static Text Text(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    /// <summary>Runs 3 s of game time, then on until the main player can tap, a popup or the result shows, or 10 s more pass.</summary>
    public static void Settle()
    {
        Engine.Run(3);
        for (int n = 0; n < 200 && !Engine.quit && ResultUI.instance == null && PopupUI.instance == null
            && !BoardController.instance.allTiles.Values.Any(t => t.GetComponent<Button>().interactable); n++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Presses the active, interactable Button of that name; false when there is none.</summary>
    public static bool Press(string name)
    {
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
        if (button != null)
        {
            button.onClick.Invoke();
        }
        return button != null;
    }

    /// <summary>What the screen shows: every active Text outside the board, then the board with closed tiles as #.</summary>
    public static string Screen()
    {
        List<string> lines = Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "" && t.GetComponent<Tile>() == null)
            .Select(t => t.name + ": " + t.text.Replace("\n", " | ")).ToList();
        BoardController board = BoardController.instance;
        for (int i = 0; board != null && i < board.size && board.allTiles.Count > 0; i++)
        {
            lines.Add(i + "  " + string.Join(" ", Enumerable.Range(0, board.size).Select(j => board.allTiles[i + "_" + j])
                .Select(t => !t.IsOpened ? "#" : t.Value == "" ? "." : t.Value)));
        }
        return string.Join("\n", lines);
    }
}
