/*
 * Schedules and cancels local notifications on Android by calling static methods of a Java helper
 * class through the Java bridge; init, start and update do nothing. A repeat unit is turned into a
 * repeat interval in seconds, with None giving 0.
 */
using UnityEngine;

namespace common
{
    class NotificationManager
    {
        public enum RepeatUnit
        {
            None,
            Second,
            Minute,
            Hour,
            Day,
            Week
        };

        public static void init() { }

        public static void start() { }

        public static void update() { }

        public static void scheduleNotification(int id, string caption, string text, int timeSeconds)
        {
            // Defaults to no repeat.
            scheduleNotification(id, caption, text, timeSeconds, RepeatUnit.None);
        }

        public static void scheduleNotification(int id, string caption, string text, int timeSeconds, RepeatUnit repeat)
        {
            Debug.Log("Scheduling notification " + caption);
            // using var disposes the Java class handle when the method returns, after the call
            // below.
            using var jc = new AndroidJavaClass("com.calvotro.common.NotificationActivity");
            int repeatSeconds = 0;
            // Day gives 86400 and Week gives 604800; None matches no case and leaves 0.
            switch (repeat)
            {
                case RepeatUnit.Second: repeatSeconds = 1; break;
                case RepeatUnit.Minute: repeatSeconds = 1 * 60; break;
                case RepeatUnit.Hour: repeatSeconds = 1 * 60 * 60; break;
                case RepeatUnit.Day: repeatSeconds = 1 * 60 * 60 * 24; break;
                case RepeatUnit.Week: repeatSeconds = 1 * 60 * 60 * 24 * 7; break;
            }
            jc.CallStatic("scheduleLocalNotification", id, caption, text, timeSeconds, repeatSeconds);
        }

        public static void cancelAllNotifications()
        {
            using var jc = new AndroidJavaClass("com.calvotro.common.NotificationActivity");
            jc.CallStatic("cancelAllLocalNotifications", 10);
        }
    }
}
