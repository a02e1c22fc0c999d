/*
 * Sends gameplay and ad events to Firebase Analytics: level clears and failures, ad impressions,
 * and reward-ad and invite views and clicks. Each method is a stateless wrapper around
 * FirebaseAnalytics.LogEvent. Level clears can also update a user property, and the four reward
 * methods share one three-parameter shape that differs only in the event name.
 */
using UnityEngine;
using Firebase.Analytics;

public class Analytics
{
    public void EventLogLevelClear(int level, bool isMyMaxLevel)
    {
        //클리어한 레벨 로그
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, FirebaseAnalytics.ParameterLevel, level);

        //도달한 레벨 프로퍼티 설정
        if (isMyMaxLevel)
        {
            // User properties hold strings, so the level is converted. It is set only on a new
            // personal maximum, so replaying a lower level does not lower the stored value.
            FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.ParameterLevel, level.ToString());
        }
    }

    public void EventLogLevelFail(int level)
    {
        // Failures go under a custom event name, with the level carried in the generic value
        // parameter.
        FirebaseAnalytics.LogEvent(Constant.EventLevelFail, FirebaseAnalytics.ParameterValue, level);
    }

    /// <summary>
    /// playCnt is sent as the event value, so each impression log carries whatever count the caller
    /// passes.
    /// </summary>
    public void EventLogAd(int playCnt)
    {
        //광고 노출
        FirebaseAnalytics.LogEvent(Constant.EventAd, FirebaseAnalytics.ParameterValue, playCnt);
    }

    public void EventLogRewardAd(string sceneName, int level, int point)
    {
        // Scene name, level and point count are logged together as one event. The invite and click
        // variants below build the same three parameters and differ only in the event name.
        Parameter[] AdParameters = {
            new Parameter(Constant.ParameterSceneType, sceneName),
            new Parameter(Constant.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterValue, point)
        };

        FirebaseAnalytics.LogEvent(Constant.EventRewardAd, AdParameters);
    }

    public void EventLogRewardAdClick(string sceneName, int level, int point)
    {
        Parameter[] AdParameters = {
            new Parameter(Constant.ParameterSceneType, sceneName),
            new Parameter(Constant.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterValue, point)
        };

        FirebaseAnalytics.LogEvent(Constant.EventRewardAdClick, AdParameters);
    }

    public void EventLogRewardInvite(string sceneName, int level, int point)
    {
        Parameter[] AdParameters = {
            new Parameter(Constant.ParameterSceneType, sceneName),
            new Parameter(Constant.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterValue, point)
        };

        FirebaseAnalytics.LogEvent(Constant.EventRewardInvite, AdParameters);
    }

    public void EventLogRewardInviteClick(string sceneName, int level, int point)
    {
        Parameter[] AdParameters = {
            new Parameter(Constant.ParameterSceneType, sceneName),
            new Parameter(Constant.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterValue, point)
        };

        FirebaseAnalytics.LogEvent(Constant.EventRewardInviteClick, AdParameters);
    }
}
