// Stand-in for the Firebase Unity editor extensions (Firebase.Unity.Editor): settings used only in the
// Unity editor, kept with no effect.
namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
        }

        public static void SetEditorP12FileName(this FirebaseApp app, string p12FileName)
        {
        }

        public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email)
        {
        }

        public static void SetEditorP12Password(this FirebaseApp app, string password)
        {
        }
    }
}
