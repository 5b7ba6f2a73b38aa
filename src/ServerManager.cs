/*
 * Wraps PlayFab client calls behind one scene instance: device-ID login that creates an account on
 * first use, writing and reading a player's key/value data and integer statistics, and fetching
 * both for any player by PlayFab ID or username. Every request is asynchronous, and results reach
 * callers only through optional callbacks, where null or false stands for failure or an empty
 * result. The static Login and SetDataAndStats connect these calls to the game's Global save data,
 * deciding after login whether to push local values up or pull server values down. Awake must have
 * set Instance before any static method runs, and a login must have filled UserID before
 * GetUserData or the static sync paths use it.
 */
using UnityEngine;
using PlayFab.ClientModels;
using System.Collections.Generic;
using PlayFab;
using System;
using UnityEngine.UI;


public class ServerManager : MonoBehaviour
{
	/// <summary>
	/// Assigned to PlayFabSettings in Awake and also sent as the title in each login request.
	/// </summary>
	const string AppID = "YOUR_PLAYFAB_TITLE_ID";
    /// <summary>
    /// The first ServerManager to wake; later copies destroy their own GameObject, so the static
    /// helpers always go through this one.
    /// </summary>
    public static ServerManager Instance;
    /// <summary>
    /// PlayFab ID from the last successful login, read by GetUserData and by the static Login
    /// paths.
    /// </summary>
    public static string UserID;
    /// <summary>
    /// Overwritten at the start of every Login call; SetUserInfo uses it as the account username.
    /// </summary>
    public static string DeviceID;
    /// <summary>
    /// If empty when SetUserInfo runs, it is filled with an address derived from the device ID and
    /// kept for later calls.
    /// </summary>
    public static string EmailID;

