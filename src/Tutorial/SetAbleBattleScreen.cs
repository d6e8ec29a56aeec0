/*
 * Shows or hides the first child of the object tagged Battle Screen. Does nothing when no such
 * object is found.
 */
using UnityEngine;

namespace Tutorial
{
	public class SetAbleBattleScreen : Event
	{
		public bool setActive = true;

		public override void Activate()
		{
			GameObject battleScreen = GameObject.FindWithTag("Battle Screen");

			if (battleScreen != null)
			{
				battleScreen.transform.GetChild(0).gameObject.SetActive(setActive);
			}
		}
	}
}
