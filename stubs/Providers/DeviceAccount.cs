// Stand-in for the device's signed-in account that the sign-in SDKs (Google, Play Games, Facebook, Twitter) use.
namespace StandIns
{
    /// <summary>
    /// The one account on the device. Null means the default account; an empty name means the
    /// device has no account, so every provider's sign-in fails.
    /// </summary>
    public static class DeviceAccount
    {
        private static string _name;

        public static string Name
        {
            get { return _name ?? "player@example.com"; }
            set { _name = value; }
        }

        internal static bool HasAccount
        {
            get { return string.IsNullOrEmpty(Name) == false; }
        }
    }
}
