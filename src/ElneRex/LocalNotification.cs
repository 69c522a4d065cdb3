/*
 * Plain data holder for one local notification; the agent reads only alertBody, fireDate and
 * userInfo, which the constructor defaults to a fixed UTC date and an empty table.
 */
using System;
using System.Collections;

namespace ElneRex
{
    public class LocalNotification
    {
        public LocalNotification()
        {
            fireDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            userInfo = new Hashtable();
        }

        public string alertAction;
        public string alertBody;
        public string alertLaunchImage;
        public int applicationIconBadgeNumber;
        public DateTime fireDate;
        public string soundName;
        public IDictionary userInfo;

    }
}
