/*
 * Player action that throws punch projectiles, times an invulnerable special, swaps in from the
 * camera edge and applies its own hit rule. TryHit scales the damage and asks the hitbox to take
 * it. On success it records the combo and the damage, then picks a knock-up curve based on the
 * combo stage and whether the target is airborne.
 */
using System.Collections;
using UnityEngine;

public class MayorAction : PlayerAction {
    public SecondHandSmoke[] punches;

    [Sirenix.OdinInspector.TabGroup("Animations")]
    [Tooltip("do not include the looping animation clip")]
    public MultiAnimationClipModifier mClipSpecialAttack;
    
    public void InstantiatePunch(MayorPunchType punchType) {
        // The enum value indexes punches, so the array order must match MayorPunchType.
        SecondHandSmoke newObject = Instantiate(punches[(int) punchType]);
        Direction2D newDirection = character.GetFacingDirection();
        newObject.casterCharacter = this.character;
        ThrownObject.TryThrow(newObject.gameObject, newDirection, character, this.character.hitBox);
    }

    public override void StartSpecial() {
        ResetEndSpecial();
        // Invulnerability and attackTimer use the (0, 3) length, while EndSpecial is scheduled
        // after the (0, 2) length.
        attackTimer = this.mClipSpecialAttack.GetModifiedLength(0, 3);
        SetInvulnerableTimer(attackTimer);
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.mClipSpecialAttack.GetModifiedLength(0, 2);
        Invoke("EndSpecial", animationLength);
    }

    #region Swap

    private Vector3 targetSwapPosition;
    private Direction2D swapfacingDirection;
    private Vector3 swapStartPosition;
    public float swapLerpDuration = 0.5f;
    /// <summary>
    /// The character is placed at the camera edge behind its facing side, at the outgoing player's
    /// height, then lerped to that player's position.
    /// </summary>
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
        while (transform.position != targetSwapPosition) {
            transform.position = Vector3.Lerp(swapStartPosition, targetSwapPosition, this.lerpValue);
            // lerpValue rises by deltaTime / swapLerpDuration, so the 0.5 s default adds 2 per
            // second of frames.
            lerpValue += (1f / swapLerpDuration) * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("POSITION REACHED!");
        OnSwapInEnd();
    }

    #endregion

    public override void OnSwapInEnd() {
        base.OnSwapInEnd();
        DashAttack();
        SetInvulnerableTimer(actionClips.dashAttackClip.length);
    }

    public override bool TryHit(HitBox hitbox, int damage, AttackHitValues hitValues, bool canBeBlocked = true) {

        // Cat system stat totals are passed through to ReceiveDamage together with the damage.
        float efctUp = Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.EFCT_UP);
        float weakDown = Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.WEAK_DOWN);
        // Crit is applied before the airborne adjustment, and the final value is the one that gets
        // registered.
        damage = ApplyCrit(damage);
        damage = CheckAirborneDamage(hitValues, hitbox, damage);
        bool isDamage = hitbox.ReceiveDamage(damage, this.character, this.transform, canBeBlocked,
            hitValues.onHitEffect, efctUp, weakDown);
        if (isDamage) {
            ComboManager.RegisterCombo();
            RegisterDamageDealtEvent(damage);
            // A hitbox without a character stops here after registering damage; a kill records the
            // element and skips knock-up.
            if (hitbox.character == null) {
                return isDamage;
            }
            if (hitbox.character.action.isDead) {
                RegisterEnemyKillType(hitbox.character.element);
                return isDamage;
            }

            // Combo finishers and charge hits launch grounded targets with the initial curve and
            // airborne ones with the finisher curve, and charge hits pass isAbsolute true. Other
            // hits only sustain targets that are already airborne.
            if (this.IsLastAttackOfCombo(hitValues)) {

                if (hitbox.character != null) {
                    if (!hitbox.character.movement.isAirborne) {
                         hitbox.character.action.KnockUp(this.knockUpInitialCurve);
                    } else {
                        hitbox.character.action.KnockUp(this.knockUpFinisherCurve);
                    }
                }
            } else if (hitValues.attackType == AttackType.CHARGE) {
                if (hitbox.character != null) {
                    if (!hitbox.character.movement.isAirborne) {
                        hitbox.character.action.KnockUp(this.knockUpInitialCurve, true);
                    } else {
                        hitbox.character.action.KnockUp(this.knockUpFinisherCurve, true);
                    }
                }
            } else {
                if (hitbox.character != null && hitbox.character.movement.isAirborne) {
                    hitbox.character.action.KnockUp(this.knockUpSustainCurve);
                }
            }


        }

        // The choice of knock-up does not change the result, which is only whether the hitbox
        // reported damage.
        return isDamage;
    }
}
