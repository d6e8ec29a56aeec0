/*
 * Builds a 2D Bezier curve from scene targets and samples it. GenerateCurve orders the targets by
 * priority, copies their positions into the curve's control points, and keeps the sorted order in
 * sortedTargets2 so it can be inspected. SetCinematicTargetPoint samples the curve at a time and
 * logs the point. The curve reduces its control points by repeated linear interpolation until one
 * point is left.
 */
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cinematics
{
	public class CinematicController : MonoBehaviour
	{
		public Target[] targets;
		public Target[] sortedTargets2;
		public BezierCurve2D curve;

		[Button]
		public void GenerateCurve()
		{
			Vector2[] points = new Vector2[targets.Length];

			Target[] tempTargets = SortTargets(targets);
			sortedTargets2 = tempTargets;

			for (int i = 0; i < tempTargets.Length; i++)
			{
				// Transform positions are Vector3, and assigning one to a Vector2 drops z, so the
				// curve lies in the xy plane.
				points[i] = tempTargets[i].transform.position;
			}

			curve.points = points;
		}

		/// <summary>
		/// Returns the targets ordered by priority, lowest first; equal priorities keep their order.
		/// </summary>
		private Target[] SortTargets(Target[] unsortedTargets)
		{
			return unsortedTargets.OrderBy(target => target.priority).ToArray();
		}

		[Button]
		public void SetCinematicTargetPoint(float time)
		{

			Vector2 point = curve.GetPosition(time);

			Debug.Log(string.Format("Cinematic target point @ time{1}: {0}", point, time));
		}

	}

	[System.Serializable]
	public struct BezierCurve2D
	{
		public Vector2[] points;

		[Button]
		public Vector2 GetPosition(float time)
		{
			Vector2 finalPoint = new Vector2();

			if (points.Length <= 0)
			{
				Debug.LogError("ERROR: Empty Points.");
				return new Vector2();
			}

			finalPoint = GetInnerPoint(points, time);

			Debug.Log(string.Format("Curve position @ time {1}: {0}", finalPoint, time));

			return finalPoint;
		}

		private Vector2 GetInnerPoint(Vector2[] includedPoints, float time)
		{
			Vector2[] innerPoints = includedPoints;

			// Each pass lerps neighbouring points, so the array shrinks by one. With (0,0), (2,0),
			// (2,2) and time 0.5, the first pass gives (1,0), (2,1) and the second gives
			// (1.5,0.5). A single point skips the loop and is returned unchanged.
			while (innerPoints.Length > 1)
			{
				Vector2[] previousPoints = innerPoints;
				innerPoints = new Vector2[previousPoints.Length - 1];

				for (int i = 0; i < innerPoints.Length; i++)
				{
					innerPoints[i] = GetPosition(previousPoints[i], previousPoints[i + 1], time);
				}
			}

			// inner points is always 1 at the end, since the above loop will always result in 1 innerPoint - result
			return innerPoints[0];
		}

		private Vector2 GetPosition(Vector2 pointA, Vector2 pointB, float time)
		{
			return Vector2.Lerp(pointA, pointB, time);
		}

	}
}
