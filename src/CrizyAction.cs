/*
 * Player action that spawns fan projectiles and times its special attack. LaunchFan and
 * CreateTwister share one spawner, and StartSpecial sets the attack timer and schedules EndSpecial
 * through ResetEndSpecial.
 */
using UnityEngine;

public class CrizyAction : PlayerAction {

    public CrizyFanAccelerated crizyFan;
    public CrizyFanAccelerated twister;

    public MultiAnimationClipModifier mClipSpecialAttack;


    public void LaunchFan() {
        InstantiateCrizyFan(crizyFan);
    }

    public void CreateTwister() {

        InstantiateCrizyFan(twister);
    }

    /// <summary>
    /// Spawns a copy one unit to the facing side (x is -1 when flipped) and launches it in the same
    /// direction.
    /// </summary>
    private void InstantiateCrizyFan(CrizyFanAccelerated fan) {
        float x = 1f;
        if (character.isFlipped) {
            x = -1f;
        }

        CrizyFanAccelerated newObject = Instantiate(fan);
        newObject.transform.position = transform.position + Vector3.right * x;
        newObject.casterCharacter = this.character;
        newObject.Launch(Vector2.right * x);
    }

    public override void StartSpecial() {
        ResetEndSpecial();
        attackTimer = mClipSpecialAttack.GetModifiedLength(); 
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        // Cancelling first leaves only one pending EndSpecial when the special restarts.
        CancelInvoke("EndSpecial");
        float animationLength = this.mClipSpecialAttack.GetModifiedLength( 0, 2);
        Invoke("EndSpecial", animationLength);
    }
}
