/*
 * Hides a notification by clearing its animator's visible flag.
 */
using UnityEngine;

public class Notif : MonoBehaviour
{
    public Animator notifAnimator;

    public void Hide()
    {
        notifAnimator.SetBool("visible", false);
    }
}
