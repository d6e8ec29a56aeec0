/*
 * Player action with a beam special, a thrown charge attack and a swap-in entrance. On SwapIn the
 * character copies the outgoing player's flip and is placed at the camera edge behind its facing
 * direction, at the outgoing player's height. A coroutine then lerps it to the outgoing position
 * and ends with an invulnerable dash attack.
 */
using System.Collections;
using UnityEngine;

public class LuwanAction : PlayerAction {
    public BloodBurst bloodBurst;
    public SecondHandSmoke secondHandSmoke;

    [Sirenix.OdinInspector.TabGroup("Animations")]
    [Tooltip("do not include the looping animation clip")]
    public AnimationClip [] specialAttackClips;
    
    public override void StartSpecial() {
        // The attack timer spans all listed clips plus the beam's duration.
        attackTimer = GetSpecialAttackTotalDuration() + this.bloodBurst.duration;
        base.StartSpecial();
    }

    public float GetSpecialAttackTotalDuration() {
        float total = 0;

        // Null entries are skipped: clips of 0.4 s and 0.6 s with a null between them give 1.0.
        for (int i = 0; i < specialAttackClips.Length; i++) {
            if (specialAttackClips[i] != null) {
                total += specialAttackClips[i].length;
            }
        }
        return total;
    }

    public void ActivateBloodBurst() {
        bloodBurst.casterCharacter = this.character;
        bloodBurst.StartBeam(transform.position, this.character.GetFacingDirection());
    }

    public override void ChargeAttack() {
        base.ChargeAttack();
        Direction2D newDirection = character.GetFacingDirection();
        secondHandSmoke.casterCharacter = this.character;
        ThrownObject.TryThrow(secondHandSmoke.gameObject, newDirection, character, this.character.hitBox );
    }

    public override void CancelChargeEffect() {
        // The cast is unchecked, so the animation controller must be a LuwanAnimationController.
        LuwanAnimationController animator = (LuwanAnimationController) animationController;
        animator.DisableChargeReadyEffect();
    }

    private Vector3 targetSwapPosition;
    private Direction2D swapfacingDirection;
    private Vector3 swapStartPosition;
    public float swapLerpDuration = 0.5f;
    public override void SwapIn(Player swapOutPlayer) {
        
        base.SwapIn(swapOutPlayer);

        this.character.isFlipped = swapOutPlayer.isFlipped;

        this.swapfacingDirection = swapOutPlayer.GetFacingDirection();
        targetSwapPosition = swapOutPlayer.transform.position;
        SetStartSwapPosition();

        StartCoroutine(SwapIn());
    }

    private void SetStartSwapPosition() {
        float cameraX = CameraBoundsController.instance.transform.position.x;
        float cameraXSize = CameraBoundsController.instance.GetSize().x;

        // Example: a camera at x 10 with width 16 starts a right-facing swap at x 2 and a
        // left-facing one at x 18.
        float x = cameraX - cameraXSize / 2f;

        if (swapfacingDirection == Direction2D.LEFT) {
            x = cameraX + cameraXSize / 2f;
        }

        swapStartPosition = new Vector3(x, targetSwapPosition.y);
        this.character.SetNewPosition(swapStartPosition);
    }

    private float lerpValue;
    private IEnumerator SwapIn() {
        lerpValue = 0;
        // The loop stops once lerpValue reaches 1, because Vector3.Lerp clamps t and lands on the
        // target; at the 0.5 s default this takes about half a second.
        while (transform.position != targetSwapPosition) {
            transform.position = Vector3.Lerp(swapStartPosition, targetSwapPosition, this.lerpValue);
            lerpValue += (1f / swapLerpDuration) * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("POSITION REACHED!");
        OnSwapInEnd();
    }

    public override void OnSwapInEnd() {
        base.OnSwapInEnd();
        DashAttack();
        SetInvulnerableTimer(actionClips.dashAttackClip.length);
    }
}
