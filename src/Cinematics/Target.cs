/*
 * Holds a target's priority in [0,1]. Each frame it moves the priority by priorityDelta per second
 * and clamps it: a priority of 0.5 with a delta of 0.2 reaches 0.7 after one second and stops at
 * 1. Deltas no larger than float.Epsilon leave it unchanged.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cinematics
{
	public class Target : MonoBehaviour 
	{
		[PropertyTooltip("Priority is used to create the Bezier Curve: lowest priority at one end, highest at the other end.")]
		[Range(0, 1)]
		public float priority = 0.5f;
		public float priorityDelta;

		void Update()
		{
			ApplyPriorityDelta();
		}

		void ApplyPriorityDelta()
		{
			if (System.Math.Abs(priorityDelta) > float.Epsilon)
			{
				priority = Mathf.Clamp(priority + priorityDelta * Time.deltaTime, 0f, 1f);
			}
		}
	}
}
