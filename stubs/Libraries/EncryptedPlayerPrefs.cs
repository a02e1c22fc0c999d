// Stand-in for the EncryptedPlayerPrefs library (global EncryptedPlayerPrefs): values in PlayerPrefs with a check value made from `keys`.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Each value is kept in plain text under its own key, with a check value (MD5 of the type, the
/// key name, the value and one of `keys`) under key + "_check". A value whose check does not match,
/// or that was stored as another type, reads back as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static void SetInt(string key, int value)
    {
        Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string text = Get(key, "int");
        return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void SetFloat(string key, float value)
    {
        Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        string text = Get(key, "float");
        return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void SetString(string key, string value)
    {
        Set(key, "string", value ?? string.Empty);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string text = Get(key, "string");
        return text == null ? defaultValue : text;
    }

    public static void SetBool(string key, bool value)
    {
        Set(key, "bool", value ? "1" : "0");
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        string text = Get(key, "bool");
        return text == null ? defaultValue : text == "1";
    }

    private static void Set(string key, string type, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString(key + "_check", Check(key, type, value));
    }

    /// <summary>
    /// The stored text, or null when the key is missing or its check fails.
    /// </summary>
    private static string Get(string key, string type)
    {
        if (PlayerPrefs.HasKey(key) == false)
        {
            return null;
        }

        string value = PlayerPrefs.GetString(key, string.Empty);
        if (PlayerPrefs.GetString(key + "_check", string.Empty) != Check(key, type, value))
        {
            return null;
        }
        return value;
    }

    private static string Check(string key, string type, string value)
    {
        string secret = string.Empty;
        if (keys != null && keys.Length > 0)
        {
            // The key name picks which secret goes into the check.
            int sum = 0;
            foreach (char c in key)
            {
                sum += c;
            }
            secret = keys[sum % keys.Length];
        }

        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(type + ":" + key + ":" + value + ":" + secret));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}
