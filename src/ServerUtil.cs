/*
 * Posts game data to the server at Preference.I.ServerUrl through Unity's WWW class and hands the
 * response text to callbacks. The static Init creates one instance from a prefab, keeps it across
 * scene loads and records the device's IPv4 address, which every result log sends. Each public
 * request starts a coroutine that builds a form, waits for the response and then calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using Firebase.Database;

public class ServerUtil : MonoBehaviour {
    string MyIP = string.Empty;

    public static ServerUtil I;

    public static void Init(GameObject ServerUtilPrefab) {
        if (I != null) {
            return;
        }

        I = Instantiate<GameObject>(ServerUtilPrefab).GetComponent<ServerUtil>();
        I.Init();
        DontDestroyOnLoad(I);
    }

    public void Init() {
        MyIP = GetIP();
    }

    public delegate void ServerBoolResult(bool isSuccess);
    public delegate void ServerStringResult(string s);
    public delegate void ServerResult();
    
    public void LoadRemoteLevel(int level, ServerStringResult callback) {
        StartCoroutine(CoLoadRemoteLevel(level, callback));
    }

    /// <summary>
    /// Posts the level number to /load_level and passes the raw response text to callback, skipping
    /// the call when callback is null.
    /// </summary>
    private IEnumerator CoLoadRemoteLevel(int level, ServerStringResult callback) {
        WWWForm form = new WWWForm();
        form.AddField("Level", level);        
        WWW www = new WWW(Preference.I.ServerUrl + "/load_level", form);

        yield return www;

        if (callback != null) {
            callback(www.text);
        }
    }

    public void InsertResultLog(int level, bool isSuccess, int second, Level.MedalType medal, string userid, bool isPhone, int version, Action<string> action) {
        StartCoroutine(CoInsertResultLog(level, isSuccess, second, medal, userid, isPhone, version, action));
    }

    /// <summary>
    /// The medal goes as its integer value, and both booleans go as 1 or 0.
    /// </summary>
    private IEnumerator CoInsertResultLog(int level, bool isSuccess, int second, Level.MedalType medal, string userid, bool isPhone, int version, Action<string> action) {
        WWWForm form = new WWWForm();
        form.AddField("level", level);
        form.AddField("second", second);
        form.AddField("medal", (int)medal);
        form.AddField("ip", MyIP);
        form.AddField("is_phone", isPhone ? 1 : 0);
        form.AddField("userid", userid);
        form.AddField("is_success", isSuccess ? 1 : 0);
        form.AddField("version", version);
        WWW www = new WWW(Preference.I.ServerUrl + "/insert_result_log", form);

        yield return www;

        action(www.text);
    }

    /// <summary>
    /// When several entries are IPv4, the last one in AddressList wins. When none is, the result is
    /// an empty string.
    /// </summary>
    public string GetIP() {
        IPHostEntry host;
        string localIP = string.Empty;

        host = Dns.GetHostEntry(Dns.GetHostName());
        for (int i = 0; i < host.AddressList.Length; i++) {
            if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork) {
                localIP = host.AddressList[i].ToString();
            }
        }

        return localIP;
    }
}
