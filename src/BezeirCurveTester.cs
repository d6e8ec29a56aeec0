/*
 * Copies the scene transforms into the curve's points, then moves this object along the curve
 * while the action gets the same curve.
 */
using UnityEngine;
using System.Collections;

public class BezeirCurveTester : MonoBehaviour
{

	public BezeirCurve curve;
	public CharacterAction action;

	public Transform[] points;
	public float time;
	public float speed = 1f;
    // Use this for initialization
    void Start()
	{
		curve.data.points = BezeirCurve.TransformsToPoints(points);
		Debug.Log(curve.GetPosition(0));
    }

	public void Play()
    {
		// Re-reading the transforms picks up any moves since Start.
		curve.data.points = BezeirCurve.TransformsToPoints(points);
		StartCoroutine(IELerpToCurve());
		action.KnockUp(curve, false);
    }	
	IEnumerator IELerpToCurve()
    {
		time = 0;
		
		while (time < 1f)
		{

			Debug.Log("lerping");
			// At speed 1 the pass takes about one second.
			time += Time.deltaTime*speed;
			transform.position = curve.GetPosition(time);
			yield return new WaitForEndOfFrame();

		}

	}
}
