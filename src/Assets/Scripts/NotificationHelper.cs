/*
 * Wraps the Android notification manager in static calls: sending and cancel-all pass their
 * arguments on unchanged, while Init and the iOS-named pair have empty bodies.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

public class NotificationHelper {

    public static void Init()
    {
    }

    public static void SendWithAppIcon(TimeSpan timeSpan, string title, string mssage, Color smallColor, NotificationIcon smallIcon)
    {
        // Arguments pass straight through, so delay, colour and icon follow NotificationManager's
        // own rules.
        NotificationManager.SendWithAppIcon(timeSpan, title, mssage, smallColor, smallIcon);
    }

    public static void CancelAll()
    {
        NotificationManager.CancelAll();
    }

   public static void SendWithAppIconIOS(TimeSpan timeSpan, string title, string mssage, Color smallColor, NotificationIcon smallIcon)
    {

    }
    public static void CancelAllNotification()
    {
       
    }
    
}
