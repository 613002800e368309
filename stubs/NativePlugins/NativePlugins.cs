// Stand-in for the native plug-ins (global NPBinding, VoxelBusters.NativePlugins); not their code. Prompts, notifications and shares are logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Sharing;

public static class NPBinding
{
    public static Utility Utility { get; } = new Utility();
    public static NotificationService NotificationService { get; private set; } = new NotificationService();
    public static SharingService Sharing { get; } = new SharingService();
    public static NativeUI UI { get; } = new NativeUI();

    static NPBinding() => Player.Resetting += () => NotificationService = new NotificationService();
}

namespace VoxelBusters.NativePlugins
{
    public enum eNotificationRepeatInterval { DAY }

    [Flags] public enum NotificationType { Alert = 4 }

    public class CrossPlatformNotification
    {
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
            public string LargeIcon { get; set; }
        }
    }

    public class Utility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyApp
    {
        public void AskForReview() => Debug.Log("Rate my app: asking for a review");
    }

    public class NotificationService
    {
        private readonly List<CrossPlatformNotification> _scheduled = new List<CrossPlatformNotification>();

        public void RegisterNotificationTypes(NotificationType types) => Debug.Log("Notifications: registered " + types);

        public void CancelAllLocalNotification()
        {
            _scheduled.Clear();
            Debug.Log("Notifications: all cancelled");
        }

        public void ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            // Notifications are only kept in a list and logged, and none is ever delivered at its
            // FireDate, unlike the plug-in, which hands them to the device.
            _scheduled.Add(notification);
            Debug.Log("Notifications: scheduled \"" + notification.AlertBody + "\" at " + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + ", repeat " + notification.RepeatInterval);
        }
    }

    public class SharingService
    {
        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            Debug.Log("Share: \"" + sheet.Text + "\" with " + (sheet.Image == null ? "no image" : "an image of " + sheet.Image.width + "x" + sheet.Image.height));
            // The completion runs at once with CLOSED and no sheet appears; the plug-in shows the
            // native share view and reports when the user closes it.
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }

    public class NativeUI
    {
        public void SetPopoverPointAtLastTouchPosition() { }
    }
}

namespace VoxelBusters.NativePlugins.Sharing
{
    public enum eShareResult { CLOSED }

    public delegate void SharingCompletion(eShareResult result);

    public class ShareSheet
    {
        public string Text { get; set; }
        public Texture2D Image { get; private set; }
        public void AttachImage(Texture2D texture) => Image = texture;
    }
}
