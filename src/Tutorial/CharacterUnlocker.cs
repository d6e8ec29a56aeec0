/*
 * Unlocks a character in its select data and in saved data, keyed by the data's name.
 */
using UnityEngine;

namespace Tutorial
{
	public class CharacterUnlocker : Event
	{
		public CharacterSelectData unlockedData;

		public override void Activate()
		{
			unlockedData.isLocked = false;
			
			// save
			DataManager.UnlockCharacter(unlockedData.name);
		}
	}
}
