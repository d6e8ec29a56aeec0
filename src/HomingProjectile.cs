/*
 * Flies at a constant speed while turning toward targetPosition. Update rotates the stored heading
 * by a limited angle step per frame, and FixedUpdate sets the rigidbody velocity to that heading
 * normalized times speed. currentAngle carries the heading in degrees between frames.
 */
using UnityEngine;

public class HomingProjectile : MonoBehaviour
{
    public Vector2 targetPosition;
    public Vector2 direction;
    public float currentAngle;
    public Rigidbody2D rb;

    [Tooltip("Degree rotation per sec")]
    public float rotationSpeed = 30f;
    public float speed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        Launch(Vector2.right);
    }

    // Update is called once per frame
    void Update()
    {
        RotateToTarget();
    }

    private void FixedUpdate()
    {
        SetRBVelocity();
    }

    public void Launch(Vector2 initialDirection)
    {
        direction = initialDirection;
        currentAngle = VectorRotationHelper.GetRotation(direction);
    }

    protected void SetRBVelocity()
    {
        rb.velocity = direction.normalized * speed;
    }

    protected void RotateToTarget()
    {
        Vector2 direction = targetPosition - (Vector2)transform.position;
        float requestedAngleInDegrees = VectorRotationHelper.GetRotation(direction);
        // The step allowed is rotationSpeed times deltaTime, so 30 degrees per second at 0.02 s
        // frames gives 0.6 degrees.
        float angle = VectorRotationHelper.MoveTowards(currentAngle, requestedAngleInDegrees, rotationSpeed * Time.deltaTime);
        this.direction = VectorRotationHelper.GetDirection(angle);
        currentAngle = angle;
    }
}
