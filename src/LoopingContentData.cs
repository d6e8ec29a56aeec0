using UnityEngine;

/// <summary>
/// The data asset behind one entry of a looping scroll view (ScalingScrollView, ScalingContent);
/// CharacterSelectData is the one kind used.
/// </summary>
public class LoopingContentData : ScriptableObject
{
}
