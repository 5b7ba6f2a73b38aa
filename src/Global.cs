/*
 * Keeps cross-scene state in static fields and survives scene loads: the coin balance, the local
 * and opponent PlayerData, and match settings. Init loads saved coins and wires purchase and
 * rewarded-video callbacks that add coins through the persisting Coins setter. FetchMe fills
 * myData from a Facebook profile, while SetMeAsGuest and SetOppAsGuest build local or generated
 * profiles. SaveMyData writes level, experience and stats back to AppPrefs.
 */
using UnityEngine;
using System.Collections;

using Facebook.MiniJSON;
using Facebook.Unity;
using System.Collections.Generic;
using System;

public class Global : MonoBehaviour {

	public static int matchType;
	public static int matchReward;
	public static PlayerData myData;
	public static PlayerData oppData;
	public static Global instance;
	public static int maxPlayers = 2;
	private static int coins = 1000;
	/// <summary>
	/// Setting the balance writes it to AppPrefs and flushes at once, so each += on Coins is saved
	/// immediately.
	/// </summary>
	public static int Coins
	{
		get 
		{
			return coins;
		}
		set 
		{
			coins = value;
			AppPrefs.SetInt("DS_Coins", coins);
			AppPrefs.Flush();
		}
	}
	public static int turnMaxTime = 20;
	/// <summary>
	/// Coins granted per purchase index; onPurchaseComplete indexes this array, so valid indexes
	/// are 0 to 2.
	/// </summary>
	int[] iapcoins = new int[]{10000,60000,150000};
	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	void Start () 
	{
		Init();	
	}
	private void Init()
	{
		// Assigns the backing field directly, so loading the balance does not trigger a save.
		coins = AppPrefs.GetInt("DS_Coins", 1000);
		MineTo.Purchaser.instance.onPurchaseComplete = delegate(int index) {
			Coins+=iapcoins[index];
		};
		MineTo.DAdController.onVideoFinish = delegate(int amount) {
			// With no result screen open, the reward waits behind a popup whose Collect button
			// adds it; otherwise it is added straight away.
			if(ResultUI.instance==null){
				PopupUI.ShowUI().SetData("You have received "+amount+" Coins.", new ButtonStats("Collect", delegate() {
					Coins+=amount;
				}));
			}else{
				Coins+=amount;
			}
		};
		FB.Init();
	}

