/*
 * Tutorial event that unlocks the auto-loot feature through DataManager when activated.
 */
using UnityEngine;
using Tutorial;

public class AutolootFeatureUnlockEvent : Tutorial.Event
{
    public override void Activate()
    {
        DataManager.UnlockAutoLoot();
    }
}
