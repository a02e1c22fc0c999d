// Stand-in for the Firebase Auth SDK's credentials (Firebase.Auth.Credential and the Google, Play Games,
// Facebook and Twitter auth providers). FirebaseAuth.SignInWithCredentialAsync checks the tokens.
namespace Firebase.Auth
{
    public class Credential
    {
        internal readonly string Provider;
        internal readonly string TokenPrefix;
        internal readonly string Token;
        internal readonly string SecretPrefix;
        internal readonly string Secret;

        internal Credential(string provider, string tokenPrefix, string token, string secretPrefix = null, string secret = null)
        {
            Provider = provider;
            TokenPrefix = tokenPrefix;
            Token = token;
            SecretPrefix = secretPrefix;
            Secret = secret;
        }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            // The access token is ignored in this stub and only the id token is kept, while the
            // real provider builds the credential from both tokens.
            return new Credential("google.com", "google:", idToken);
        }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential("playgames.google.com", "playgames:", serverAuthCode);
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", "facebook:", accessToken);
        }
    }

    public static class TwitterAuthProvider
    {
        public static Credential GetCredential(string token, string secret)
        {
            return new Credential("twitter.com", "twitter:", token, "twitter-secret:", secret);
        }
    }
}
