/*
 * On activation, records the daily quest feature as unlocked in DataManager and also sets the flag
 * on the live DailyQuestManager.
 */
using UnityEngine;
using Tutorial;

public class DailyQuestFeatureUnlockEvent : Tutorial.Event
{
    public override void Activate()
    {
        DataManager.UnlockDQFeature();
        DailyQuestManager.instance.featureUnlocked = true;
    }
}
