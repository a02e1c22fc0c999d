// Stand-in for the device's local notification service (a mobile notifications plugin): keeps and
// prints the repeating notifications it is given; nothing is ever delivered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    public static class DeviceNotifications
    {
        public class Entry
        {
            public int Id;
            public DateTime First;
            public TimeSpan Interval;
            public string Title;
            public string Text;
        }

        static List<Entry> _scheduled;

        public static List<Entry> Scheduled
        {
            get
            {
                if (_scheduled == null)
                {
                    _scheduled = new List<Entry>();
                }
                return _scheduled;
            }
        }

        // Replaces any notification already scheduled with this id.
        public static void ScheduleRepeating(int id, DateTime first, TimeSpan interval, string title, string text)
        {
            Scheduled.RemoveAll(e => e.Id == id);
            Scheduled.Add(new Entry { Id = id, First = first, Interval = interval, Title = title, Text = text });
            Debug.Log(string.Format("Notification {0} scheduled first {1:yyyy-MM-dd HH:mm} every {2}h: {3} - {4}",
                id, first, interval.TotalHours, title, text));
        }

        public static void Cancel(int id)
        {
            Scheduled.RemoveAll(e => e.Id == id);
            Debug.Log("Notification " + id + " cancelled");
        }
    }
}
