/*
 * Fakes a bouncing arc on local height. Each unpaused frame the object moves by activeForce, and
 * gravity times weight is subtracted. When local y falls below zero the object is put back on the
 * ground, damped by drag, and its vertical part is reversed and scaled by bouncyness.
 */
using UnityEngine;

public class FakeForce : MonoBehaviour
{
    public Vector2 initialForce;

    [Range(0f, 1f)]
    public float bouncyness;

    private Vector2 activeForce;

    [Range(0f, 1f)]
    public float drag = 0.5f;
    public float weight = 1f;

    // Start is called before the first frame update
    void Start()
    {
        activeForce += initialForce;
    }

    public void AddForce(Vector2 force)
    {
        activeForce += force;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale != 0)
        {
            ApplyForce();
        }
    }

    void ApplyForce()
    {
        if (transform.localPosition.y > 0 || activeForce.y > 0)
        {
            transform.position += (Vector3)activeForce;
            activeForce -= GlobalSettings.gravity * Time.deltaTime * weight;
        }
        if (transform.localPosition.y < 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0, 0);
            activeForce = activeForce * (1 - drag);
            // Example with drag 0.5 and bouncyness 0.5: (0.2, -0.5) becomes (0.1, -0.25), then
            // (0.1, 0.125).
            activeForce = new Vector2(activeForce.x, -activeForce.y * bouncyness);
            if (activeForce.magnitude < 0.01f)
            {
                activeForce = Vector2.zero;
            }
        }
    }
}
