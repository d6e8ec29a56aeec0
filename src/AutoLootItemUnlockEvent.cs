/*
 * Tutorial event that unlocks each assigned inventory item in AutoLootManager and then calls Init
 * once on the manager. UnlockItems can also be run from an inspector button.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class AutoLootItemUnlockEvent : Tutorial.Event
{
    public InventoryItem[] items;

    public override void Activate()
    {
        UnlockItems();
    }

    [Button]
    public void UnlockItems()
    {
    	for (int i = 0; i < items.Length; i++)
    	{
    		AutoLootManager.instance.UnlockItem(items[i]);
    	}

    	AutoLootManager.instance.Init();
    }
}
