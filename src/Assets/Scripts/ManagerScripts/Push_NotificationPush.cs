using UnityEngine;

// On "Push_NotificationPush": the push switch of the settings. Check runs before the switch flips (Data.bNotify still
// holds the old state): switching push off cancels the scheduled notifications, switching it on schedules them again.
public class Push_NotificationPush : MonoBehaviour
{
    public void Check()
    {
        if (Data.bNotify)
        {
            NotificationHelper.CancelAll();
        }
        else
        {
            Data.Notification();
        }
    }
}
