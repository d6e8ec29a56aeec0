/*
 * Rewrites the text every frame with one line per formulator value. Lines are numbered from 1,
 * with the value after a dash and a tab.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;

public class FormulatorDisplay : MonoBehaviour
{
    public Formulator formulator;
    public Text txtValues;
    
    void Update()
    {
    	Display();
    }

    [Button]
    public void Display()
    {
    	txtValues.text = string.Empty;

    	for (int i = 0; i < formulator.curveValues.Count; i++)
    	{
    		txtValues.text += string.Format("{0} -\t {1}", i + 1, formulator.curveValues[i]) + "\n";
    	}

    }
}
