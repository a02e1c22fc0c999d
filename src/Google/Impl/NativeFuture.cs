/*
 * Wraps a native sign-in future handle and reads it through GoogleSignInImpl calls on SelfPtr.
 * Pending and Status query the native side on every access. Once a native user pointer is
 * available, Result copies each profile string into a new GoogleSignInUser. Dispose releases the
 * native future before the base class cleans up.
 */
using Google;
using Google.Impl;
using System;
using System.Runtime.InteropServices;

namespace Google.Impl
{
	/// <summary>
	/// Native Signin Future.
	/// </summary>
	internal class NativeFuture : BaseObject, FutureAPIImpl<GoogleSignInUser>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Google.Impl.NativeFuture"/> class.
		/// </summary>
		/// <param name="ptr">Ptr.</param>
		internal NativeFuture(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// Dispose the Future
		/// </summary>
		public override void Dispose()
		{
			// The native future is released while SelfPtr is still valid, before base.Dispose
			// runs.
			GoogleSignInImpl.GoogleSignIn_DisposeFuture( SelfPtr() );
			base.Dispose ();
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Google.Impl.NativeFuture"/> is pending.
		/// </summary>
		/// <value><c>true</c> if pending; otherwise, <c>false</c>.</value>
		public bool Pending
		{
			get
			{
				// Each read calls into native code; the value is not cached.
				return GoogleSignInImpl.GoogleSignIn_Pending( SelfPtr() );
			}
		}

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>The result.</value>
		public GoogleSignInUser Result
		{
			get
			{
				// A zero pointer means there is no user yet, and null is returned. Every read
				// builds a new user object.
				IntPtr userPtr = GoogleSignInImpl.GoogleSignIn_Result( SelfPtr() );
				if ( userPtr != System.IntPtr.Zero )
				{
					var user = new GoogleSignInUser();
					// HandleRef pairs the pointer with the user object, keeping that object alive
					// until each native call returns.
					var raw = new HandleRef(user, userPtr);
					// Every field is read the same way: a lambda forwards the buffer and size to
					// the matching native getter, and OutParamsToString returns the string.
					user.DisplayName = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetDisplayName ( raw, out_string, out_size ) ;
						}
					);
					user.Email = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetEmail ( raw, out_string, out_size ) ;
						}
					);
					user.FamilyName = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetFamilyName ( raw, out_string, out_size ) ;
						}
					);
					user.GivenName = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetGivenName ( raw, out_string, out_size ) ;
						}
					);
					user.IdToken = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetIdToken ( raw, out_string, out_size ) ;
						}
					);
					user.AuthCode = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetServerAuthCode ( raw, out_string, out_size ) ;
						}
					);

					string image = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetImageUrl ( raw, out_string, out_size ) ;
						}
					);
					// An empty image string leaves ImageUrl unset. A non-empty one must parse as
					// an absolute URI, because the Uri constructor throws otherwise.
					if ( image.Length > 0 )
					{
						user.ImageUrl = new Uri ( image );
					}
					user.UserId = OutParamsToString ( (byte[] out_string, UIntPtr out_size) =>
						{
							return GoogleSignInImpl.GoogleSignIn_GetUserId ( raw, out_string, out_size ) ;
						}
					);
					return user;
				} else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		public GoogleSignInStatusCode Status
		{
			get
			{
				// The native integer is cast straight to GoogleSignInStatusCode, so its values
				// must match the enum's.
				return (GoogleSignInStatusCode) GoogleSignInImpl.GoogleSignIn_Status ( SelfPtr() );
			}
		}
	}
}
