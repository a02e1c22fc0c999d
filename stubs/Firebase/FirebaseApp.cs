// Stand-in for the Firebase SDK core (Firebase.FirebaseApp, Firebase.AppOptions), plus the one state
// file that the Auth and Database stand-ins share.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Firebase
{
    public class AppOptions
    {
    }

    public class FirebaseApp
    {
        /// <summary>
        /// Host setting: the JSON file holding the auth users, the signed-in user and the database
        /// tree. Null or empty keeps that state in memory only.
        /// </summary>
        public static string StateFilePath;

        public static FirebaseApp Create(AppOptions options)
        {
            return new FirebaseApp();
        }
    }

    /// <summary>
    /// State behind Auth and Database: {"users": [...], "userCount": n, "signedIn": id, "database": tree}.
    /// Loaded when first needed and again when StateFilePath changes; Save writes it back.
    /// </summary>
    internal static class FirebaseState
    {
        static JsonObject _state;
        static string _loadedPath;

        public static JsonObject State
        {
            get
            {
                string path = FirebaseApp.StateFilePath ?? string.Empty;
                if (_state == null || _loadedPath != path)
                {
                    _loadedPath = path;
                    _state = null;
                    if (path.Length > 0 && File.Exists(path))
                    {
                        _state = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                    }
                    if (_state == null)
                    {
                        _state = new JsonObject();
                    }
                }
                return _state;
            }
        }

        public static JsonArray Users
        {
            get
            {
                JsonArray users = State["users"] as JsonArray;
                if (users == null)
                {
                    users = new JsonArray();
                    State["users"] = users;
                }
                return users;
            }
        }

        public static void Save()
        {
            JsonObject state = State;
            if (_loadedPath.Length > 0)
            {
                File.WriteAllText(_loadedPath, state.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }

    /// <summary>
    /// Stable made-up identifiers (user ids, tokens, short link paths): letters and digits from a
    /// SHA-256 of the text, at most 32 characters.
    /// </summary>
    internal static class StandInHash
    {
        public static string Make(string text, int length)
        {
            const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
            var result = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                result.Append(digits[hash[i % hash.Length] % digits.Length]);
            }
            return result.ToString();
        }
    }
}
