/*
 * Exercises JsonUtility at Start in the direction chosen by isToJson. ToJson builds a TestJson
 * with id 32 and two entries (innerId 0 and 1, options "awe 1" and "awe 2") and overwrites
 * jsonString with the result. FromJson parses jsonString, logs the id and the entry count, and
 * keeps the result in tj.
 */
using UnityEngine;

public class JsonTester : MonoBehaviour
{
	public TestJson tj;
	public bool isToJson;

	public string jsonString = @"""id"":5,options:[{""this is the text""}]";

    void Start()
    {
    	if (isToJson) 
    	{
    		ToJson();

    	}
    	else
    	{
    		FromJson();
    	}
    }

    void FromJson()
    {
    	TestJson newtj = JsonUtility.FromJson<TestJson>(jsonString);

    	Debug.Log(newtj.id);
    	Debug.Log(newtj.innerClasses.Length);

    	tj = newtj;
    }

    void ToJson()
    {
    	TestJson newtj = new TestJson();	

    	newtj.id = 32;

    	newtj.innerClasses = new InnerClass[2];

    	for(int i = 0; i < newtj.innerClasses.Length; i++)
    	{
    		newtj.innerClasses[i] = new InnerClass();
    		newtj.innerClasses[i].innerId = i;
    		newtj.innerClasses[i].option = "awe " + (i+1);
    	}

    	jsonString = JsonUtility.ToJson(newtj);
    	Debug.Log("result: " + jsonString);
    }
}

/// <summary>
/// Marked serializable so JsonUtility reads and writes its public fields, matching JSON keys by
/// field name.
/// </summary>
[System.Serializable]
public class TestJson
{
	public int id;
	public InnerClass[] innerClasses;
}

[System.Serializable]
public class InnerClass
{
	public int innerId;
	public string option;
}