    void Awake()
    {
        // A duplicate removes its GameObject at once; the title ID is assigned in either branch,
        // so it is set before any request is sent.
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
        }
        PlayFabSettings.TitleId = AppID;
    }

    // Use this for initialization
    void Start()
    {
    }

    bool isLoggedIn;

    /// <summary>
    /// The callback receives 1 for a newly created account, 0 for an existing one and -1 on error.
    /// CreateAccount makes an unknown custom ID register a new account instead of failing.
    /// </summary>
    public void Login(string deviceId, Action<int> callback = null)
    {
        DeviceID = deviceId;
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest
        {
            TitleId = AppID,
            CustomId = deviceId,
            CreateAccount = true
        },
        result =>
        {
            isLoggedIn = true;
            UserID = result.PlayFabId;
            // Only a fresh account gets a username and password attached, so later logins do not
            // register again.
            if (result.NewlyCreated)
            {
                SetUserInfo();
            }
            if (callback != null)
            {
                callback(result.NewlyCreated ? 1 : 0);
            }
        },
        error =>
        {
            Debug.Log("Error: " + error);
            if (callback != null)
            {
                callback(-1);
            }
        });

    }

    /// <summary>
    /// Attaches a username (the device ID), a random password and an email to the logged-in
    /// account. IDs shorter than 3 or longer than 20 characters send no request; a 32-character ID,
    /// for example, is skipped.
    /// </summary>
    void SetUserInfo()
    {
        if (DeviceID.Length > 20 || DeviceID.Length < 3)
        {
            return;
        }
        string un = DeviceID;
        if (string.IsNullOrEmpty(EmailID))
        {
            EmailID = un + "@gm.com";
        }
        AddUsernamePasswordRequest request = new AddUsernamePasswordRequest();
        request.Username = un;
        // The "N" format gives 32 hex digits without hyphens; the password is not kept anywhere in
        // this class.
        request.Password = Guid.NewGuid().ToString("N");
        request.Email = EmailID;
        PlayFabClientAPI.AddUsernamePassword(request, result =>
        {
            Debug.Log("Result: " + result.ToString());
        },
         error =>
         {
             Debug.Log("Error: " + error);
         });
    }

    /// <summary>
    /// Writes only the given keys, marked Public so the combined-info read in
    /// GetPlayerDataFromUserId can return them for other players. The callback gets true on success
    /// and false on error.
    /// </summary>
    public void SetUserData(Dictionary<string, string> data, System.Action<bool> callback = null)
    {
        var request = new UpdateUserDataRequest
        {
            Data = data,
            Permission = UserDataPermission.Public
        };

        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            Debug.Log("Successfully updated user data");
            if (callback != null)
            {
                callback(true);
            }
        }, error =>
        {
            Debug.Log("Got error setting user data");
            Debug.Log(error.ErrorDetails);
            if (callback != null)
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Builds one StatisticUpdate per pair, so {"Games Played": 5} becomes a single update named
    /// Games Played with value 5; an empty dictionary sends an empty list.
    /// </summary>
    public void SetStatData(Dictionary<string, int> stats, System.Action<bool> callback = null)
    {
        var request = new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate>()
        };
        foreach (KeyValuePair<string, int> pair in stats)
        {
            request.Statistics.Add(new StatisticUpdate()
                {
                    StatisticName = pair.Key,
                    Value = pair.Value
                });
        }
        PlayFabClientAPI.UpdatePlayerStatistics(request, result =>
        {
            Debug.Log("Successfully updated stats");
            if (callback != null)
            {
                callback(true);
            }
        }, error =>
            {
                Debug.Log("Got error updating stats");
                Debug.Log(error.ErrorDetails);
                if (callback != null)
                {
                    callback(false);
                }
            });
    }

    /// <summary>
    /// Keys is null so every key stored for UserID is returned. The callback gets null both on
    /// error and when no data exists, so callers cannot tell the two apart.
    /// </summary>
    public void GetUserData(System.Action<Dictionary<string, string>> callback)
    {
        var request = new GetUserDataRequest();
        request.PlayFabId = UserID;
        request.Keys = null;
        PlayFabClientAPI.GetUserData(request, result =>
        {
            if (result.Data == null || result.Data.Count == 0)
            {
                Debug.Log("No user data available");
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
                Dictionary<string, string> returnData = new Dictionary<string, string>();
                foreach (var item in result.Data)
                {
                    Debug.Log("    " + item.Key + " == " + item.Value.Value);
                    // Each UserDataRecord is unpacked to its string value.
                    returnData.Add(item.Key, item.Value.Value);
                }
                if (callback != null)
                {
                    callback(returnData);
                }
            }
        },
            error =>
            {
                Debug.Log("Got error retrieving user data:");
                Debug.Log(error.ErrorMessage);
                if (callback != null)
                {
                    callback(null);
                }
            });
    }

    /// <summary>
    /// The request names no player, so it reads the logged-in player's statistics. The same
    /// null-on-empty-or-error rule as GetUserData applies.
    /// </summary>
    public void GetUserStats(System.Action<Dictionary<string, int>> callback)
    {
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), result =>
        {
            Debug.Log("Got user stats:");
            if (result.Statistics == null || result.Statistics.Count == 0)
            {
                Debug.Log("No user stats available");
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
                Dictionary<string, int> returnData = new Dictionary<string, int>();
                foreach (var eachStat in result.Statistics)
                {
                    Debug.Log("    " + eachStat.StatisticName + " == " + eachStat.Value);
                    returnData.Add(eachStat.StatisticName, eachStat.Value);
                }
                if (callback != null)
                {
                    callback(returnData);
                }
            }
        }, error =>
            {
                Debug.Log("Got error retrieving user stats:");
                Debug.Log(error.ErrorMessage);
                if (callback != null)
                {
                    callback(null);
                }
            });
    }

    /// <summary>
    /// Looks the account up by username, which SetUserInfo set to the device ID, then chains into
    /// GetPlayerDataFromUserId with the resolved PlayFab ID. A failed lookup gives (null, null).
    /// </summary>
    public void GetPlayerDataFromDeviceId(string deviceId, System.Action<Dictionary<string, string>, Dictionary<string, int>> callback)
    {
        GetAccountInfoRequest request = new GetAccountInfoRequest();
        request.Username = deviceId;
        PlayFabClientAPI.GetAccountInfo(request, result =>
        {
            Debug.Log("FriendData: " + result.AccountInfo);
            GetPlayerDataFromUserId(result.AccountInfo.PlayFabId, callback);
        },
            error =>
            {
                Debug.Log("Error: " + error);
                if (callback != null)
                {
                    callback(null, null);
                }
            });
    }

    /// <summary>
    /// Fetches user data and statistics in one request. Unlike the single reads, success always
    /// passes non-null dictionaries, possibly empty; only an error passes (null, null).
    /// </summary>
    public void GetPlayerDataFromUserId(string userId, System.Action<Dictionary<string, string>, Dictionary<string, int>> callback)
    {
        PlayFabClientAPI.GetPlayerCombinedInfo(new GetPlayerCombinedInfoRequest()
        {
            PlayFabId = userId,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetUserData = true,
                GetPlayerStatistics = true
            }
        }, result =>
            {
                Dictionary<string, string> userData = new Dictionary<string, string>();
                Dictionary<string, UserDataRecord> data = result.InfoResultPayload.UserData;
                if (data == null || data.Count == 0) {
                    Debug.Log("No user data available");
                }
                else {
                    foreach (var item in data)
                    {
                        Debug.Log("    " + item.Key + " = " + item.Value.Value);
                        userData.Add(item.Key, item.Value.Value);
                    }
                }
                Dictionary<string, int> userStats = new Dictionary<string, int>();
                List<StatisticValue> stats = result.InfoResultPayload.PlayerStatistics;
                if (stats == null || stats.Count == 0) {
                    Debug.Log("No user stats available");
                }
                else {
                    foreach (var item in stats)
                    {
                        Debug.Log("    " + item.StatisticName + " = " + item.Value);
                        userStats.Add(item.StatisticName, item.Value);
                    }
                }
                if (callback != null)
                {
                    callback(userData, userStats);
                }

            }, (error) =>
            {
                Debug.Log("Error: " + error);
                if (callback != null)
                {
                    callback(null, null);
                }
            });
    }

    /// <summary>
    /// A new account (1) pushes the local data up, an existing account (0) pulls the server copy
    /// and compares, and an error (-1) just calls back.
    /// </summary>
    public static void Login(string deviceId, Action callback)
    {
        Instance.Login(deviceId, (status) =>
       {
           // Runs before the status check, so on an error UserID still holds the value from any
           // earlier login, or null if there was none.
           Global.myData.userId = UserID;
            if (status == 1)
           {
               SetDataAndStats();
               if (callback != null)
               {
                   callback();
               }
           }
            else if (status == 0)
           {
               Instance.GetPlayerDataFromUserId(UserID, (data, stats) =>
               {
                   bool needSave = false;
                   if (stats != null && stats.Count > 0)
                   {
                       // The server copy wins only when its Games Played is higher. For example,
                       // server 12 against local 9 replaces the local stats; server 9 against
                       // local 12 keeps the local values.
                       if (stats.ContainsKey("Games Played") && stats["Games Played"] > Global.myData.stats["Games Played"])
                       {
                           needSave = true;
                           Global.myData.stats = stats;
                       }
                   }
                   // Coins, Level and Exp are copied only when the stats were taken, so data and
                   // stats always come from the same side.
                   if (data != null && data.Count > 0 && needSave)
                   {
                       if (data.ContainsKey("Coins") && !string.IsNullOrEmpty(data["Coins"]))
                       {
                           Global.Coins = int.Parse(data["Coins"]);
                       }
                       if (data.ContainsKey("Level") && !string.IsNullOrEmpty(data["Level"]))
                       {
                           Global.myData.level = int.Parse(data["Level"]);
                       }
                       if (data.ContainsKey("Exp") && !string.IsNullOrEmpty(data["Exp"]))
                       {
                           Global.myData.exp = int.Parse(data["Exp"]);
                       }
                   }
                   // Saves on every existing-account login, even when nothing was copied.
                   Global.SaveMyData();
                   if (callback != null)
                   {
                       callback();
                   }
               });
           }
           else
           {
               if (callback != null)
               {
                   callback();
               }
           }
       });
    }

    /// <summary>
    /// Concatenating with an empty string turns the numbers into strings, so Coins 250 is stored as
    /// "250". The two requests are independent and pass no callbacks.
    /// </summary>
    public static void SetDataAndStats()
    {
        Instance.SetUserData(new Dictionary<string, string>() {
            { "Coins", string.Empty + Global.Coins },
            { "Level", string.Empty + Global.myData.level },
            { "Exp", string.Empty + Global.myData.exp }
        });
        Instance.SetStatData(Global.myData.stats);
    }

    /// <summary>
    /// Fills the given PlayerData in place. The method returns at once, and the fields change only
    /// later, when the response arrives. Only Level, Exp and the stats are read; Coins is not.
    /// </summary>
    public static void SetOppData(PlayerData opp)
    {
        // A player with no ID sends no request and is left unchanged.
        if (string.IsNullOrEmpty(opp.userId)) {
            return;
        }
        Instance.GetPlayerDataFromUserId(opp.userId, (data, stats) =>
       {
           if (stats != null && stats.Count > 0)
           {
               opp.stats = stats;
           }
           if (data != null && data.Count > 0)
           {
               if (data.ContainsKey("Level") && !string.IsNullOrEmpty(data["Level"]))
               {
                   opp.level = int.Parse(data["Level"]);
               }
               if (data.ContainsKey("Exp") && !string.IsNullOrEmpty(data["Exp"]))
               {
                   opp.exp = int.Parse(data["Exp"]);
               }
           }
       });
    }
}
