/*
 * Asks DailyQuestManager to try unlocking each assigned daily quest, in array order.
 */
using UnityEngine;

namespace Tutorial
{
	public class DailyQuestUnlocker : Event
	{
		public DailyQuest[] dailyQuests;

		public override void Activate()
		{
			for (int i = 0; i < dailyQuests.Length; i++)
			{
				DailyQuestManager.instance.TryUnlockDQ(dailyQuests[i]);
			}
		}
	}
}
