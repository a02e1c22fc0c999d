// Stand-in for the Firebase Instance ID SDK (Firebase.InstanceId): a token made from the state file
// path, so it stays the same for one device from run to run.
using System.Threading.Tasks;

namespace Firebase.InstanceId
{
    public class FirebaseInstanceId
    {
        static FirebaseInstanceId _defaultInstance;

        public static FirebaseInstanceId DefaultInstance
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FirebaseInstanceId();
                }
                return _defaultInstance;
            }
        }

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult(StandInHash.Make("instance-id:" + FirebaseApp.StateFilePath, 32));
        }
    }
}
