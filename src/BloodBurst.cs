/*
 * Drives a beam attack that stretches from a start point, holds near a maximum length while it
 * lasts, then retracts and deactivates itself. StartBeam resets length, lifetime, facing and ring
 * before activating the object, and Update then runs a growing phase followed by a shrinking
 * phase. EndBeam switches between the phases and tells the caster's action that the special has
 * ended. DetectCollision hits targets with a hit box sized to the beam's current length.
 */
using UnityEngine;

public class BloodBurst : MonoBehaviour
{
    public Vector2 beamGrowth = new Vector2(1, 0);
    public Character casterCharacter;
    public SpriteRenderer beamSprite;
    public Transform beamHead;
    public Transform beamRing;
    public AttackHitValues attackHitValues;
    public float maxXLenght = 20;
    public float resetXLength = 5;
    public float duration = 5;
    public bool isGrowing = true;
    Direction2D beamDirection;
    Vector3 ringInitialOffset;

    private float timeToLive;

    void Start()
    {
        ringInitialOffset = beamRing.localPosition;
    }

    void Update()
    {
        if (isGrowing)
        {
            UpdateBeamEffectsPosition();

            beamSprite.size += Time.deltaTime * beamGrowth;
            // Length is allowed to overshoot before snapping back: with maxXLenght 20 and
            // resetXLength 5, once size.x passes 25 it drops to 20, so it cycles between 20 and 25
            // until time runs out.
            if (beamSprite.size.x > maxXLenght + resetXLength)
            {
                SetToMaxLength();
            }

            timeToLive -= Time.deltaTime;
            if (timeToLive <= 0)
            {
                EndBeam();
            }
        }
        else
        {
            // While retracting, the origin moves toward the tip by as much as the length shrinks,
            // and the move is negated for LEFT, so the tail pulls in and the far end stays where
            // it was.
            float beamMovement = Time.deltaTime * beamGrowth.x;
            if (beamDirection == Direction2D.LEFT)
                beamMovement *= -1;

            transform.position += new Vector3(beamMovement, 0, 0);
            beamSprite.size -= Time.deltaTime * beamGrowth;

            if (beamSprite.size.x <= 0)
            {
                Disable();
            }
        }
    }

    public void UpdateBeamEffectsPosition()
    {
        // The head sits at the sprite's current length along local x and keeps its own z.
        this.beamHead.localPosition = beamSprite.transform.localPosition + new Vector3(beamSprite.size.x, 0, beamHead.localPosition.z);
        this.beamRing.localPosition = this.ringInitialOffset;
    }

    public void SetToMaxLength()
    {
        this.beamSprite.size = new Vector2(this.maxXLenght, this.beamSprite.size.y);
    }

    public void SetScale()
    {
        this.transform.localScale = new Vector3(1, 1, 1);

        if (this.beamDirection == Direction2D.LEFT)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void StartBeam(Vector3 startPosition, Direction2D direction)
    {
        isGrowing = true;
        this.beamDirection = direction;
        this.transform.position = startPosition;
        // Only the width is cleared, so every beam starts from zero length and keeps its height.
        this.beamSprite.size = new Vector2(0, beamSprite.size.y);
        this.timeToLive = duration;
        this.SetScale();
        this.beamRing.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void EndBeam()
    {
        isGrowing = false;
        beamRing.gameObject.SetActive(false);
        // The cast throws if the caster's action is not a LuwanAction.
        LuwanAction luwanAction = (LuwanAction)casterCharacter.action;
        luwanAction.EndSpecial();
    }

    public void DetectCollision()
    {
        // Lets callers invoke this on every check without tracking whether a beam is out.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        HitBox[] hitboxes = this.GetHitBoxes();
        // Damage comes from the configured values, while the hit boxes use the copy resized to the
        // beam's length.
        var damage = this.casterCharacter.GetDamage(this.attackHitValues.powerPercentage);
        this.casterCharacter.action.HitTargets(hitboxes, damage, this.attackHitValues, false);
    }

    HitBox[] GetHitBoxes()
    {
        AttackHitValues beamHitValues = this.GetBeamHitValues();
        HitBox[] hitboxes = HitBox.GetHitBoxes(beamHitValues, this.transform, this.IsBeamFlipped(), true, false);
        return hitboxes;
    }

    bool IsBeamFlipped()
    {
        bool isFlipped = false;
        if (this.beamDirection == Direction2D.LEFT)
        {
            isFlipped = true;
        }
        return isFlipped;
    }

    private AttackHitValues GetBeamHitValues()
    {
        var beamHitValues = this.attackHitValues;
        beamHitValues.attackHitSize = new Vector2(this.beamSprite.size.x, beamHitValues.attackHitSize.y);
        // The offset is half the length, so a beam 20 long gets an offset of 10.
        beamHitValues.rightFacingOffset = this.beamSprite.size.x / 2;
        return beamHitValues;
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
