/*
 * Destroys the assigned GameObject when the event activates.
 */
using UnityEngine;

namespace Tutorial
{
	public class DestroyerEvent : Event
	{
		public GameObject targetObject;

		public override void Activate()
		{
			Destroy(targetObject);
		}
	}
}
