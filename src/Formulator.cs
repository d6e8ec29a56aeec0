/*
 * Turns an AnimationCurve into integer values, one per level. GetValuesFromCurve samples the curve
 * at maxLevel evenly spaced times. It rescales the curve so that its value at time 0 maps to
 * firstLevelValue and its value at time 1 maps to lastLevelValue, then rebuilds the list. Update
 * repeats this every frame, and SetCurveY adds a curve key for one level's target value.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class Formulator : MonoBehaviour
{
    public List<int> curveValues;
    public AnimationCurve curve;

    public int maxLevel = GlobalConstants.MAX_LEVEL_CAP;
    public int firstLevelValue = 45;
    public int lastLevelValue = 909;

    void Update()
    {
    	GetValuesFromCurve();
    }

    [Button]
    public void GetValuesFromCurve()
    {
    	curveValues = new List<int>();
    	// The value range; with 45 and 909 it is 864.
    	float value_delta = lastLevelValue - firstLevelValue;

    	float offset = curve.Evaluate(0);
    	float max_y = curve.Evaluate(1);

    	Debug.Log(string.Format("Offset: {0}, max Y: {1}, TD: {2}", offset, max_y, value_delta));

    	float tempY_delta = max_y - offset;

    	for(int i = 0; i < maxLevel; i++)
    	{
    		// Index 0 samples time 0 and the last index samples time 1.
    		float time = (float)i / (maxLevel - 1);
    		float y = curve.Evaluate(time);

    		y = (y - offset) / tempY_delta;

    		// With the defaults, a rescaled y of 0.5 gives 45 + 864 × 0.5 = 477.
    		int value = Mathf.RoundToInt(firstLevelValue + value_delta * y);
    		curveValues.Add(value);
    	}
    }

    [Button]
    public void SetCurveY(int level, int value)
    {
    	float value_delta = lastLevelValue - firstLevelValue;

    	// Level 1 maps to time 0 and maxLevel maps to time 1. A value of 909 gives y = 1 and a
    	// value of 45 gives y = 0.
    	float time = ((float)level - 1f) / ((float)maxLevel - 1f);
    	float y = ((float)value - (float)firstLevelValue) / value_delta;

    	Debug.Log(string.Format("time: {0} y: {1}", time, y));

    	curve.AddKey(time, y);
    }
}
