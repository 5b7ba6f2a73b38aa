// Stand-in for the PlayFab SDK (the game's back end, not rebuilt): a plain back end in memory that
// answers each call at once through its callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;
        public string ErrorDetails;
        public override string ToString() => "PlayFabError: " + ErrorMessage + (ErrorDetails == null ? "" : " (" + ErrorDetails + ")");
    }

    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId, CustomId, Username, Password, Email;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Stats = new Dictionary<string, int>();
        }

        static readonly List<Account> accounts = new List<Account>();
        static Account player;

        public static void ForgetAllCredentials() => player = null;

        /// <summary>
        /// The TitleId of the request and of PlayFabSettings is never checked here, while the SDK
        /// refuses calls when no title ID is set.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account a = accounts.FirstOrDefault(x => x.CustomId == request.CustomId);
            bool created = a == null && request.CreateAccount;
            if (created)
            {
                // Here a new PlayFabId is the account count in 16 hex digits, so the first is
                // 0000000000000001; the service assigns its own IDs.
                a = new Account { CustomId = request.CustomId, PlayFabId = (accounts.Count + 1).ToString("X16") };
                accounts.Add(a);
                Debug.Log("PlayFab: new account " + a.PlayFabId + " for " + a.CustomId);
            }
            if (a == null)
            {
                errorCallback?.Invoke(new PlayFabError { ErrorMessage = "User not found" });
                return;
            }
            player = a;
            resultCallback?.Invoke(new LoginResult { PlayFabId = a.PlayFabId, NewlyCreated = created });
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() =>
            {
                if (accounts.Any(a => a.Username == request.Username)) throw new InvalidOperationException("Username not available");
                player.Username = request.Username;
                player.Password = request.Password;
                player.Email = request.Email;
                return new AddUsernamePasswordResult { Username = request.Username };
            }, resultCallback, errorCallback);

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() =>
            {
                foreach (var pair in request.Data) player.Data[pair.Key] = pair.Value;
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() =>
            {
                foreach (StatisticUpdate s in request.Statistics) player.Stats[s.StatisticName] = s.Value;
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);

        /// <summary>
        /// request.Keys is ignored here, so every key comes back; the service returns only the
        /// listed keys when Keys is set.
        /// </summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() => new GetUserDataResult { Data = Records(Find(a => a.PlayFabId == (request.PlayFabId ?? player.PlayFabId))) }, resultCallback, errorCallback);

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() => new GetPlayerStatisticsResult { Statistics = Values(player) }, resultCallback, errorCallback);

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() =>
            {
                Account a = Find(x => x.Username == request.Username);
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = a.PlayFabId, Username = a.Username } };
            }, resultCallback, errorCallback);

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(() =>
            {
                Account a = Find(x => x.PlayFabId == request.PlayFabId);
                GetPlayerCombinedInfoRequestParams ask = request.InfoRequestParameters;
                return new GetPlayerCombinedInfoResult
                {
                    InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                    {
                        UserData = ask.GetUserData ? Records(a) : null,
                        PlayerStatistics = ask.GetPlayerStatistics ? Values(a) : null
                    }
                };
            }, resultCallback, errorCallback);

        /// <summary>Runs a call for the logged-in player: its result, or an error when no one is logged in or it fails.</summary>
        static void Answer<T>(Func<T> call, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            T result;
            try
            {
                // A call made while logged out reaches errorCallback here, whereas the SDK throws
                // a PlayFabException instead.
                if (player == null) throw new InvalidOperationException("Must be logged in to call this method");
                result = call();
            }
            catch (InvalidOperationException e)
            {
                errorCallback?.Invoke(new PlayFabError { ErrorMessage = e.Message });
                return;
            }
            resultCallback?.Invoke(result);
        }

        static Account Find(Func<Account, bool> match) => accounts.FirstOrDefault(match) ?? throw new InvalidOperationException("Account not found");
        static Dictionary<string, UserDataRecord> Records(Account a) => a.Data.ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });
        static List<StatisticValue> Values(Account a) => a.Stats.Select(p => new StatisticValue { StatisticName = p.Key, Value = p.Value }).ToList();
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string TitleId, CustomId; public bool CreateAccount; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }
    public class AddUsernamePasswordRequest { public string Username, Password, Email; }
    public class AddUsernamePasswordResult { public string Username; public override string ToString() => "username " + Username + " added"; }
    public enum UserDataPermission { Private, Public }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission Permission; }
    public class UpdateUserDataResult { }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class UserDataRecord { public string Value; }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class GetPlayerStatisticsRequest { }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class GetAccountInfoRequest { public string Username; }
    public class UserAccountInfo { public string PlayFabId, Username; public override string ToString() => PlayFabId + " " + Username; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserData, GetPlayerStatistics; }
    public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResultPayload { public Dictionary<string, UserDataRecord> UserData; public List<StatisticValue> PlayerStatistics; }
    public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
}
