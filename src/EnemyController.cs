/*
 * Drives a melee enemy that seeks an attack slot beside the current player and fights from it.
 * Update calls Act while the enemy has control and is alive. Act counts down a decision timer,
 * keeps the target on the player in control, and calls Decide when the timer runs out. Decide
 * branches on state: IDLE picks a slot, MOVING walks toward it through intermediate points,
 * ROAMING wanders while both slots are held, and ENGAGED attacks. Points go to CharacterMovement
 * as run destinations, and hit-box probes detect other enemies.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class EnemyController : MonoBehaviour
{
    [FoldoutGroup("Assigned Components")]
    public Enemy enemy;
    [FoldoutGroup("Assigned Components")]
    public EnemyAction enemyAction;
    [FoldoutGroup("Assigned Components")]
    public CharacterMovement enemyMovement;
    [FoldoutGroup("Assigned Components")]
    public BoxCollider2D characterBounds;

    [FoldoutGroup("Dynamic Values")]
    public Character targetCharacter;
    [FoldoutGroup("Dynamic Values")]
    public bool showMovementValues;
    [FoldoutGroup("Dynamic Values")]
    [ShowIf("showMovementValues")]
    public Vector3 targetPoint;
    [FoldoutGroup("Dynamic Values")]
    [ShowIf("showMovementValues")]
    public Vector3 targetSlotPosition;
    [FoldoutGroup("Dynamic Values")]
    [ShowIf("showMovementValues")]
    public Vector3 targetPosition;

    /// <summary>
    /// Hit-box shape placed at the target character to locate the two attack slots and find enemies
    /// already in them; the side is mirrored by passing !rightSide.
    /// </summary>
    public AttackHitValues attackSlotHitValues;

    [Tooltip("Uses rightOffset as Direction offset for checking if other object is blocking us.")]
    public AttackHitValues stepHitValues;

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    private bool hasTargetMovement
    {
        get
        {
            return enemyMovement.targetMovementDestination != null;
        }
    }

    /// <summary>
    /// Seconds left before the next Decide; it only counts down while positive, and Decide runs
    /// once it is 0 or less.
    /// </summary>
    private float decisionTimer = 0;
    public bool hasControl = true;

    #region "Editable Fields"
    [FoldoutGroup("Custom Values")]
    public float visionRadius = 4;
    [FoldoutGroup("Custom Values")]
    [Range(0.5f, 2f)]
    public float xEngagingDistance = 1;
    [FoldoutGroup("Custom Values")]
    [Range(0.5f, 2f)]
    public float yEngagingDistance = 1;
    [FoldoutGroup("Custom Values")]
    [Range(0, 1f)]
    public float minDecisionTime = .1f;
    [FoldoutGroup("Custom Values")]
    [Range(0, 3f)]
    public float maxDecisionTime = 1f;
    [FoldoutGroup("Custom Values")]
    [Range(0, 3f)]
    [Tooltip("The brief pause once this enemy got to the engaging position, before begining attacks.")]
    public float engagingPause = .5f;
    #endregion

    #region "Unity Methods"
    void Start () {
		// Obstacle contacts reported by the movement component reroute this enemy through
		// OnObstacleCollided.
		enemyMovement.OnObstacleCollided += OnObstacleCollided;
    }
	
	void Update()
    {
        if (hasControl && !enemyAction.isDead)
        {
            Act();
        }        
    }
    #endregion

    void Act()
    {
        UpdateDecisionTimer();

        // A swapped-out or dead player is no longer fought: the player now in control is.
        if (targetCharacter != null && PlayerCharacterContainer.instance != null && targetCharacter != PlayerCharacterContainer.instance.currentPlayer)
        {
            SetTargetCharacter();
        }

        // With a target, decisions wait for the timer; without one, nothing is decided until the
        // player comes within visionRadius.
        if (targetCharacter != null)
        {
            if (CanDecide())
            {
                Decide();
            }            
        }
        else
        {
            if (IsPlayerInVisionRadius())
            {
                SetTargetCharacter();
            }
        }

        // Runs every frame, not only on decisions, so a closer enemy heading for the same point
        // stops this one at once.
        if ((enemy.state == EnemyState.MOVING || enemy.state == EnemyState.ROAMING))
        {
            if (IsGivingWayToFasterEnemy())
                Stop();
        }
    }

    #region "Target Methods" 
    void SetTargetCharacter()
    {
        if (PlayerCharacterContainer.instance == null)
            return;
        targetCharacter = PlayerCharacterContainer.instance.currentPlayer;
    }

    /// <summary>
    /// Inclusive 2D distance test: with visionRadius 4, a player exactly 4 units away counts as
    /// seen.
    /// </summary>
    bool IsPlayerInVisionRadius()
    {
        bool isIn = false;
        if (PlayerCharacterContainer.instance != null)
        {
            Player p = PlayerCharacterContainer.instance.currentPlayer;
            float dist = Vector2.Distance(p.transform.position, transform.position);
            if (dist <= visionRadius)
            {
                isIn = true;
            }
        }     
        return isIn;
    }
    #endregion

    #region "Decision Methods" 

    void UpdateDecisionTimer()
    {
        if (decisionTimer > 0)
        {
            decisionTimer -= Time.deltaTime;
        }
    }

    bool CanDecide()
    {
        if (decisionTimer <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A positive argument overrides. Otherwise a time still running is kept, and only an expired
    /// one is rerolled between minDecisionTime and maxDecisionTime, doubled while ROAMING (0.6
    /// becomes 1.2). StartEngage sets engagingPause before the decide methods call this, so that
    /// pause survives unless it is 0.
    /// </summary>
    void SetDecisionTimer(float newTime = -1)
    {
        if (newTime > 0)
        {
            decisionTimer = newTime;
        }

        if (decisionTimer <= 0)
        {
            decisionTimer = Random.Range(minDecisionTime, maxDecisionTime);
            //makes them wait longer if just picking random spots
            if (enemy.state == EnemyState.ROAMING)
                decisionTimer = decisionTimer * 2f;
        }
    }

    public virtual void Decide()
    {
        switch (enemy.state)
        {
            case EnemyState.IDLE:
                DecideIdleState();
                break;
            case EnemyState.MOVING:
                DecideMovingState();
                break;
            case EnemyState.ROAMING:
                DecideRoamingState();
                break;
            case EnemyState.ENGAGED:
                DecideEngagedState();
                break;
        }
    }

    public virtual void DecideIdleState()
    {
        // No timer is set here, so the state chosen (MOVING or ROAMING) is acted on in the next
        // frame.
        FindAvailableAttackSlot();
    }

    public virtual void DecideMovingState()
    {
        // Order matters. A target that has moved 1 unit or more since the slot was chosen sends
        // the enemy back to IDLE before range is checked, and a slot now held by an engaged enemy
        // also ends in IDLE.
        if (TargetHasChangedPosition(1))
        {
            Stop();
        }
        else if (CanChangeToEngagedMode())
        {
            StartEngage();
        }
        else if (CanStillOccupyTargetSlot())
        {
            Debug.Log("CAN OCCUPY");
            // A new point is planned only once the previous destination has been cleared; while
            // one is active, the enemy stops if a moving or roaming enemy stands on it.
            if (!hasTargetMovement)
            {
                FindNextPointToTargetPosition();
                MoveToTargetPoint();
            }
            else if (IsTargetPointTemporaryOccupied())
            {
                Stop();
            }
        }
        else
        {
            Stop();
        }

        SetDecisionTimer();
    }

    public virtual void DecideRoamingState()
    {
        // An enemy already in range engages where it is. If either slot has opened, it stops so
        // the next IDLE decision claims it. Otherwise it wanders only after its last destination
        // ends, and stays put if the new point has any enemy on it.
        if (CanChangeToEngagedMode())
        {
            StartEngage();
        }
        else if (CanOccupyOccupyAttackSlot(true) || CanOccupyOccupyAttackSlot(false))
        {
            Stop();
        }
        else if (!hasTargetMovement)
        {
            SetNextRoamingPoint();
            if (IsTargetPointTemporaryOccupied() || IsTargetPointOccupied())
            {
                Stop();
            }
            else
            {
                MoveToTargetPoint();
            }
        }


        SetDecisionTimer();
    }

    public virtual void DecideEngagedState()
    {
        // The special attack takes priority. In range but with a target that CanBeHit refuses, the
        // enemy stays ENGAGED and waits; out of range, or unable to attack, it drops to IDLE to
        // seek a slot again.
        if (enemyAction.CanUseSpecialAttack() && enemyAction.IsInSpecialAttackRange(targetCharacter))
        {
            if (targetCharacter.CanBeHit())
                enemyAction.StartSpecial();
        }
        else if (enemyAction.CanAttack() && enemyAction.IsInAttackRange(targetCharacter))
        {
            if (targetCharacter.CanBeHit())
                enemyAction.Attack();
        }
        else
        {
            enemy.state = EnemyState.IDLE;

        }

        SetDecisionTimer();
    }
    #endregion

    #region "Engaging Methods"

    public void FindAvailableAttackSlot()
    {
        // The slot on the enemy's own side is tried first, then the far one; with both held the
        // enemy falls back to ROAMING.
        bool isRightSide = IsInRightSideOfTarget();
        if (CanOccupyOccupyAttackSlot(isRightSide))
        {
            SetTargetAttackSlot(isRightSide);
        }
        else if (CanOccupyOccupyAttackSlot(!isRightSide))
        {
            SetTargetAttackSlot(!isRightSide);
        }
        else
        {
            enemy.state = EnemyState.ROAMING;
        }
    }

    public bool IsInRightSideOfTarget()
    {
        bool isRight = false;

        // Equal x, or no target, counts as the left side.
        if (targetCharacter != null)
        {
            if (targetCharacter.transform.position.x < transform.position.x)
            {
                isRight = true;
            }
        }

        return isRight;
    }

    /// <summary>
    /// Only other enemies in the ENGAGED state block a slot; this enemy, null entries and grabbed
    /// enemies are skipped, and enemies still walking toward the slot do not count.
    /// </summary>
    public bool CanOccupyOccupyAttackSlot(bool rightSide = true)
    {
        bool canOccupy = true;
        HitBox[] hitBoxes = HitBox.GetHitBoxes(attackSlotHitValues, targetCharacter.transform, !rightSide);
        Enemy[] enemies = HitBox.GetComponentsFromHitBoxes<Enemy>(hitBoxes);
        for (int i = 0; i < enemies.Length; i++)
        {

            if (enemies[i] != null && enemies[i] != enemy)
            {
                if (enemies[i].action.isGrabbed)
                    continue;
                if (enemies[i].state == EnemyState.ENGAGED)
                {
                    canOccupy = false;
                    break;
                }
            }
        }
        return canOccupy;
    }

    public virtual void SetTargetAttackSlot(bool rightSideSlot = true)
    {
        // The slot is kept within the area using this enemy's collider. The target's position is
        // recorded so TargetHasChangedPosition can measure how far it later moves.
        targetSlotPosition = GetAttackSlotPosition(attackSlotHitValues, rightSideSlot);
        targetPosition = targetCharacter.transform.position;
        targetSlotPosition = AreaBounds.ClampToBounds(targetSlotPosition, characterBounds,false);

        enemy.state = EnemyState.MOVING;
    }

    bool CanChangeToEngagedMode()
    {
        // The normal branch checks range only; CanAttack is tested later in DecideEngagedState.
        if (enemyAction.CanUseSpecialAttack() && enemyAction.IsInSpecialAttackRange(targetCharacter))
        {
            return true;
        }
        else if (enemyAction.IsInAttackRange(targetCharacter))
        {
            return true;
        }
        return false;
    }

    public bool TargetHasChangedPosition(float distance)
    {
        bool hasChanged = false;
        // Measured from the position recorded when the slot was chosen: from (0, 0) to (0.6, 0.8)
        // is 1.0, which meets a distance of 1.
        float dist = Vector2.Distance(targetCharacter.transform.position, targetPosition);
        if (dist >= distance)
        {
            hasChanged = true;
        }
        return hasChanged;
    }

    public bool IsGivingWayToFasterEnemy()
    {
        // Yields to an overlapping enemy whose destination is near this enemy's targetPoint
        // (threshold 1, per MovementDestination.IsPositionsNear) and which is closer to that
        // point. Enemies without a destination are ignored.
        Enemy[] collidingEnemies = GetCollidedRacingEnemies();
        for (int i = 0; i < collidingEnemies.Length; i++)
        {
            if (collidingEnemies[i].movement.targetMovementDestination == null)
            {
                continue;
            }

            if (MovementDestination.IsPositionsNear(collidingEnemies[i].movement.targetMovementDestination.targetDestination, targetPoint, 1))
            {
                if ( IsCloserToTargetPosition(collidingEnemies[i].transform.position, transform.position, targetPoint))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsTargetPointTemporaryOccupied()
    {
        HitBox[] hitBoxes = HitBox.GetHitBoxes(stepHitValues, targetPoint, enemy);
        Enemy[] enemies = HitBox.GetComponentsFromHitBoxes<Enemy>(hitBoxes);
        for (int i = 0; i < enemies.Length; i++)
        {

            // This enemy is skipped, and only MOVING or ROAMING enemies count as a temporary
            // block.
            if (enemies[i] == enemy)
                continue;

            if (enemies[i].state == EnemyState.MOVING || enemies[i].state == EnemyState.ROAMING)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any ENGAGED enemy in the step hit box at targetPoint marks the point as held.
    /// </summary>
    public bool IsTargetPointOccupied()
    {
        HitBox[] hitBoxes = HitBox.GetHitBoxes(stepHitValues, targetPoint, enemy);
        Enemy[] enemies = HitBox.GetComponentsFromHitBoxes<Enemy>(hitBoxes);

        for(int i = 0; i < enemies.Length; i++)
        {
            if(enemies[i].state == EnemyState.ENGAGED)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsCloserToTargetPosition(Vector2 pos1, Vector2 pos2, Vector2 targetPosition)
    {
        float dist1 = Vector2.Distance(pos1, targetPosition);
        float dist2 = Vector2.Distance(pos2, targetPosition);

        // Strictly closer: at equal distances neither of two enemies yields to the other.
        if (dist1 < dist2)
            return true;
        else
            return false;
    }

    public Enemy[] GetCollidedRacingEnemies()
    {

        HitBox[] hitBoxes = HitBox.GetHitBoxes(stepHitValues, transform.position, enemy);
        Enemy[] enemies = HitBox.GetComponentsFromHitBoxes<Enemy>(hitBoxes);
        return enemies;
    }

    public virtual void SetNextRoamingPoint()
    {
        // toCharDir points from the target to this enemy. Offsets lean toward the target: x from
        // −xEngagingDistance to 3× it, y from −half to 1.5× yEngagingDistance, negated when the
        // enemy is right of or above the target. Enemy x 5, target x 2, distance 1: x between 2
        // and 6.
        Vector2 toCharDir = transform.position - targetCharacter.transform.position;
        float tX = transform.position.x;
        float tY = transform.position.y;

        float xRange = Random.Range(-xEngagingDistance, xEngagingDistance * 3);
        float yRange = Random.Range(-yEngagingDistance / 2, yEngagingDistance * 1.5f);
        if (toCharDir.x > 0)
        {
            xRange *= -1;
        }

        if (toCharDir.y > 0)
        {
            yRange *= -1;
        }

        tX += xRange;
        tY += yRange;

        targetPoint = new Vector3(tX, tY, 0);
        targetPoint = AreaBounds.ClampToBounds(targetPoint, characterBounds, false);
    }

    public bool IsTargetSlotInRightSide()
    {
        bool isInright = false;
        // Strict comparison: a slot at the target's x counts as left.
        if (targetSlotPosition.x > targetCharacter.transform.position.x)
        {
            isInright = true;
        }
        return isInright;
    }

    public void FindNextPointToTargetPosition()
    {
        // When the slot lies across the target, the enemy first goes around it. It steps
        // vertically if it is level with the target, otherwise it heads just past the slot's outer
        // edge. On the slot's side it picks random points in the engaging box until inside, then
        // heads for the slot itself.
        if (TargetPositionIsAnotherSide())
        {

            if (GetAlignmentWithTarget() == TargetPositionAlignment.ALIGNED)
            {
                FindNextPointAlignedOtherSide();
            }
            else
            {
                FindNextPointOtherSide();
            }

        }
        else
        {
            if (!IsInEngagingBorder())
            {
                targetPoint = GetEngagingPoint();
            }
            else
            {
                targetPoint = targetSlotPosition;
            }
        }

        targetPoint = AreaBounds.ClampToBounds(targetPoint, characterBounds,false);
    }

    void FindNextPointAlignedOtherSide()
    {
        
        float tY = transform.position.y;
        float tX = transform.position.x;

        // Steps 1.2 to 2.5 units off the recorded target y, away from the enemy's side of the
        // area's origin: an enemy above the origin aims below the target. With no active area the
        // offset is zero, so the enemy aims above.
        Vector2 posInArea = GetPositionInActivePlayArea();
        float yDist = Random.Range(1.2f, 2.5f);
        if (posInArea.y > 0)
        {
            tY = targetPosition.y - yDist;
        }
        else
        {
            tY = targetPosition.y + yDist;
        }
        targetPoint = new Vector2(tX, tY);
    }
    
    void FindNextPointOtherSide()
    {

        bool isTargetInRight = IsTargetSlotInRightSide();
        float tY = transform.position.y;
        float xOffset = xEngagingDistance;
        if (!isTargetInRight)
        {
            xOffset *= -1;
        }

        // The point sits xEngagingDistance beyond the slot on the slot's own side, at the enemy's
        // current y: a right slot at x 3 with distance 1 gives x 4.
        float tX = targetSlotPosition.x + xOffset;
        targetPoint = new Vector2(tX, tY);
    }

    public bool IsInEngagingBorder()
    {
        bool isIn = false;
        Vector2 min = GetMinEngagingBorder();
        Vector2 max = GetMaxEngagingBorder();

        if (transform.position.x <= max.x && transform.position.x >= min.x)
        {
            if (transform.position.y <= max.y && transform.position.y >= min.y)
            {
                isIn = true;
            }
        }
        return isIn;
    }

    public Vector2 GetMinEngagingBorder()
    {
        // The box spans xEngagingDistance outward from the slot and yEngagingDistance toward the
        // enemy's vertical side. For a right slot at (3, 0) with both distances 1, an enemy above
        // gets min (3, 0) and max (4, 1); one below gets min y −1 and max y 0.
        bool isTargetSlotInRight = IsTargetSlotInRightSide();

        float xSlotPos = targetSlotPosition.x;
        if (!isTargetSlotInRight)
        {
            xSlotPos = targetSlotPosition.x - xEngagingDistance;
        }

        float yPos = targetSlotPosition.y;
        if (IsBelowTargetSlot())
        {
            yPos = targetSlotPosition.y - yEngagingDistance;
        }

        return new Vector2(xSlotPos, yPos);
    }

    public Vector2 GetMaxEngagingBorder()
    {

        bool isTargetSlotInRight = IsTargetSlotInRightSide();

        float xSlotPos = targetSlotPosition.x + xEngagingDistance;
        if (!isTargetSlotInRight)
        {
            xSlotPos = targetSlotPosition.x;
        }

        float yPos = targetSlotPosition.y + yEngagingDistance;
        if (IsBelowTargetSlot())
        {
            yPos = targetSlotPosition.y;
        }

        return new Vector2(xSlotPos, yPos);
    }

    public Vector2 GetEngagingPoint()
    {
        bool isTargetSlotInRight = IsTargetSlotInRightSide();

        Vector2 max = GetMaxEngagingBorder();
        Vector2 min = GetMinEngagingBorder();

        float xPoint = Random.Range(min.x, max.x);
        float yPoint = Random.Range(min.y, max.y);

        return new Vector2(xPoint, yPoint);
    }

    public bool IsBelowTargetSlot()
    {
        bool isBelow = false;
        if (transform.position.y < targetSlotPosition.y)
        {
            isBelow = true;
        }
        return isBelow;
    }

    public Vector2 GetPositionInActivePlayArea()
    {
        Vector2 pos = new Vector2();
        AreaBounds area = AreaBounds.GetActiveAreaBounds();
        if (area != null)
        {
            // Offset from the area's transform, or zero when no area is active.
            pos = transform.position - area.transform.position;
        }
        return pos;
    }

    void MoveToTargetPoint()
    {
        enemyMovement.SetTargetMovementDestination(targetPoint, MovementState.RUNNING);

        // Arrival is checked against targetSlotPosition, not the point just set, with a 0.05-unit
        // tolerance; when it is met, StartEngage stops the movement requested above.
        if (SlotReached())
        {
            Debug.Log("Target SLOT reached!");
            StartEngage();
        }
    }

    public void StartEngage()
    {
        // Stop must run first because it writes IDLE; the timer then holds engagingPause before
        // the first attack decision.
        Stop();
        decisionTimer = engagingPause;
        enemy.state = EnemyState.ENGAGED;
    }

    public void Stop()
    {
        enemyMovement.EndTargetMovementDestination();
        enemyMovement.animationController.SetToIdle();
        enemy.state = EnemyState.IDLE;
    }

    private bool TargetPositionIsAnotherSide()
    {
        return IsInRightSideOfTarget() != IsTargetSlotInRightSide();
    }

    public TargetPositionAlignment GetAlignmentWithTarget()
    {
        TargetPositionAlignment tPA;

        Vector2 pos1 = transform.position;
        Vector2 pos2 = targetCharacter.transform.position;
        float distY = Mathf.Abs(pos2.y - pos1.y);
        // Within 1 unit vertically counts as level; otherwise ABOVE or BELOW places the enemy
        // relative to the target's live position.
        if (distY < 1)
        {
            tPA = TargetPositionAlignment.ALIGNED;
        }
        else if (pos1.y > pos2.y)
        {
            tPA = TargetPositionAlignment.ABOVE;
        }
        else
        {
            tPA = TargetPositionAlignment.BELOW;
        }

        return tPA;
    }

    public bool CanStillOccupyTargetSlot()
    {
        bool canOccupySlot = true;

        bool isTargetSlotInRight = IsTargetSlotInRightSide();
        canOccupySlot = CanOccupyOccupyAttackSlot(isTargetSlotInRight);

        return canOccupySlot;
    }

    bool CanOccupyTargetPoint()
    {
        return false;
    }

    bool PointReached()
    {
        bool reached = false;
        if (Vector2.Distance(transform.position, targetPoint) <= 0)
        {
            reached = true;
        }
        return reached;
    }

    bool SlotReached()
    {
        bool reached=false;
        if (Vector2.Distance(transform.position, targetSlotPosition) <= 0.05f)
        {
            reached = true;
        }
        return reached;
    }
    #endregion

    public Vector3 GetAttackSlotPosition(AttackHitValues slotHitValues, bool rightSide = true)
    {
        Vector3 pos=new Vector3();
        if (targetCharacter != null)
        {
            // Mirrors the hit values to the left when rightSide is false; without a target the
            // slot is (0, 0, 0).
            pos = slotHitValues.GetWorldOrigin(targetCharacter.transform.position, !rightSide);
        }

        float x = 0;
        float y = 0;

        pos += new Vector3(x, y, 0);
        return pos;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
    }

    public void OnObstacleCollided(ContactPoint2D contactPoint)
    {
        // Builds a detour point. The contact point is pushed out along the contact normal by the
        // enemy's half width plus 0.1. It is then shifted along the perpendicular by
        // yEngagingDistance to 1.5× it, on a random side: the integer Random.Range(0, 2) gives 0
        // or 1, so side is −1 or +1.
        Vector2 dir = contactPoint.normal;
        Vector2 normal = new Vector2(dir.y, -dir.x);
        Vector2 toContact = contactPoint.point;
        toContact += dir*(enemyMovement.characterHalfWidth+ .1f) ;

        float sideOffset = Random.Range(yEngagingDistance, yEngagingDistance*1.5f);
        int side = (Random.Range(0, 2) * 2) - 1;
        toContact += (normal * sideOffset * side);
        targetPoint = toContact;
        MoveToTargetPoint();
        // Set last, so ROAMING replaces any ENGAGED state that MoveToTargetPoint may have entered.
        enemy.state = EnemyState.ROAMING;
    }
}
