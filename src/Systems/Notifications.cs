using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace BRARIVEL.FaceGuess.Systems
{
    public class Notifications : MonoBehaviour
    {
        public static Notifications instance;
        
        protected bool scheduled;
        
        private CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
        {
            // UserInfo can be any types like string, int, float, array, dictionary.
            IDictionary _userInfo = new Dictionary<string, string>();
            _userInfo["data"] = "add what is required";

            // Create iOS specific properties        
            var _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties()
            {
                HasAction       = true,
                AlertAction     = ":)"
            };


            // Create Android specific properties.
            var _androidProperties  = new CrossPlatformNotification.AndroidSpecificProperties()
            {
                ContentTitle        = "Memory training reminder!",
                TickerText          = "ticker ticks over here",
                LargeIcon           = "NativePlugins.png"
            };

            
            // Finally create and return cross platfrom instance.         
            CrossPlatformNotification _notification   = new CrossPlatformNotification()
            {
                AlertBody           = "You haven’t trained your memory today, play Guess Face!",
                FireDate            = System.DateTime.Now.AddSeconds(_fireAfterSec),       // Trigger notification after some delay 
                RepeatInterval      = _repeatInterval,
                UserInfo            = _userInfo, 
                iOSProperties       = _iOSProperties,
                AndroidProperties   = _androidProperties
            };
            
            return _notification;
        }
        
        public void ScheduleNotification()
        {
            // Register notification types before beginning (user will be prompted by OS to accept only for the first time).
            NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert);

            // Create notification you wish to schedule.
            CrossPlatformNotification _notification   = CreateNotification(24 * 60 * 60, eNotificationRepeatInterval.DAY);
            
            
            // Cancel all already scheduled local notification.
            NPBinding.NotificationService.CancelAllLocalNotification();

            // Finally schedule notification.
            NPBinding.NotificationService.ScheduleLocalNotification(_notification);
            
            scheduled = true;

            if (PlayerPrefs.GetInt("notif") == 0)
            {
                PlayerPrefs.SetInt("notif", 1);
                PlayerPrefs.Save();
            }
        }
        
        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            if (PlayerPrefs.GetInt("notif") != 0)
            {
                ScheduleNotification();
            }
        }

        public bool HasScheduled()
        {
            return scheduled;
        }
    }
}