	public void FetchMe(Action onFetchFinish=null, Action onFetchError=null)
	{
		FB.API("/me?fields=id,name,email", HttpMethod.GET, delegate(IGraphResult res)
		{
			// Any error, cancel or empty body counts as failure, and only onFetchError runs.
			if (res == null || !string.IsNullOrEmpty(res.Error) || res.Cancelled || string.IsNullOrEmpty(res.RawResult))
			{
				if(onFetchError!=null){
					onFetchError();
				}return;
			}
			else{
				Debug.Log("ResultFetch: " + res.RawResult);
				myData = new PlayerData();
				myData.name = res.ResultDictionary["name"].ToString();
				myData.fbid = res.ResultDictionary["id"].ToString();
				if(res.ResultDictionary.ContainsKey("email"))
					ServerManager.EmailID = res.ResultDictionary["email"].ToString();
				LoadDefault(myData);
				StartCoroutine(FetchPicture(myData));
				// onFetchFinish is handed to ServerManager.Login rather than called here.
				ServerManager.Login(myData.fbid, onFetchFinish);
			}
		});
	}
	/// <summary>
	/// Only issues the request and yields once. pData.image is set later, when the response
	/// arrives, so it can still be null after the coroutine ends.
	/// </summary>
	IEnumerator FetchPicture(PlayerData pData)
	{
		if(!string.IsNullOrEmpty(pData.fbid)){
			FB.API(pData.fbid+"/picture?width=256&height=256", HttpMethod.GET, delegate(IGraphResult res)
			{
				if (res != null && string.IsNullOrEmpty(res.Error) && !res.Cancelled && !string.IsNullOrEmpty(res.RawResult) && res.Texture != null)
				{
					pData.image = Sprite.Create(res.Texture, new Rect(0, 0, res.Texture.width, res.Texture.height), new Vector2(0.5f, 0.5f));
				}
			});
		}
		yield return 0;
	}
	private void LoadDefault(PlayerData myData)
	{
		myData.level = AppPrefs.GetInt("Level", 1);
		myData.exp = AppPrefs.GetInt("Exp", 0);
		// Dictionary.Add throws on a repeated key, so this is called only on a freshly created
		// PlayerData.
		myData.stats.Add("Games Played", AppPrefs.GetInt("Stat_GamesPlayed", 0));
		myData.stats.Add("Games Won", AppPrefs.GetInt("Stat_GamesWon", 0));
		myData.stats.Add("Mines Opened", AppPrefs.GetInt("Stat_MinesOpened", 0));
	}
	public void SetMeAsGuest()
	{
		myData = new PlayerData();
		LoadDefault(myData);
		// A guest name is generated once and then reused from AppPrefs on later runs.
		if(AppPrefs.GetString("GuestName", string.Empty)==string.Empty){
			myData.name = "Guest"+UnityEngine.Random.Range(111111,999999).ToString();	
		}else{
			myData.name = AppPrefs.GetString("GuestName");
		}
		AppPrefs.SetString("GuestName", myData.name);
		AppPrefs.Flush();
	}
	public void SetOppAsGuest()
	{
		oppData = new PlayerData();
		oppData.name = "Guest"+UnityEngine.Random.Range(111111,999999).ToString();
		int level = AppPrefs.GetInt("Level", 1);
		float minLevel = level*0.5f;
		float maxLevel = level*1.5f;
		// Draws the opponent level near the saved local level; the int overload of Range excludes
		// its max. For level 2, Range(1, 3) gives 1 or 2. For level 1, Range(0, 2) can give 0,
		// which is raised to 1 below.
		level = UnityEngine.Random.Range(Mathf.FloorToInt(minLevel), Mathf.CeilToInt(maxLevel));
		if(level<1)
			level = 1;
		oppData.level = level;
		int levelExp = 0;
		int exp = 0;
		int totalEarnedExp = 0;
		// levelExp accumulates each level's target and totalEarnedExp sums those targets. For
		// level 2 this gives levelExp 125 and a total of 175. Subtracting the last target leaves
		// 50 earned before the current level.
		for(int i=0; i<level; i++){
			exp = 50+i*25;
			levelExp+=exp;
			totalEarnedExp+=levelExp;
		}
		totalEarnedExp-=levelExp;
		// Progress within the current level is random and rounded down to a multiple of 5. For
		// example, 87 becomes 85, which makes the total 135.
		levelExp = UnityEngine.Random.Range(0, levelExp-1);
		levelExp = 5*(levelExp/5);
		totalEarnedExp+=levelExp;
		oppData.exp = levelExp;

		int scoreMultiplier = 5;
		// Continuing the example: 135/5 gives 27 mines, ceil(27/20) gives 2 games, and games won
		// is 1 + Range(0, 0), which is 1.
		int minesOpened = totalEarnedExp/scoreMultiplier;
		int gamesPlayed = Mathf.CeilToInt(minesOpened/20f);
		if(gamesPlayed<1 && minesOpened>0){
			gamesPlayed = 1;
		}
		int gamesWon = (gamesPlayed/2)+UnityEngine.Random.Range(0,(gamesPlayed/3));
		oppData.stats.Add("Games Played", gamesPlayed);
		oppData.stats.Add("Games Won", gamesWon);
		oppData.stats.Add("Mines Opened", minesOpened);
	}
	public void SetOpp(string name, string fbid, string userId)
	{
		oppData = new PlayerData();
		oppData.name = name;
		oppData.fbid = fbid;
		oppData.userId = userId;
		oppData.level = 0;
		StartCoroutine(FetchPicture(oppData));
		ServerManager.SetOppData(oppData);
	}
	/// <summary>
	/// Uses the same per-level sum as SetOppAsGuest: level 2 needs 50 + 75 = 125, and level 0 needs
	/// 0.
	/// </summary>
	public static int GetTargetExp(int level)
	{
		int levelExp = 0;
		int exp = 0;
		for(int i=0; i<level; i++){
			exp = 50+i*25;
			levelExp+=exp;
		}
		return levelExp;
	}
	/// <summary>
	/// Expects myData to hold all three stat keys that LoadDefault adds; indexing a missing key
	/// throws.
	/// </summary>
	public static void SaveMyData()
	{
		AppPrefs.SetInt("Level", myData.level);
		AppPrefs.SetInt("Exp", myData.exp);
		AppPrefs.SetInt("Stat_GamesPlayed", myData.stats["Games Played"]);
		AppPrefs.SetInt("Stat_GamesWon", myData.stats["Games Won"]);
		AppPrefs.SetInt("Stat_MinesOpened", myData.stats["Mines Opened"]);
		AppPrefs.Flush();
	}
	private void OnApplicationPause()
	{
		AppPrefs.Flush();
	}
	private void OnApplicationQuit()
	{
		AppPrefs.Flush();
	}
	// Update is called once per frame
	void Update () 
	{
		// Escape opens a quit confirmation only when no popup is already showing.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(PopupUI.instance==null)
				PopupUI.ShowUI().SetData("Are you sure, you want to quit the game?", new ButtonStats("Yes", delegate() {
					Application.Quit();
				}), new ButtonStats("No"));
		}
	}
}
