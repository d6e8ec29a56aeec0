using UnityEngine;

/// <summary>
/// Tuning values shared by the battle scripts. Touch values are in screen pixels and seconds.
/// </summary>
public static class GlobalSettings
{
    /// <summary>
    /// A touch that moves farther than this from its origin has dragged; closer, it is a tap or a
    /// press.
    /// </summary>
    public static float pressError = 40f;

    /// <summary>
    /// A touch held this long is a press (a still press starts the charge).
    /// </summary>
    public static float minChargeStart = 0.2f;

    /// <summary>
    /// A drag released within this time is a flick.
    /// </summary>
    public static float maxSwipeSpeed = 0.3f;

    /// <summary>
    /// In DYNAMIC anchoring, a touch's origin is kept within this distance of the finger.
    /// </summary>
    public static float maxAnchorClamp = 150f;
    public static ControllerAnchorType controllerAnchorType = ControllerAnchorType.DYNAMIC;

    /// <summary>
    /// The tap combo goes back to its first attack when no attack follows within this time of the
    /// last one's start, so it must be longer than the attack clips.
    /// </summary>
    public static float comboMaxTime = 1f;
    public static float enemyFlinchingTime = 0.5f;

    /// <summary>
    /// Pull of FakeForce objects (coins), in units per frame per second.
    /// </summary>
    public static Vector2 gravity = new Vector2(0f, 0.6f);

    /// <summary>
    /// The physics layer of the stage's obstacles; obstacleMask is its layer mask.
    /// </summary>
    public static int obstacleLayer = 8;
    public static int obstacleMask = 1 << obstacleLayer;

    /// <summary>
    /// Duration of a section transition: half of it fading out, half fading back in.
    /// </summary>
    public static float transitionSpeed = 1f;
}
