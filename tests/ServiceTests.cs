/*
 * Checks the game's services against their stubs: the saved-data file, coin purchases, rewarded
 * videos and ad settings, Facebook sign-in with the back-end account it makes or reuses,
 * opponents' data, and online play through PhotonNetwork. Each test starts from Play.Fresh, which
 * gives the game a new temporary data folder, signs Facebook out, forgets back-end credentials,
 * leaves any room and sets the store to unpaid; a fresh save starts at 1000 coins.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using MineTo;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void CoinsLevelExpStatsAndTheGuestNameComeBackFromTheStoresFile()
    {
        Play.Fresh();
        string saved = Application.persistentDataPath;
        Global.instance.SetMeAsGuest();
        string guest = Global.myData.name;
        Global.Coins = 1234;
        Global.myData.level = 3;
        Global.myData.exp = 140;
        Global.myData.stats["Games Won"] = 2;
        Global.SaveMyData();
        // The second Play.Fresh points the game at a new empty folder, so coins fall back to 1000;
        // restoring the saved folder path and rerunning the start code then reads the earlier file
        // back.
        Play.Fresh();
        Assert.Equal(1000, Global.Coins);
        Engine.Reset();
        Application.persistentDataPath = saved;
        Scenes.Persistent("");
        Global.instance.SetMeAsGuest();
        Assert.Equal(guest, Global.myData.name);
        Assert.Equal(1234, Global.Coins);
        Assert.Equal(3, Global.myData.level);
        Assert.Equal(140, Global.myData.exp);
        Assert.Equal(2, Global.myData.stats["Games Won"]);
    }

    [Fact]
    public void ACoinPackAddsCoinsOnlyOnceTheStoreAnswersPaid()
    {
        Play.Fresh();
        // Unpaid, the pack adds nothing; paid, pack 1 adds 60000, taking 1000 to 61000.
        Purchaser.instance.BuyCoins(1);
        Assert.Equal(1000, Global.Coins);
        Store.Paid = true;
        Purchaser.instance.BuyCoins(1);
        Assert.Equal(61000, Global.Coins);
    }

    [Fact]
    public void ARewardedVideoGivesFiftyCoinsOnCollectOrAtOnceOnTheResultScreen()
    {
        Play.Fresh();
        Global.instance.SetMeAsGuest();
        // Away from the result screen the 50 coins wait for Collect; once the result screen is up,
        // a second video adds them at once, 1050 to 1100.
        Assert.True(DAdController.ShowRewardVideo());
        Assert.Contains("You have received 50 Coins.", Scenes.Screen());
        Assert.Equal(1000, Global.Coins);
        Assert.True(Scenes.Press("Collect"));
        Assert.Equal(1050, Global.Coins);
        ResultUI.ShowUI(0, 0);
        DAdController.ShowRewardVideo();
        Assert.Equal(1100, Global.Coins);
    }

    [Fact]
    public void AdSettingsFromAFileSetTheInterstitialFrequencyAndTheVideoPriority()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.txt");
        // With frequency 2, two of the four interstitial calls are shown, and priority sends the
        // rewarded video through Unity Ads; Play.Log catches these lines because the stub's
        // Debug.Log writes to the console.
        File.WriteAllText(file, "settings: {\"firstVideo\":0,\"frequency\":2,\"priority\":\"UnityAds\"}");
        string log = Play.Log(() =>
        {
            Play.Fresh("file://" + file);
            Engine.Frame();
            for (int i = 0; i < 4; i++)
            {
                DAdController.ShowInterstitial();
            }
        });
        Assert.Equal(2, log.Split('\n').Count(l => l.Contains("interstitial shown")));
        log = Play.Log(() => DAdController.ShowRewardVideo());
        Assert.Contains("Unity Ads: rewardedVideo shown", log);
        Assert.DoesNotContain("Vungle", log);
    }

    [Fact]
    public void FacebookSignInMakesANewBackEndAccountWithThePlayersDataAndNoneCallsOnlyTheError()
    {
        Play.Fresh();
        FB.SignIn("1002003004", "Ann Lee", "ann@example.com");
        int finished = 0, failed = 0;
        // This FetchMe finishes and makes a new account with default data: 1000 coins, level 1,
        // exp 0, no games played.
        Global.instance.FetchMe(() => finished++, () => failed++);
        Engine.Frame();
        Assert.Equal("Ann Lee", Global.myData.name);
        Assert.Equal("1002003004", Global.myData.fbid);
        Assert.Equal("ann@example.com", ServerManager.EmailID);
        Assert.NotNull(Global.myData.image);
        Dictionary<string, string> data = null;
        Dictionary<string, int> stats = null;
        ServerManager.Instance.GetPlayerDataFromUserId(Global.myData.userId, (d, s) => { data = d; stats = s; });
        Assert.Equal("1000", data["Coins"]);
        Assert.Equal("1", data["Level"]);
        Assert.Equal("0", data["Exp"]);
        Assert.Equal(0, stats["Games Played"]);
        FB.SignIn(null, null);
        // With Facebook signed out, FetchMe calls only its failure callback, so finished stays at
        // 1 from the first call.
        Global.instance.FetchMe(() => finished++, () => failed++);
        Assert.Equal(1, finished);
        Assert.Equal(1, failed);
    }

    /// <summary>A back-end account made as a player's earlier client would have left it.</summary>
    static string Account(string id, int gamesPlayed)
    {
        string playFabId = null;
        // The account is logged into, written to and then its credentials are forgotten, so the
        // game's own sign-in later starts with no one logged in.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = id, CreateAccount = true }, r => playFabId = r.PlayFabId, null);
        ServerManager.Instance.SetUserData(new Dictionary<string, string> { { "Coins", "5000" }, { "Level", "4" }, { "Exp", "300" } });
        ServerManager.Instance.SetStatData(new Dictionary<string, int> { { "Games Played", gamesPlayed }, { "Games Won", 1 }, { "Mines Opened", 40 } });
        PlayFabClientAPI.ForgetAllCredentials();
        return playFabId;
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(1, false)]
    public void AnExistingAccountWithMoreGamesPlayedReplacesTheLocalData(int gamesPlayed, bool taken)
    {
        Play.Fresh();
        // Local games played is 2: the account with 5 replaces every local value (5000 coins,
        // level 4, exp 300, and AppPrefs too), while the one with 1 leaves the fresh defaults in
        // place.
        AppPrefs.SetInt("Stat_GamesPlayed", 2);
        Account("existing" + gamesPlayed, gamesPlayed);
        FB.SignIn("existing" + gamesPlayed, "Ben");
        Global.instance.FetchMe();
        Assert.Equal(taken ? 5000 : 1000, Global.Coins);
        Assert.Equal(taken ? 4 : 1, Global.myData.level);
        Assert.Equal(taken ? 300 : 0, Global.myData.exp);
        Assert.Equal(taken ? 5 : 2, Global.myData.stats["Games Played"]);
        Assert.Equal(taken ? 5 : 2, AppPrefs.GetInt("Stat_GamesPlayed"));
    }

    [Fact]
    public void SetOppFillsTheOpponentsLevelAndStatsFromTheBackEndAndAnUnknownPlayerAnswersNull()
    {
        Play.Fresh();
        string opp = Account("opponent", 9);
        FB.SignIn("opponent-viewer", "Cy");
        Global.instance.FetchMe();
        // The opponent is looked up by the back-end id Account returned, giving the level 4 and 9
        // games written there.
        Global.instance.SetOpp("Dee", "", opp);
        Assert.Equal(4, Global.oppData.level);
        Assert.Equal(9, Global.oppData.stats["Games Played"]);
        bool answered = false;
        ServerManager.Instance.GetPlayerDataFromDeviceId("nobody", (data, stats) => answered = data == null && stats == null);
        Assert.True(answered);
    }

    [Fact]
    public void OnlineTheLocalPlayerIsPlayersZeroAndBothClientsAgreeOnTheBoardAndFirstTurn()
    {
        string[] boards = new string[2];
        // The same match is set up twice, as player 1 and as player 2, each from Play.Fresh, which
        // seeds Random with 7; both times the local player is players[0], player 2 moves first and
        // the tile values in board order must match.
        for (int local = 1; local <= 2; local++)
        {
            Play.Fresh();
            PhotonNetwork.JoinRoom(new PhotonPlayer(local, "Me"), new PhotonPlayer(3 - local, "Rival"));
            Scenes.SignIn();
            GameController game = Scenes.Game();
            Engine.Run(0.5f);
            Assert.Same(PhotonNetwork.player, game.players[0].punPlayer.GetPhotonPlayer());
            Assert.Equal("Rival", Global.oppData.name);
            Assert.Equal(2, game.GetCurrentPlayer().punPlayer.GetPhotonPlayer().ID);
            boards[local - 1] = string.Concat(BoardController.instance.tiles.Select(t => t.GetComponent<Tile>().Value + ","));
        }
        Assert.Equal(boards[0], boards[1]);
    }

    [Fact]
    public void OnlineALocalTapIsSentAndAReceivedTapOpensTheTileForTheOpponent()
    {
        Play.Fresh();
        // The local player has ID 2; its tap is sent as TilePressed with the tile's name, and a
        // TilePressed delivered from the rival opens a mine that counts for players[1] only.
        PhotonPlayer rival = new PhotonPlayer(1, "Rival");
        PhotonNetwork.JoinRoom(new PhotonPlayer(2, "Me"), rival);
        Scenes.SignIn();
        GameController game = Scenes.Game();
        Engine.Run(0.5f);
        Tile tile = Play.Closed(false);
        Assert.True(Scenes.Press(tile.name));
        Assert.Equal(new object[] { "TilePressed", tile.name }, PhotonNetwork.sent.Last().parameters);
        Tile mine = Play.Closed(true);
        PhotonNetwork.Deliver(rival, "OnAction", "TilePressed", mine.name);
        Assert.True(mine.IsOpened);
        Assert.Equal(1, game.players[1].MinesFound);
        Assert.Equal(0, game.players[0].MinesFound);
    }
}
