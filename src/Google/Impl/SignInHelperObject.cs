using UnityEngine;

namespace Google.Impl
{
	/// <summary>
	/// Sign in helper object.
	/// </summary>
	public class SignInHelperObject : MonoBehaviour
	{
		private static SignInHelperObject instance;

		public SignInHelperObject()
		{
		}

		/// <summary>
		/// Gets the instance of SignInHelperObject
		/// </summary>
		/// <value>The instance.</value>
		internal static SignInHelperObject Instance
		{
			get
			{
				// A single helper is created lazily on first access.
				if ( instance == null )
				{
					// Outside play mode no GameObject is created and the component is constructed
					// directly.
					if ( Application.isPlaying )
					{
						GameObject gameObject = new GameObject( "GoogleSignInHelperObject" );
						// DontDestroyOnLoad keeps the helper alive across scene loads.
						GameObject.DontDestroyOnLoad( gameObject );

						instance = gameObject.AddComponent<SignInHelperObject>();
					} else
					{
						instance = new SignInHelperObject();
					}
				}


				return instance;
			}
		}
	}
}
