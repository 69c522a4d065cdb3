/*
 * Schedules and cancels Android alarms that broadcast to a Java receiver class, using Unity's Java
 * bridge. Schedule builds an Intent whose data URI carries a sequential id, adds the product name,
 * body text and a Bundle of user info as extras, wraps it in a PendingIntent and hands it to
 * AlarmManager. CancelAll rebuilds the same URI for every id slot, cancels any PendingIntent that
 * matches, clears posted notifications and resets the shared id counter. The extra key names come
 * from the receiver's static fields, read once in the static constructor. A static intentExtras
 * holder on an optional LauncherActivity class supplies user info to
 * GetTriggeredNotificationUserInfo and is emptied by ClearAllNotifications.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex
{
    public sealed class LocalNotificationAgent
    {
        /// <summary>
        /// These are Android's PendingIntent flag values: CANCEL_CURRENT replaces an existing
        /// matching intent, NO_CREATE returns null instead of creating one, and ONE_SHOT allows a
        /// single use.
        /// </summary>
        private static readonly int FLAG_CANCEL_CURRENT = 0x10000000;
        private static readonly int FLAG_NO_CREATE = 0x20000000;
        private static readonly int FLAG_ONE_SHOT = 0x40000000;

        /// <summary>
        /// Ids run from 0 to 255; CancelAll sweeps exactly this many slots, so ids at or above it
        /// could never be cancelled.
        /// </summary>
        private static readonly int maxNotifications = 256;
        /// <summary>
        /// Shared by Schedule and CancelAll; it advances only when both system services were found,
        /// and it returns to zero only in CancelAll.
        /// </summary>
        private static int nextNotificationId = 0;

        private static readonly AndroidJavaClass systemClass = new AndroidJavaClass("java.lang.System");
        private static readonly AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
        private static readonly AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        private static readonly AndroidJavaClass receiverClass = new AndroidJavaClass("com.elnerex.notifications.Receiver");
        /// <summary>
        /// Stays null when the lookup throws, in which case getIntentExtrasReference returns null
        /// and the extras methods do nothing.
        /// </summary>
        private static readonly AndroidJavaClass launcherClass;

        private static string ID_EXTRA;
        private static string TITLE_EXTRA;
        private static string TEXT_EXTRA;
        private static string USERINFO_EXTRA;

        static LocalNotificationAgent()
        {
            var activity = RalsaTro_AndroidJava.GetCurrentActivity();
            var packageName = activity.Call<string>("getPackageName");

            try
            {
                //might not exist!
                launcherClass = new AndroidJavaClass(packageName + ".LauncherActivity");
            }
            catch (AndroidJavaException e)
            {
                Debug.LogException(e);
            }

            // Reading the key names from the receiver keeps both sides of the broadcast on the
            // same extra keys.
            ID_EXTRA = receiverClass.GetStatic<string>("ID_EXTRA");
            TITLE_EXTRA = receiverClass.GetStatic<string>("TITLE_EXTRA");
            TEXT_EXTRA = receiverClass.GetStatic<string>("TEXT_EXTRA");
            USERINFO_EXTRA = receiverClass.GetStatic<string>("USERINFO_EXTRA");
        }

        public static void CancelAll()
        {
            var activity = RalsaTro_AndroidJava.GetCurrentActivity();
            getServices(activity, out var alarmManager, out var notificationManager);

            // cancel notifications on the OS-level
            if (alarmManager != null)
            {
                var modelIntent = makeModelIntent(activity);
                for (var i = 0; i < maxNotifications; i++)
                {
                    // One Intent object is reused, with only its data URI changed for each slot;
                    // Android matches PendingIntents by the intent's data and not by its extras,
                    // so each URI matches the alarm scheduled under that id.
                    setIntentUri(modelIntent, i);

                    // NO_CREATE yields null for an id with no pending alarm, so only slots that
                    // exist are cancelled and none are created.
                    var intent = getBroadcast(activity, modelIntent, true);
                    if (intent != null)
                        alarmManager.Call("cancel", intent);
                }
            }

            if (notificationManager != null)
                notificationManager.Call("cancelAll");

            nextNotificationId = 0;
        }

        public static void Schedule(LocalNotification notification)
        {
            var activity = RalsaTro_AndroidJava.GetCurrentActivity();
            getServices(activity, out var alarmManager, out var notificationManager);

            // The 257th schedule after a reset throws here, before anything is sent to Android.
            if (LocalNotificationAgent.nextNotificationId == LocalNotificationAgent.maxNotifications) { throw new Exception("More local notifications set up than anticipated"); }

            // If either service is missing, nothing is scheduled and the id is not used up.
            if (alarmManager != null && notificationManager != null)
            {
                AndroidJavaObject i = makeModelIntent(activity);
                setIntentUri(i, LocalNotificationAgent.nextNotificationId);
                //title and text have to be separate, otherwise the broadcast receiver doesn't know what message should be.
                i.Call<AndroidJavaObject>("putExtra", ID_EXTRA, LocalNotificationAgent.nextNotificationId);
                i.Call<AndroidJavaObject>("putExtra", TITLE_EXTRA, Application.productName);
                i.Call<AndroidJavaObject>("putExtra", TEXT_EXTRA, notification.alertBody);
                i.Call<AndroidJavaObject>("putExtra", USERINFO_EXTRA, convertUserInfo(notification.userInfo));

                // Converted to Java epoch milliseconds, the form the alarm call below expects.
                long fireTime = convertFireDate(notification.fireDate);
                long now = systemClass.CallStatic<long>("currentTimeMillis");

                // CANCEL_CURRENT replaces any earlier PendingIntent for the same id URI.
                AndroidJavaObject p = getBroadcast(activity, i, false);
                // Type 1 is AlarmManager.RTC, meaning fireTime is wall-clock milliseconds since
                // the Unix epoch and the alarm does not wake the device.
                alarmManager.Call("set", 1, fireTime, p);

                LocalNotificationAgent.nextNotificationId++;
            }
        }

        public static Dictionary<string, string> GetTriggeredNotificationUserInfo()
        {
            var extras = getIntentExtrasReference();
            AndroidJavaObject intent = null;
            AndroidJavaObject bundle = null;

            // The holder's value is an object whose getBundle under USERINFO_EXTRA returns the
            // Bundle built by convertUserInfo.
            if (extras != null)
                intent = RalsaTro_AndroidJava.CallNullableMethod(extras, "get");

            if (intent != null)
                bundle = RalsaTro_AndroidJava.CallNullableMethod(intent, "getBundle", USERINFO_EXTRA);

            if (bundle != null)
            {
                var keys = new List<string>();
                var keySet = bundle.Call<AndroidJavaObject>("keySet");
                var entries = keySet.Call<AndroidJavaObject[]>("toArray");
                foreach (var key in entries)
                {
                    keys.Add(key.Call<string>("toString"));
                }

                // User info is returned only when the Bundle has a "deepLink" key; a Bundle
                // without it yields null, just like a missing holder or intent.
                if (keys.Contains("deepLink"))
                {
                    var userInfo = new Dictionary<string, string>();
                    foreach(var key in keys)
                    {
                        var val = bundle.Call<AndroidJavaObject>("get", key);
                        // Every value is turned into its Java string form, whatever type it was
                        // stored with.
                        userInfo.Add(key, val.Call<string>("toString"));
                    }

                    return userInfo;
                }
            }

            return null;
        }

        public static void ClearAllNotifications()
        {
            var extras = getIntentExtrasReference();
            // Sets the held value to null; scheduled alarms and posted notifications are
            // untouched.
            if (extras != null)
                extras.Call("set", new object[] { null });
        }

        private static AndroidJavaObject getIntentExtrasReference()
        {
            if (launcherClass != null)
            {
                return launcherClass.GetStatic<AndroidJavaObject>("intentExtras");
            }

            return null;
        }

        private static void getServices(AndroidJavaObject context, out AndroidJavaObject alarmManager, out AndroidJavaObject notificationManager)
        {
            // These strings are the values of Context.ALARM_SERVICE and
            // Context.NOTIFICATION_SERVICE.
            alarmManager = context.Call<AndroidJavaObject>("getSystemService", "alarm");
            notificationManager = context.Call<AndroidJavaObject>("getSystemService", "notification");
        }

        private static AndroidJavaObject makeModelIntent(AndroidJavaObject context)
        {
            // An explicit intent aimed at the receiver class; every notification uses this same
            // target and differs only in its URI.
            return new AndroidJavaObject("android.content.Intent", context, receiverClass);
        }

        private static void setIntentUri(AndroidJavaObject intent, int notificationId)
        {
            // Example: id 7 yields the URI "notify:7", giving each slot its own distinct intent
            // data.
            var uri = uriClass.CallStatic<AndroidJavaObject>("fromParts", "notify", notificationId.ToString(), null);
            intent.Call<AndroidJavaObject>("setData", uri);
        }

        private static AndroidJavaObject getBroadcast(AndroidJavaObject context, AndroidJavaObject intent, bool cancelling)
        {
            // Example: cancelling gives 0x40000000 | 0x20000000 = 0x60000000, and scheduling gives
            // 0x40000000 | 0x10000000 = 0x50000000.
            var flags = FLAG_ONE_SHOT | (cancelling ? FLAG_NO_CREATE : FLAG_CANCEL_CURRENT);

            AndroidJavaObject p = null;
            try
            {
                // The request code is 0 for every id, so the URI is the only thing that keeps the
                // slots apart.
                p = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", context, 0, intent, flags);
            }
            catch (Exception e)
            {
                // An AndroidJavaException propagates to the caller; any other exception leaves the
                // result null.
                if (e is AndroidJavaException)
                    throw;
            }

            return p;
        }

        private static AndroidJavaObject convertUserInfo(IDictionary userInfo)
        {
            var bundle = new AndroidJavaObject("android.os.Bundle");
            foreach (DictionaryEntry e in userInfo)
            {
                var key = e.Key;
                var val = e.Value;
                // A null value throws here, because GetType needs an instance.
                var type = val.GetType();
                string method;
                if (type.IsArray)
                {
                    // Example: an int[] value selects "putIntArray" and a string[] value selects
                    // "putStringArray".
                    method = putMethodForType(type.GetElementType()) + "Array";
                }
                else
                {
                    method = putMethodForType(type);
                }
                bundle.Call(method, key, val);
            }

            return bundle;
        }

        private static String putMethodForType(Type type)
        {
            // Only sbyte maps to putByte, matching Java's signed byte; byte, short, decimal and
            // dictionary values reach the default branch and throw.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return "putBoolean";
                case TypeCode.Char:
                    return "putChar";
                case TypeCode.Double:
                    return "putDouble";
                case TypeCode.Int32:
                    return "putInt";
                case TypeCode.Int64:
                    return "putLong";
                case TypeCode.SByte:
                    return "putByte";
                case TypeCode.Single:
                    return "putFloat";
                case TypeCode.String:
                    return "putString";
                default:
                    throw new NotSupportedException("No conversion provided for userInfo of type " + type);
            }
        }

        private static long convertFireDate(DateTime fireDate)
        {
            // The delay is added to Java's current epoch time. For example, a fireDate 90 seconds
            // ahead gives now + 90000, and a fireDate in the past gives a time before now.
            TimeSpan delay = fireDate - DateTime.Now.ToLocalTime();
            long now = systemClass.CallStatic<long>("currentTimeMillis");
            long triggerOffset = (long)delay.TotalMilliseconds;
            return now + triggerOffset;
        }
    }
}
