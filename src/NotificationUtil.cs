using System;
using UnityEngine;
using StandIns;

public class NotificationUtil : MonoBehaviour {
    const int ReminderId = 1;

    public static NotificationUtil I;

    public static void Init(GameObject NotificationUtilPrefab, int hour, int minute, int intervalHour) {
        // Only the first call creates the instance and schedules the reminder; later calls are ignored.
        if (I != null) {
            return;
        }

        I = Instantiate<GameObject>(NotificationUtilPrefab).GetComponent<NotificationUtil>();
        I.ScheduleReminder(hour, minute, intervalHour);
        DontDestroyOnLoad(I);
    }

    /// <summary>
    /// First at the next hour:minute (today if still ahead, else tomorrow), then every intervalHour hours.
    /// </summary>
    public void ScheduleReminder(int hour, int minute, int intervalHour) {
        DateTime now = DateTime.Now;
        DateTime first = now.Date.AddHours(hour).AddMinutes(minute);
        if (first <= now) {
            first = first.AddDays(1);
        }

        DeviceNotifications.ScheduleRepeating(ReminderId, first, TimeSpan.FromHours(intervalHour),
            Lang.I.GetText("ID_NOTIFY_TITLE"), Lang.I.GetText("ID_NOTIFY_TEXT"));
    }
}
