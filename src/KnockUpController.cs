/*
 * Drives a knock-up. A coroutine walks a cloned Bezier curve over its duration and writes the
 * curve's height into knockUpTransform's local y, while optional continuous movement pushes the
 * character horizontally. OnInterrupted sets a pause that freezes both the curve progress and the
 * push. OnKnockUpEnd clears the state and then either plays the death animation or downs the
 * character. CheckContinuousMovement adds acceleration by fixedDeltaTime on each call.
 */
using System.Collections;
using UnityEngine;

public class KnockUpController : MonoBehaviour {
    public Character character;
    public AnimationController animationController;
    public BezeirCurve knockUpCurve;
    public Transform knockUpTransform;
    public BezeirCurve activeCurve;

    [HideInInspector] public bool isActive = false;

    private float totalAcceleration;

    private float currentTime;

    private float pauseTimer = 0;

    public bool isInvulnerableWhileKnockUp = false;

    [HideInInspector]
    public ContinuousMovementData activeContinuousMovement = null;
    
    private void Start() {
        
    }

    /// <summary>
    /// Ignored when the component is disabled, the curve has no data or the character is dead.
    /// Otherwise it drops any movement destination and restarts the coroutine from time zero.
    /// </summary>
    public void KnockUp() {
        if (!this.enabled) {
            return;
        }

        if (knockUpCurve.data == null) {
            return;
        }
        
        if (character.action.isDead) {
            return;
        }
        isActive = true;
        character.movement.targetMovementDestination = null;

        StopCoroutine("IEMoveToCurve");
        StartCoroutine("IEMoveToCurve");
    }

    public void SetContinuousMovement(ContinuousMovementData continuousMovement) {
        activeContinuousMovement = continuousMovement;
        totalAcceleration = 0;
    }

    private void SetInvulnerable() {
        if (isInvulnerableWhileKnockUp) {
            character.action.SetInvulnerableTimer(activeCurve.knockUpDuration);
        }
    }

    public void CheckContinuousMovement() {

        if (pauseTimer > 0) {
            return;
        }

        if (!isActive) {
            return;
        }

        if (activeContinuousMovement != null) {

            // Speed grows linearly with each call: speed 2 and acceleration 4 give 2.08 after one
            // 0.02 s step. It is negated once when facing left and again when not moving toward
            // the facing direction.
            totalAcceleration += Time.fixedDeltaTime * activeContinuousMovement.acceleration;
            float speed = activeContinuousMovement.speed + totalAcceleration;
            if (character.GetFacingDirection() == Direction2D.LEFT) {
                speed *= -1;
            }

            if (!activeContinuousMovement.isTowardFacingDirection) {
                speed *= -1;
            }

            character.movement.MoveHorizontally(speed);
        }
    }

    /// <summary>
    /// Rewrites the clone's first control point so the curve starts at the transform's current
    /// height, with x fixed at 0.
    /// </summary>
    private void SetActiveCurveStartPoint() {
        Vector2 start = new Vector2(0,knockUpTransform.localPosition.y);
        activeCurve.data.points[0] = start;

        if (start.y < 0) {
            Debug.Log("Curve start is negative.");
        }
    }

    public void OnInterrupted() {
        if (isActive) {
            pauseTimer = activeCurve.pauseDuration;
        }
    }

    public void OnKnockUpEnd() {
        isActive = false;
        StopCoroutine("IEMoveToCurve");
        this.animationController.SetKnockUpTimer(0);
        activeContinuousMovement = null;
        if (character.action.isDead) {
            character.movement.Idle();
            character.action.animationController.TriggerDeath();
        } else {
            character.action.Down(true);
        }

    }

    /// <summary>
    /// Checking also spends the pause, so pauseDuration runs down only as the coroutine's frames
    /// pass.
    /// </summary>
    private bool IsPaused() {
        bool result = false;
        if (pauseTimer > 0) {
            result = true;
            pauseTimer -= Time.deltaTime;
        }

        return result;
    }

    private IEnumerator IEMoveToCurve() {
        currentTime = 0;
        activeCurve = knockUpCurve.Clone();
        SetInvulnerable();
        SetContinuousMovement(activeCurve.movementData);

        SetActiveCurveStartPoint();
        // The loop ends when the duration elapses or when isActive is cleared elsewhere, and
        // OnKnockUpEnd then runs.
        while (currentTime < activeCurve.knockUpDuration && isActive) {
            yield return new WaitForEndOfFrame();

            if (IsPaused()) {
                continue;
            }
            this.animationController.SetKnockUpTimer(currentTime);
            currentTime += Time.deltaTime;
            // Progress is normalized for GetPosition and can pass 1 slightly on the last frame.
            SetKnockUpTransform(currentTime / activeCurve.knockUpDuration);  
        }

        OnKnockUpEnd();
    }

    private void SetKnockUpTransform(float time) {
        if (knockUpTransform == null) {
            return;
        }
        Vector2 v = new Vector2(knockUpTransform.localPosition.x, activeCurve.GetPosition(time).y);
        knockUpTransform.localPosition = v;
    }
    
}
