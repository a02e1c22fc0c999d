/*
 * Keeps the save record in the Firebase database under the signed-in user's id, through
 * FirebaseUtil.I.database. Load reads the user's node and parses each field. If no node exists it
 * writes the default JSON and loads the default values; on any other result it keeps the current
 * field values. Each Load branch ends with InitCityData and the callback, run from inside the
 * database callback. Point and score changes send the new total and change the in-memory field
 * only when the update succeeds.
 */
using Firebase.Database;
using System;

public class MyDatabaseRemote : MyDatabase
{
    public MyDatabaseRemote()
    {

    }


    public override void Load(System.Action action)
    {
        // Needs a signed-in user, because GetCurrentUser().UserId is read directly.
        string id   = FirebaseUtil.I.auth.GetCurrentUser().UserId;
        FirebaseUtil.I.database.GetUserData(id, (result, snapShot) => {

            if (result == FirebaseUtil.DBResult.Success)
            {
                // Each child value is turned into text and parsed as an int. MyLevel is then
                // capped at 400.
                MyLevel = int.Parse(snapShot.Child(Constant.FieldMyLevel).Value.ToString());
                if (MyLevel > LEVEL_CNT)
                    MyLevel = LEVEL_CNT;

                Point   = int.Parse(snapShot.Child(Constant.FieldPoint).Value.ToString());
                Score   = int.Parse(snapShot.Child(Constant.FieldScore).Value.ToString());
                StrToLevel(snapShot.Child(Constant.FieldLevelResults).Value.ToString());

                InitCityData();

                if (action != null)
                    action();
            }
            else if (result == FirebaseUtil.DBResult.NotExist)
            {
                // The default JSON is written first. In its callback the defaults are loaded into
                // the fields whatever setResult reports.
                FirebaseUtil.I.database.SetUserData(id, FirebaseUtil.I.database.GetDefaultDBJson(), (setResult) => {
                    string levelResults = string.Empty;
                    // The out arguments write straight into the MyLevel, Point and Score fields.
                    FirebaseUtil.I.database.GetDefaultData(out MyLevel, out levelResults, out Point, out Score);
                    StrToLevel(levelResults);

                    InitCityData();

                    if (action != null)
                        action();
                });
            }
            else
            {
                // A failed read keeps the defaults in memory, so the caller is not left waiting.
                InitCityData();

                if (action != null)
                    action();
            }
        });
    }

    public override void Save()
    {
        string resultStr    = LevelToStr();
        // Doubled braces emit literal braces. The level-result digits are quoted as a JSON string,
        // while the three numbers are written bare. The write result is ignored.
        string json         = string.Format("{{\"{0}\":{1}, \"{2}\":\"{3}\", \"{4}\":{5}, \"{6}\":{7}}}", 
                                        Constant.FieldMyLevel,      MyLevel, 
                                        Constant.FieldLevelResults, resultStr,
                                        Constant.FieldPoint,        Point,
                                        Constant.FieldScore,        Score);

        FirebaseUtil.I.database.SetUserData(FirebaseUtil.I.auth.GetCurrentUser().UserId, json, (result) => {

        });
    }


    public override void IncPoint(int value, Action<FirebaseUtil.Result> action)
    {
        // Sends Point + value as the new total. Point changes only on Success, so a failed write
        // leaves memory as it was, and the caller gets the result either way.
        FirebaseUtil.I.database.UpdateUserData(FirebaseUtil.I.auth.GetCurrentUser().UserId, Constant.FieldPoint, Point + value, (result)=> {
            if (result == FirebaseUtil.Result.Success)
            {
                Point   += value;
            }
            action(result);
        });
    }

    public override void DecPoint(int value,Action<FirebaseUtil.Result> action)
    {
        // The value sent is clamped at zero, as in the local store.
        FirebaseUtil.I.database.UpdateUserData(FirebaseUtil.I.auth.GetCurrentUser().UserId, Constant.FieldPoint, (Point-value < 0)? 0 : Point-value, (result) => {
            if (result == FirebaseUtil.Result.Success)
            {
                Point   -= value;
            }
            action(result);
        });
    }

    public override void IncScore(int value, Action<FirebaseUtil.Result> action)
    {
        FirebaseUtil.I.database.UpdateUserData(FirebaseUtil.I.auth.GetCurrentUser().UserId, Constant.FieldScore, Score + value, (result) => {
            if (result == FirebaseUtil.Result.Success)
            {
                Score   += value;
            }
            action(result);
        });
    }

    public override void DecScore(int value, Action<FirebaseUtil.Result> action)
    {
        FirebaseUtil.I.database.UpdateUserData(FirebaseUtil.I.auth.GetCurrentUser().UserId, Constant.FieldScore, (Score-value < 0)? 0 : Score-value, (result) => {
            if (result == FirebaseUtil.Result.Success)
            {
                Score   -= value;
            }
            action(result);
        });
    }
}
