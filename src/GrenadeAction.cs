/*
 * An enemy that fights by carrying a grenade. It can use the basic attack only with empty hands
 * and the special only while holding a grenade. The special plays an item charge and throws the
 * grenade after that clip's length. Whenever the grenade is dropped (thrown or shaken loose by a
 * grab) it is armed and one special charge is spent. On regeneration the stock is set to one and a
 * new grenade is made and equipped if the hands are empty.
 */
using UnityEngine;

public class GrenadeAction : EnemyAction
{
    public AnimationClip itemChargeClip;

    public Grenade grenadePrefab;

    public AttackHitValues dropItemHitValues;

    private void Start() {
        // Equips a grenade from the start, so the special is available at once.
        TryCreateGrenade();
    }

    public override bool CanAttack() {
        bool canAttack = false;

        if (base.CanAttack()) {
            canAttack = !character.hasItem;
        }

        return canAttack;
    }

    public override bool CanUseSpecialAttack() {
        bool canAttack = false;

        if (base.CanUseSpecialAttack()) {
            canAttack = character.hasItem;
        }

        return canAttack;
    }

    public override void StartSpecial() {
        StartChargeItem();
        // Invoke calls ThrowItem by name once the charge clip's length has passed.
        Invoke("ThrowItem", itemChargeClip.length);
    }

    public override void StartChargeItem() {
        attackTimer = itemChargeClip.length;
        animationController.StartCharge();
    }

    public override void OnSpecialAttackCountGenerated() {
        base.OnSpecialAttackCountGenerated();
        // Sets the refilled stock to one, whatever maxSpecialAttackCount is.
        specialAttackCount = 1;
        TryCreateGrenade();
    }

    public void TryCreateGrenade() {
        if (character.hasItem) { return; }

        Grenade grenade = Instantiate<Grenade>(grenadePrefab);
        grenade.throwerCharacter = character;
        EquipItem(grenade);
    }

    public void EquipItem(Item item) {
        character.item = item;
        character.SetPickedUpItem();

        // Holds the attack state for the pick-up clip, so a new grenade cannot be used mid
        // pick-up.
        attackTimer = actionClips.pickUpClip.length;
        animationController.TriggerPickUp();
    }

    public override void DropItem() {
        // Requires the held item to be a Grenade. It is dropped at dropItemHitValues' origin,
        // mirrored by facing, then moved under the active section when there is one, armed, and
        // one special charge is spent.
        Grenade grenade = (Grenade)character.item;
        Vector3 offset = dropItemHitValues.GetWorldOrigin(transform.position, character.isFlipped);
        character.item.OnItemDropped(offset);
        character.item = null;

        Section curSection = Section.GetActiveSection();

        if (curSection != null) {
            grenade.transform.parent = curSection.transform;
        }

        animationController.TriggerDropItem();
        ActivateBomb(grenade);

        ReduceSpecialAttackCount();
    }

    public override void ThrowItem() {
        EndCharge();

        // The base throw drops the grenade through DropItem, which arms it and spends the charge.
        base.ThrowItem();
    }



    public override void EndCharge() {
        isCharging = false;
        isChargeReady = false;
        animationController.EndCharge();
    }

    void ActivateBomb(Grenade grenade) {
        if (grenade != null) {
            grenade.Activate();
        }
    }

    /// <summary>
    /// Dropping first means a grabbed enemy loses its grenade, armed, before the grab state is
    /// applied.
    /// </summary>
    public override void OnBeingGrabbed(Character grabber) {
        if (character.hasItem) {
            DropItem();
        }

        base.OnBeingGrabbed(grabber);
    }
}
