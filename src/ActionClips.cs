/*
 * A serializable set of animation clips for one character. CharacterAction and its subclasses read
 * clip lengths and durations from it to set their attack and down timers.
 */
using UnityEngine;

[System.Serializable]
public class ActionClips
{
    public AnimationClip[] attackClips;
    public AnimationClip itemAttackClip;
    public AnimationClip jumpAttackClip;
    public AnimationClip chargeAttackClip;
    public AnimationClip dashAttackClip;
    public AnimationClip grabAttackClip;
    public AnimationClip grabThrowClip;
    public AnimationClip pickUpClip;
    public AnimationClip throwItemClip;
    public AnimationClip getUpClip;

    public AnimationClipModifier mDownClip;
}
