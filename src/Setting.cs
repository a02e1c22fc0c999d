/*
 * Lazily creates one ScriptableObject instance with the same double-checked locking as Preference.
 * The only data it carries is the two platform app ids.
 */
using UnityEngine;
using System;

public class Setting : ScriptableObject
{
    void Awake()
    {
        this.hideFlags = HideFlags.DontSave;
    }

    #region VERSION_INFO
    /// <summary>
    /// Being const, the app ids are read through the type name, never through I.
    /// </summary>
    public const string APP_ID_ANDROID = "YOUR_ANDROID_APP_ID";

    public const string APP_ID_IPHONE = "YOUR_IOS_APP_ID";
    #endregion
    #region 싱글톤

    private static volatile Setting _Instance;
    private static object syncRoot = new System.Object();

	public static Setting I
	{
		get
		{
            if (_Instance == null)
            {
                lock (syncRoot)
                {
                    if (_Instance == null)
                        _Instance = ScriptableObject.CreateInstance<Setting>();
                }
            }
            return _Instance;
		}
	}
    #endregion
}
