/*
 * Wraps the Firebase Realtime Database for per-user records stored under the users node and keyed
 * by user id. Init must run first: it creates the Firebase app, sets the editor credentials and
 * database URL, and caches the root reference that every other data method uses. Writes either
 * replace a whole user record or patch one field, and reads fetch either a whole record or one
 * child. All results come back through callbacks invoked from ContinueWith, which may run off the
 * Unity main thread. GetDefaultDBJson and GetDefaultData describe the same starting record, one as
 * JSON and one as typed out values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;

public class Database
{
    private FirebaseApp App;
    private DatabaseReference root;
    /// <summary>
    /// Starts true and is cleared by the first read continuation of either GetUserData overload,
    /// whatever its outcome, so callers can tell whether any read has finished.
    /// </summary>
    public bool isFirstGetData = true;
        
    public void Init(string databaseUrl, string p12Filename, string serviceAccountEmail, string p12Password)
    {
        AppOptions appOptions = new AppOptions();
        App = FirebaseApp.Create(appOptions);
        // These SetEditor calls give the Unity editor the database URL and the service-account
        // credentials it uses to reach the database.
        App.SetEditorDatabaseUrl(databaseUrl);
        App.SetEditorP12FileName(p12Filename);
        App.SetEditorServiceAccountEmail(serviceAccountEmail);
        App.SetEditorP12Password(p12Password);

        // Read from the default database instance after the app is configured. Until Init runs,
        // root is null and every data method fails with a null reference.
        root = FirebaseDatabase.DefaultInstance.RootReference;
    }

    public void SetUserData(string userid, string jsonStr, Action<FirebaseUtil.Result> action)
    {
        // SetRawJsonValueAsync replaces the entire record at users/userid with the parsed JSON,
        // dropping any fields the string omits. Cancellation is reported as Fail here, unlike in
        // UpdateUserData.
        root.Child(Constant.FieldUsers).Child(userid).SetRawJsonValueAsync(jsonStr).ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) 
            {
                action(FirebaseUtil.Result.Fail);
            }
            else 
            {
                action(FirebaseUtil.Result.Success);
            }
        });
    }

    public void UpdateUserData(string userid, string key, string value, Action<FirebaseUtil.Result> action)
    {
        var data = new Dictionary<string, System.Object>();
        // The key is a path in a multi-location update, so only this one field changes. For userid
        // "u1" and key "point" the path is /users/u1/point.
        data["/users/" + userid + "/" + key] = value;

        root.UpdateChildrenAsync(data).ContinueWith(task => {
            // Inside ContinueWith the task has already finished, so success means it neither
            // faulted nor was canceled. Cancellation gets its own Cancel result.
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                action(FirebaseUtil.Result.Success);
            }
            else if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel);
            }
            else 
            {
                action(FirebaseUtil.Result.Fail);
            }
        });
    }

    public void UpdateUserData(string userid, string key, int value, Action<FirebaseUtil.Result> action)
    {
        var data = new Dictionary<string, System.Object>();
        // Same as the string overload but stores an int. The three overloads differ only in the
        // type of value written.
        data["/users/" + userid + "/" + key] = value;

        root.UpdateChildrenAsync(data).ContinueWith(task => {
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                action(FirebaseUtil.Result.Success);
            }
            else if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel);
            }
            else 
            {
                action(FirebaseUtil.Result.Fail);
            }

            return;
        });
    }   

    public void UpdateUserData(string userid, string key, float value, Action<FirebaseUtil.Result> action)
    {
        var data = new Dictionary<string, System.Object>();
        data["/users/" + userid + "/" + key] = value;

        root.UpdateChildrenAsync(data).ContinueWith(task => {
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                action(FirebaseUtil.Result.Success);
            }
            else if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel);
            }
            else 
            {
                action(FirebaseUtil.Result.Fail);
            }

            return;
        });
    }

    public void GetUserData(string userid, string value, Action<FirebaseUtil.DBResult, DataSnapshot> action)
    {
        root.Child(Constant.FieldUsers).Child(userid).Child(value).GetValueAsync().ContinueWith(task => {
            isFirstGetData = false;
            if (task.IsFaulted || task.IsCanceled) 
            {
                action(FirebaseUtil.DBResult.Fail, null);
            }
            else if (task.IsCompleted) 
            {
                // A successful read of a missing path still returns a snapshot, so Exists
                // separates NotExist from Success. Only Success passes the snapshot; the other
                // results pass null.
                if (!task.Result.Exists)
                {
                    action(FirebaseUtil.DBResult.NotExist, null);
                }
                else 
                {
                    action(FirebaseUtil.DBResult.Success, task.Result);
                }
            }
        });
    }

    /// <summary>
    /// Fetches the whole user record rather than one child, with the same result mapping as the
    /// overload above.
    /// </summary>
    public void GetUserData(string userid, Action<FirebaseUtil.DBResult, DataSnapshot> action)
    {
        root.Child(Constant.FieldUsers).Child(userid).GetValueAsync().ContinueWith(task => {
            isFirstGetData = false;
            if (task.IsFaulted || task.IsCanceled) 
            {
                action(FirebaseUtil.DBResult.Fail, null);
            }
            else if (task.IsCompleted) 
            {
                if (!task.Result.Exists)
                {
                    action(FirebaseUtil.DBResult.NotExist, null);
                }
                else 
                {
                    action(FirebaseUtil.DBResult.Success, task.Result);
                }
            }
        });
    }

    public string GetDefaultDBJson()
    {
        // Doubled braces produce literal braces in String.Format. Only the level is written as a
        // JSON number; results, point and score are quoted strings, so a score of 0 is stored as
        // "0".
        return String.Format("{{\"{0}\":{1}, \"{2}\":\"{3}\", \"{4}\":\"{5}\", \"{6}\":\"{7}\"}}",
                Constant.FieldMyLevel, 1,
                Constant.FieldLevelResults, String.Empty,
                Constant.FieldPoint, Constant.InitialPoint,
                Constant.FieldScore, 0);
    }

    public void GetDefaultData(out int level, out string results, out int point, out int score)
    {
        // Returns the same starting values as GetDefaultDBJson, but typed: level 1, empty results,
        // InitialPoint and score 0.
        level = 1;
        results = String.Empty;
        point = Constant.InitialPoint;
        score = 0;
    }
}
