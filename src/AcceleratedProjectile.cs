/*
 * Drives a 2D rigidbody with a velocity equal to the stored direction vector, whose length the
 * Lerp coroutine ramps from startSpeed to endSpeed over lerpDuration seconds after Launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcceleratedProjectile : MonoBehaviour
{
    public Rigidbody2D rb;
    public Vector2 direction;
    public float startSpeed = 1;
    public float endSpeed = 2;
    public float lerpDuration = 1;

    // Start is called before the first frame update
    void Start()
    {
        Launch(Vector2.right);
    }

    public void Launch(Vector2 launchDirection)
    {
        direction = launchDirection;
        StartCoroutine(Lerp());
    }

    private void FixedUpdate()
    {
        rb.velocity = direction;
    }

    IEnumerator Lerp()
    {
        float lerpValue = 0;
        while (lerpValue < 1)
        {
            // Mathf.Lerp clamps its factor, so an overshoot on the last step still gives endSpeed;
            // with the defaults and 0.5 s frames the speed goes 1.5, then 2.
            lerpValue += Time.deltaTime / lerpDuration;
            float lerpSpeed = Mathf.Lerp(startSpeed, endSpeed, lerpValue);
            direction = direction.normalized * lerpSpeed;
            yield return new WaitForEndOfFrame();
        }
    }
}
