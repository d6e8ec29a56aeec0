/*
 * Formats touch state as on-screen text. Each ModifiedTouchUI writes one touch's finger id,
 * origin, current position, drag distance, dragging flag and duration (to two decimals) into its
 * Text, and Clear empties it. ModifiedTouchView holds the player controller and the set of these
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Test
{
	public class ModifiedTouchView : MonoBehaviour
	{
		public PlayerController controller;
		public ModifiedTouchUI[] touchUIs;

		void Update()
		{
		}

	}

	[System.Serializable]
	public class ModifiedTouchUI
	{
		public Text txtTouchInfo;

		public void Display(ModifiedTouch t)
		{
			string info =  string.Format("id: {0} " +
				"\norigin: {1} " + 
				"\nposition: {2} " + 
				"\ndrag(m): {3} " + 
				"\ndragging: {4} " + 
				"\ntouch duration: {5:0.00}", t.touch.fingerId, t.originPosition, t.touch.position, t.GetDragDirection().magnitude, t.IsDragging(), t.duration);

			txtTouchInfo.text = info;
		}

		public void Clear()
		{
			txtTouchInfo.text = string.Empty;
		}
	}

}
