/*
 * Plays whole matches against the AI from a fresh start, stepping the stub frame loop by hand and
 * checking the board, turns, timer, scores, result screen, saved stats, profiles, the quit popup
 * and the coin animation. Each test starts with Play.Fresh or Play.Match, and Match calls Fresh,
 * which resets the engine and game state; Play.cs also turns off parallel test runs. Game time
 * moves only with frames: Engine.Run(s) runs s / 0.05 frames, rounded, so Run(1) is 20 frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    [Fact]
    public void AMatchBeginsAgainstAGuestAfterTheWaitWithTheFirstTurnGiven()
    {
        Play.Fresh();
        Scenes.SignIn();
        GameController game = Scenes.Game();
        Engine.Frame();
        Assert.Contains("Waiting for players", Scenes.Screen());
        Scenes.Settle();
        Assert.True(WaitingForPlayersUI.instance == null);
        Assert.StartsWith("Guest", Global.oppData.name);
        Assert.Equal(PlayerMode.AI, game.players[1].mode);
        Assert.Equal(20, BoardController.instance.MineLeft);
        Assert.Same(game.players[0], game.GetCurrentPlayer());
        Assert.Contains("Name1: " + Global.oppData.name, Scenes.Screen());
    }

    [Fact]
    public void AGoldMineScoresAndKeepsTheTurnAnotherTilePassesItAndTheAIMoves()
    {
        GameController game = Play.Match();
        Assert.True(Scenes.Press(Play.Closed(true).name));
        Assert.Equal(1, game.players[0].MinesFound);
        Assert.Same(game.players[0], game.GetCurrentPlayer());
        Assert.Equal("You got gold mine. Tap again for more.", game.players[0].hint.text);
        // A mine keeps the turn with player 0 and a plain tile hands it to the AI, after which a
        // further press is refused (Press returns false); Run(5) then gives the AI 100 frames to
        // open at least one more tile.
        Assert.True(Scenes.Press(Play.Closed(false).name));
        Assert.Same(game.players[1], game.GetCurrentPlayer());
        Assert.False(Scenes.Press(Play.Closed(false).name));
        int opened = BoardController.instance.allTiles.Values.Count(t => t.IsOpened);
        Engine.Run(5);
        Assert.True(BoardController.instance.allTiles.Values.Count(t => t.IsOpened) > opened);
    }

    [Fact]
    public void TheTimerPassesTheTurnAfterTwentySeconds()
    {
        GameController game = Play.Match();
        Scenes.Press(Play.Closed(true).name);
        // Run(19.9f) is 398 frames, so 19.9 s after the press the turn is still player 0's;
        // Run(0.2f) adds 4 frames, passing 20 s, and the turn has moved.
        Engine.Run(19.9f);
        Assert.Same(game.players[0], game.GetCurrentPlayer());
        Engine.Run(0.2f);
        Assert.Same(game.players[1], game.GetCurrentPlayer());
    }

    [Fact]
    public void TheAITakesTheGoldMinesItsDeductionProves()
    {
        GameController game = Play.Match();
        Global.matchType = 4;
        // Leaving only empty[0] and empty[1] closed among the plain tiles means that once player 0
        // opens empty[0], a single plain tile remains among the closed mines, and the AI is
        // expected to take at least five mines in that turn.
        Tile[] empty = BoardController.instance.allTiles.Values.Where(t => t.Value != "X").ToArray();
        foreach (Tile t in empty.Skip(2))
        {
            t.SetTilePressed();
        }
        Play.AITurnAfter(game, empty[0]);
        Assert.True(game.players[1].MinesFound >= 5);
    }

    [Fact]
    public void TheAIsRandomMovePicksAClosedTile()
    {
        GameController game = Play.Match();
        Tile[] tiles = BoardController.instance.allTiles.Values.ToArray();
        // All plain tiles but one and all mines but three are opened directly, so after player 0
        // opens that last plain tile only three mines are closed and every random pick of the AI
        // lands on one of them.
        foreach (Tile t in tiles.Where(t => t.Value != "X").Skip(1).Concat(tiles.Where(t => t.Value == "X").Skip(3)))
        {
            t.SetTilePressed();
        }
        Play.AITurnAfter(game, Play.Closed(false));
        Assert.Equal(0, BoardController.instance.MineLeft);
        Assert.Equal(3, game.players[1].MinesFound);
    }

    [Fact]
    public void TheBoardLaysDistinctMinesAndCountsThemAroundEachTile()
    {
        Play.Match();
        BoardController board = BoardController.instance;
        Assert.Equal(64, board.tiles.Select(t => t.name).Distinct().Count());
        foreach (Tile t in board.allTiles.Values.Where(t => t.Value != "X"))
        {
            // Names are "x_y": each plain tile's Value must equal the number of mines in the 3x3
            // box around it, which cannot count the tile itself as it is not a mine, and is ""
            // when that number is zero.
            int[] p = t.name.Split('_').Select(int.Parse).ToArray();
            int around = board.allTiles.Values.Count(n => n.Value == "X" && System.Math.Abs(int.Parse(n.name.Split('_')[0]) - p[0]) <= 1 && System.Math.Abs(int.Parse(n.name.Split('_')[1]) - p[1]) <= 1);
            Assert.Equal(around == 0 ? "" : around.ToString(), t.Value);
        }
    }

    [Theory]
    [InlineData(20, "You Won", 1, 2)]
    [InlineData(0, "You Lose", 0, 1)]
    [InlineData(10, "Draw", 0, 2)]
    public void TheLastGoldMineShowsTheResultASecondLaterAndRecordsIt(int mine, string shown, int won, int level)
    {
        GameController game = Play.Match();
        Tile[] mines = BoardController.instance.allTiles.Values.Where(t => t.Value == "X").ToArray();
        // The first mine entries go to player 0 and the rest to player 1; with 20 mines, 20 is a
        // win, 0 a loss and 10 a draw, and Exp is 5 per mine, so 100 and 50 reach level 2 while 0
        // stays at level 1.
        for (int i = 0; i < mines.Length; i++)
        {
            game.players[i < mine ? 0 : 1].TilePressed(mines[i]);
        }
        // Run(0.9f) is 18 frames, short of the one-second delay; 4 more frames pass it.
        Engine.Run(0.9f);
        Assert.True(ResultUI.instance == null);
        Engine.Run(0.2f);
        Assert.Contains("ResultUI: " + shown + " | Gold mines opened: " + mine, Scenes.Screen());
        Assert.Equal(1, AppPrefs.GetInt("Stat_GamesPlayed"));
        Assert.Equal(won, AppPrefs.GetInt("Stat_GamesWon"));
        Assert.Equal(mine, AppPrefs.GetInt("Stat_MinesOpened"));
        Assert.Equal(mine * 5, AppPrefs.GetInt("Exp"));
        Assert.Equal(level, AppPrefs.GetInt("Level"));
    }

    [Fact]
    public void APlayerProfileOpensWithALevelAndShowsTheLevelOnceFetched()
    {
        Play.Fresh();
        Scenes.SignIn();
        GameController game = Scenes.Game();
        Engine.Frame();
        game.players[0].profile.SetProfileData(Global.myData);
        Assert.True(Scenes.Press("MyProfile"));
        Assert.Contains("ProfileUI: " + Global.myData.name + " | Level 1 | Exp 0/50 | Games Played: 0 | Games Won: 0 | Mines Opened: 0", Scenes.Screen());
        Assert.True(Scenes.Press("Close"));
        PlayerData opp = new PlayerData { name = "Zed", level = 0 };
        game.players[1].profile.SetProfileData(opp);
        Engine.Frame();
        // While the opponent's level is 0 the profile press opens nothing and no level shows; once
        // it is 3, six frames (Run(0.3f)) are enough for it to appear.
        Assert.True(Scenes.Press("OppProfile"));
        Engine.Frame();
        Assert.True(ProfileUI.instance == null);
        Assert.DoesNotContain("Level1:", Scenes.Screen());
        opp.level = 3;
        Engine.Run(0.3f);
        Assert.Contains("Level1: 3", Scenes.Screen());
    }

    [Fact]
    public void EscapeShowsOneQuitPopupNoClosesItYesQuits()
    {
        Play.Fresh();
        Input.Press(KeyCode.Escape);
        // A pressed key reads as GetKeyUp during the next frame only, so two Escapes in two frames
        // still leave a single popup.
        Engine.Frame();
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.Single(Object.FindObjectsOfType<PopupUI>());
        Assert.True(Scenes.Press("No"));
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType<PopupUI>());
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Scenes.Press("Yes"));
        Engine.Frame();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ACoinStaysHiddenForItsDelayLandsOnItsTargetAndIsDestroyed()
    {
        Play.Fresh();
        CoinAnimation coin = new GameObject("Manager").AddComponent<GamePlayManager>().ShowCoinAnimation();
        coin.delay = 0.5f;
        coin.SetPos(new Vector3(0, 0), new Vector3(4, 2)).DestroyOnFinish();
        // Run(0.4f) is 8 frames, inside the 0.5 s delay, so the Image is still off; 4 more frames
        // pass the delay.
        Engine.Run(0.4f);
        Assert.False(coin.GetComponent<UnityEngine.UI.Image>().enabled);
        Engine.Run(0.2f);
        Assert.True(coin.GetComponent<UnityEngine.UI.Image>().enabled);
        Engine.Run(1);
        // The destroyed flag makes coin compare equal to null, while the C# object and its
        // transform can still be read for where it landed.
        Assert.True(coin == null);
        Assert.Equal(4, coin.transform.position.x, 3);
        Assert.Equal(2, coin.transform.position.y, 3);
    }
}
