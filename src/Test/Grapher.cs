/*
 * Holds a list of integer values and a per-unit spacing setting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Test
{
	public class Grapher : MonoBehaviour
	{
		public List<int> values;
		public float valuesUnitSpacing = 1f;

	    void Update()
	    {	
	    }
	}
}
