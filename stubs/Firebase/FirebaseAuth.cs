// Stand-in for the Firebase Auth SDK (Firebase.Auth): e-mail, anonymous and provider-token users kept
// in the shared state file (FirebaseApp.StateFilePath) together with the signed-in user.
using System;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        static FirebaseAuth _defaultInstance;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FirebaseAuth();
                }
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Raised when the signed-in user changes (sign-in, sign-out, deletion of the signed-in user).
        /// </summary>
        public event EventHandler StateChanged;

        public FirebaseUser CurrentUser
        {
            get
            {
                JsonObject record = FindUser(u => (string)u["id"] == (string)FirebaseState.State["signedIn"]);
                return record == null ? null : new FirebaseUser(record);
            }
        }

        public void SignOut()
        {
            if (FirebaseState.State["signedIn"] == null)
                return;

            FirebaseState.State.Remove("signedIn");
            FirebaseState.Save();
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every task from this stub is already finished when it is returned, while the real SDK's
        /// calls finish later.
        /// </summary>
        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            if (!IsEmail(email))
                return Fail<FirebaseUser>("The email address is badly formatted.");
            if (password == null || password.Length < 6)
                return Fail<FirebaseUser>("The password must be 6 characters long or more.");
            if (FindEmailUser(email) != null)
                return Fail<FirebaseUser>("The email address is already in use by another account.");

            JsonObject record = AddUser("password", email, string.Empty);
            record["password"] = password;
            return SignIn(record);
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            if (!IsEmail(email))
                return Fail<FirebaseUser>("The email address is badly formatted.");

            JsonObject record = FindEmailUser(email);
            if (record == null)
                return Fail<FirebaseUser>("There is no user record corresponding to this identifier.");
            if ((string)record["password"] != password)
                return Fail<FirebaseUser>("The password is invalid.");

            return SignIn(record);
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            if (!IsEmail(email))
                return Fail<bool>("The email address is badly formatted.");
            if (FindEmailUser(email) == null)
                return Fail<bool>("There is no user record corresponding to this identifier.");

            // No mail is sent in this stub; the request is only logged.
            Debug.Log("Firebase Auth: password reset mail sent to " + email);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the current user when it is already anonymous; otherwise makes a new anonymous user.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            FirebaseUser current = CurrentUser;
            if (current != null && current.Provider == "anonymous")
                return Task.FromResult(current);

            return SignIn(AddUser("anonymous", string.Empty, string.Empty));
        }

        /// <summary>
        /// The token must be the provider's prefix followed by the account name (see the providers'
        /// stand-ins); the first sign-in of an account makes its user.
        /// </summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            string token = credential?.Token ?? string.Empty;
            // The token is only checked for the provider's prefix and, for two-part credentials, a
            // matching secret, whereas the real SDK has the provider verify it; a Twitter
            // credential with token twitter:ann passes here only with secret twitter-secret:ann.
            if (credential == null || !token.StartsWith(credential.TokenPrefix) || token.Length == credential.TokenPrefix.Length)
                return Fail<FirebaseUser>("Invalid credential.");

            string account = token.Substring(credential.TokenPrefix.Length);
            if (credential.SecretPrefix != null && credential.Secret != credential.SecretPrefix + account)
                return Fail<FirebaseUser>("Invalid credential.");

            JsonObject record = FindUser(u => (string)u["provider"] == credential.Provider && (string)u["account"] == account);
            if (record == null)
            {
                record = AddUser(credential.Provider, account, account);
            }
            return SignIn(record);
        }

        internal static JsonObject FindUser(Func<JsonObject, bool> match)
        {
            foreach (JsonNode node in FirebaseState.Users)
            {
                if (node is JsonObject user && match(user))
                    return user;
            }
            return null;
        }

        internal void DeleteUser(string id)
        {
            FirebaseState.Users.Remove(FindUser(u => (string)u["id"] == id));
            bool wasSignedIn = (string)FirebaseState.State["signedIn"] == id;
            if (wasSignedIn)
            {
                FirebaseState.State.Remove("signedIn");
            }
            FirebaseState.Save();
            if (wasSignedIn)
            {
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Failures here are plain Exception objects carrying only the message, while the real SDK
        /// fails with a FirebaseException that also carries an error code.
        /// </summary>
        internal static Task<T> Fail<T>(string message)
        {
            return Task.FromException<T>(new Exception(message));
        }

        static bool IsEmail(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        static JsonObject FindEmailUser(string email)
        {
            return FindUser(u => (string)u["provider"] == "password" && string.Equals((string)u["account"], email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The id is made from the provider, the account and a running number, so it is new for
        /// every user made and the same from run to run.
        /// </summary>
        static JsonObject AddUser(string provider, string account, string displayName)
        {
            long number = ((long?)FirebaseState.State["userCount"] ?? 0) + 1;
            FirebaseState.State["userCount"] = number;

            var record = new JsonObject
            {
                ["id"] = StandInHash.Make(provider + ":" + account + ":" + number, 28),
                ["provider"] = provider,
                ["account"] = account,
                ["displayName"] = displayName,
            };
            FirebaseState.Users.Add(record);
            return record;
        }

        Task<FirebaseUser> SignIn(JsonObject record)
        {
            string id = (string)record["id"];
            bool changed = (string)FirebaseState.State["signedIn"] != id;
            FirebaseState.State["signedIn"] = id;
            FirebaseState.Save();
            if (changed)
            {
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
            return Task.FromResult(new FirebaseUser(record));
        }
    }

    public class FirebaseUser
    {
        internal readonly string Provider;

        internal FirebaseUser(JsonObject record)
        {
            UserId = (string)record["id"];
            Provider = (string)record["provider"];
            DisplayName = (string)record["displayName"] ?? string.Empty;
            Email = Provider == "password" ? (string)record["account"] : string.Empty;
        }

        public string UserId { get; private set; }

        public string DisplayName { get; private set; }

        public string Email { get; private set; }

        /// <summary>
        /// Removes the user (not its database data) and signs it out if it was signed in.
        /// </summary>
        public Task DeleteAsync()
        {
            if (FirebaseAuth.FindUser(u => (string)u["id"] == UserId) == null)
                return FirebaseAuth.Fail<bool>("There is no user record corresponding to this identifier.");

            FirebaseAuth.DefaultInstance.DeleteUser(UserId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null DisplayName in the profile leaves the name as it is.
        /// </summary>
        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            JsonObject record = FirebaseAuth.FindUser(u => (string)u["id"] == UserId);
            if (record == null)
                return FirebaseAuth.Fail<bool>("There is no user record corresponding to this identifier.");

            if (profile.DisplayName != null)
            {
                record["displayName"] = profile.DisplayName;
                DisplayName = profile.DisplayName;
                FirebaseState.Save();
            }
            return Task.CompletedTask;
        }
    }

    public class UserProfile
    {
        public string DisplayName { get; set; }
    }
}
