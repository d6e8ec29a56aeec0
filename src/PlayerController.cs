/*
 * Turns raw touches into player actions. Each frame, unless control is off or the game is paused,
 * touch phases feed a TouchRecorder. A held touch fires press-start or drag every frame, and a
 * release classifies the touch as a click, press end, drag end or flick. Each handler checks the
 * matching enabled flag and the player's state before asking Player, PlayerAction or
 * PlayerMovement to act.
 */
using System.Collections.Generic;
using Controller;
using Sirenix.OdinInspector;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public Player player;
    public PlayerAction playerAction;
    public PlayerMovement playerMovement;
    
    /// <summary>
    /// When this is false, Update ignores all input.
    /// </summary>
    [FoldoutGroup("Controls")]
    public bool hasControl = true;
    
    /// <summary>
    /// Odin's ShowIf hides these toggles in the inspector while hasControl is false. Each toggle
    /// gates one kind of action.
    /// </summary>
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool jumpEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool chargeEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool dashAttackEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool dashEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool moveEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool blockEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool attackEnabled;
    [FoldoutGroup("Controls")]
    [ShowIf("hasControl", true)]
    public bool resbakEnabled;
    
    public TouchRecorder recorder;

    // Start is called before the first frame update
    void Start()
    {
        // The recorder needs its list before the first Update uses it.
        recorder = new TouchRecorder();
        recorder.records = new List<TouchRecord>();
    }

    // Update is called once per frame
    void Update() {
        if(!hasControl) {
            return;
        }
        
        if (PauseButton.isPaused) {
            return;
        }
        
        HandleMobileTouches();
    }
    
    void HandleStandAloneTouches() {
        if (Input.GetMouseButtonDown(0)) {
            OnTouchStart(0, Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0)) {
            OnTouchEnd(0, Input.mousePosition);
        }
        if (Input.GetMouseButton(0)) {
            OnTouchStay(0, Input.mousePosition);
        }
    }

    void HandleMobileTouches() {
        for (int i = 0; i < Input.touches.Length; i++) {
            if(i >= GlobalConstants.MAX_TOUCH_HANDLED) {
                return; // this does not handle more than max touch
            }
            
            if (Input.touches[i].phase == TouchPhase.Began) {
                OnTouchStart(Input.touches[i].fingerId, Input.touches[i].position);
            }
            
            if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled) {
                OnTouchEnd(Input.touches[i].fingerId, Input.touches[i].position);
            }
            
            if (Input.touches[i].phase == TouchPhase.Stationary || Input.touches[i].phase == TouchPhase.Moved) {
                OnTouchStay(Input.touches[i].fingerId, Input.touches[i].position);
            }
        }
    }

    public void ResetTouchRecords() {
        recorder.records = new List<TouchRecord>();
    }
    
    void OnTouchStart(int id, Vector2 originPosition) {
        recorder.AddTouchRecord(id, originPosition);
    }
    /// <summary>
    /// The final position is recorded first, so the drag and hold tests include the last movement.
    /// No drag with a short hold is a click. No drag with a long hold is a press end. A drag with a
    /// long hold ends the drag and cancels any charge. A drag released within maxSwipeSpeed seconds
    /// is also a flick, which can fire together with the drag end. The record is removed last.
    /// </summary>
    void OnTouchEnd(int id, Vector2 position) {
        recorder.UpdateTouchRecord(id, position);
        
        TouchRecord record = recorder.GetTouchRecord(id);

        if (!record.HasDragged && !record.IsPress) {
            OnClick();
        }
        if (!record.HasDragged && record.IsPress) {
            OnPressEnd();
        }

        if (record.HasDragged && record.IsPress) {
            if(playerAction.isCharging) {
                OnPressCancelled();
            }
            OnDragEnd();
        }

        if (record.HasDragged && record.pressDuration <= GlobalSettings.maxSwipeSpeed) {
            OnFlick(record.GetDirection().normalized);
        }
        
        recorder.DeleteTouchRecord(id);
    }
    /// <summary>
    /// Runs every frame the touch is held, so press start repeats until charging begins, and drag
    /// sends the current offset from the anchor each frame.
    /// </summary>
    void OnTouchStay(int id, Vector2 position) {
        // update movement distance from origin
        recorder.UpdateTouchRecord(id, position);
        
        TouchRecord record = recorder.GetTouchRecord(id);

        if (record.IsPress && !record.HasDragged && !playerAction.isCharging) {
            OnPressStart();
        }
        if (record.HasDragged && record.IsPress) {
            OnDrag(record.GetDirection());
        }
    }
    
    void OnClick() {
        Debug.Log("ONCLICK!");
        
        // Input is blocked while the player is attacking, flinching, down, dead or airborne. The
        // other handlers use the same check.
        if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead ||playerMovement.isAirborne) {
            return;
        }

        // && evaluates left to right, so TryDashAttack runs only after dashing, the flag and
        // CanDash all pass. Otherwise a plain attack is tried.
        if (playerMovement.isDashing && dashAttackEnabled && playerAction.CanDash() && player.TryDashAttack()) {
            playerAction.DashAttack();
        }
        else if(attackEnabled && playerAction.CanAttack()) {
            playerAction.Attack();
        }
    }
    void OnPressStart() {
        if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead||playerMovement.isAirborne) {
            return;
        }

        // A charge starts only when the player is not already charging, charging is enabled, and
        // both TryStartChargeAttack and CanCharge agree.
        if(!playerAction.isCharging && chargeEnabled && player.TryStartChargeAttack() && playerAction.CanCharge()) {
            playerAction.StartCharge();
        }
    }
    void OnPressEnd() {
        if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead ||playerMovement.isAirborne) {
            return;
        }

        // A ready charge becomes a charge attack if the player allows it, and otherwise the last
        // attack. When no ready charge exists, a normal attack is tried.
        if(playerAction.isCharging && playerAction.isChargeReady) {
            if(player.TryChargeAttack()) {
                playerAction.ChargeAttack();
            }
            else if (attackEnabled && playerAction.CanAttack()) {
                playerAction.DoLastAttack();
            }
        }
        else if(attackEnabled && playerAction.CanAttack()) {
            playerAction.Attack();
        }
    }
    void OnPressCancelled() {
        playerAction.EndCharge();
    }
    void OnFlick(Vector2 direction) {
        if (playerAction.isAttacking || playerAction.isFlinching  || playerAction.isDown || playerAction.isDead ||playerMovement.isAirborne) {
            return;
        }

        // Up tries a jump attack first and falls back to a plain jump. Left or right tries a dodge
        // roll, facing the flick direction first. Other directions do nothing.
        Direction2D flickDirection = VectorToDirection2D.Convert(direction);
        if(flickDirection == Direction2D.UP) {
            if(jumpEnabled && playerAction.CanJumpAttack() && player.TryJumpAttack()) {
                playerAction.JumpAttack();
            }
            else if(jumpEnabled && playerAction.CanJump()) {
                playerMovement.Jump();
            }
        }

        if(flickDirection == Direction2D.LEFT || flickDirection == Direction2D.RIGHT) {
            if(dashEnabled && playerAction.CanDodgeRoll() && player.TryDodgeRoll()) {
                player.FaceDirection(direction);
                playerMovement.DodgeRoll();
            }
        }
    }
    void OnDrag(Vector2 direction) {
        if(playerAction.isAttacking ||playerAction.isFlinching || playerAction.isDown || playerAction.isDead||  playerMovement.isAirborne) {
            return;
        }

        // Facing and Run use the raw offset, so its length reaches Run unchanged. Any dash is
        // ended first.
        if(moveEnabled && playerMovement.CanMove()) {
            player.FaceDirection(direction);
            playerMovement.EndDash();
            playerMovement.Run(direction);
        }
    }
    /// <summary>
    /// The player returns to idle only when on the ground and movement is enabled.
    /// </summary>
    void OnDragEnd() {
        if(playerMovement.isAirborne) {
            return;
        }

        if(!moveEnabled) {
            return;
        }
        
        playerMovement.Idle();
    }

    /// <summary>
    /// Public entry for the special attack, guarded like the touch handlers.
    /// </summary>
    public void ActivateSpecial() {
        if(playerAction.isAttacking || playerAction.isFlinching ||playerAction.isDown || playerAction.isDead||playerMovement.isAirborne) {
            return;
        }

        if(player.TrySpecialAttack()) {
            playerAction.StartSpecial();
        }
    }
}
