// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt): FB.API answers for the one
// account signed in on this machine (the start's --facebook option, or a test), with no server behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IGraphResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    class GraphResult : IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        static Dictionary<string, object> account;

        /// <summary>Signs an account in on this machine; a null id signs it out.</summary>
        public static void SignIn(string id, string name, string email = null)
        {
            account = id == null ? null : new Dictionary<string, object> { { "id", id }, { "name", name } };
            if (account != null && email != null) account["email"] = email;
        }

        public static void Init() { }

        /// <summary>"/me?fields=a,b" answers those fields of the account; "ID/picture?width=W&amp;height=H" a blank W×H texture.</summary>
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            string[] parts = query.Split('?');
            Dictionary<string, string> args = parts.Length < 2 ? new Dictionary<string, string>()
                : parts[1].Split('&').Select(a => a.Split('=')).ToDictionary(a => a[0], a => a[1]);
            var result = new GraphResult();
            if (parts[0].EndsWith("/picture"))
            {
                result.Texture = new Texture2D(int.Parse(args["width"]), int.Parse(args["height"]));
                result.RawResult = MiniJSON.Json.Serialize(args);
            }
            else if (account == null)
                result.Error = "No account is signed in";
            else if (parts[0] == "/me")
            {
                result.ResultDictionary = args["fields"].Split(',').Where(account.ContainsKey).ToDictionary(f => f, f => account[f]);
                result.RawResult = MiniJSON.Json.Serialize(result.ResultDictionary);
            }
            else
                result.Error = "Unknown query " + query;
            callback(result);
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) => JsonSerializer.Serialize(obj);
    }
}
