// The start: plays the Unity player's part for the game's scripts. It builds the scenes, runs the engine
// stand-in's frames and feeds it the player's input, one line at a time (see README).
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        // --facebook takes an id and a name, plus an email when the next argument is not another
        // option: "--facebook 42 Name --online" signs in with no email.
        int fb = Array.IndexOf(args, "--facebook");
        if (fb >= 0)
        {
            FB.SignIn(args[fb + 1], args[fb + 2], args.Length > fb + 3 && !args[fb + 3].StartsWith("--") ? args[fb + 3] : null);
        }
        // The rival is player 1; the "remote" input lines are delivered as its RPCs, so its ID
        // must match the PunPlayer made for it.
        PhotonPlayer other = new PhotonPlayer(1, "Rival");
        if (args.Contains("--online"))
        {
            // Joining before the scenes are built lets code that checks PhotonNetwork.inRoom, as
            // WaitingForPlayersUI does, take the online path.
            PhotonNetwork.JoinRoom(new PhotonPlayer(2, "Me"), other);
        }
        Scenes.Persistent("file://" + Path.Combine(AppContext.BaseDirectory, "AdSettings.txt"));
        Scenes.SignIn();
        Scenes.Game();
        Engine.Frame();
        Show("start");
        Scenes.Settle();
        Show("");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "esc")
            {
                Input.Press(KeyCode.Escape);
            }
            else if (line.StartsWith("remote "))
            {
                // "remote 3_4" delivers the rival's TilePressed with "3_4", as if its client had
                // pressed that tile; 7 is the length of "remote ".
                PhotonNetwork.Deliver(other, "OnAction", "TilePressed", line.Substring(7).Trim());
            }
            else if (line != "" && !Scenes.Press(line))
            {
                Console.WriteLine("Nothing to press: " + line);
            }
            Scenes.Settle();
            Show(line);
        }
        // When input ends without the game quitting, a quit is requested and one more frame runs
        // so the engine acts on it.
        if (!Engine.quit)
        {
            Application.Quit();
            Engine.Frame();
        }
    }

    static void Show(string line)
    {
        // Prints a header with the input line and the game time, then the screen text.
        Console.WriteLine("=== " + line + " (" + Time.time.ToString("0.0") + " s)\n" + Scenes.Screen());
    }
}
