/*
 * Shows the result and records the game. The headline is chosen by the result, the stats are
 * updated, and each gold mine opened adds 5 experience. Levels then rise while the experience
 * reaches the target, and the data is saved locally and sent to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
    public static ResultUI instance;
    static string[] results = new string[] { "You Lose", "Draw", "You Won" };

    void Awake()
    {
        instance = this;
    }

    // result is 1 for a win, -1 for a loss and 0 for a draw; the game is recorded in Global.myData.
    public static ResultUI ShowUI(int result, int mines)
    {
        ResultUI ui = new GameObject("ResultUI").AddComponent<ResultUI>();
        // result + 1 maps -1, 0 and 1 to the indices 0, 1 and 2.
        ui.gameObject.AddComponent<Text>().text = results[result + 1] + "\nGold mines opened: " + mines;
        PlayerData me = Global.myData;
        me.stats["Games Played"] += 1;
        if (result == 1)
        {
            me.stats["Games Won"] += 1;
        }
        me.stats["Mines Opened"] += mines;
        me.exp += mines * 5;
        // Experience is not reduced on a level-up, so one game can raise several levels; for
        // example, 95 exp plus 3 mines × 5 gives 110.
        while (me.exp >= Global.GetTargetExp(me.level))
        {
            me.level++;
        }
        Global.SaveMyData();
        ServerManager.SetDataAndStats();
        return ui;
    }
}
