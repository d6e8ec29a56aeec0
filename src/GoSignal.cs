/*
 * Static calls show or hide the signal object of the most recently awakened GoSignal.
 */
using UnityEngine;

public class GoSignal : MonoBehaviour {
    private static GoSignal instance;
    public GameObject signal;

    private void Awake () {
        instance = this;
    }

    public static void Enable () {
        instance.signal.SetActive(true);
    }

    public static void Disable () {
        instance.signal.SetActive(false);
    }
}
