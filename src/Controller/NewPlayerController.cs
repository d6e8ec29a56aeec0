/*
 * Turns a single pointer's gestures into player commands. A press starts a record in the
 * TouchRecorder, and each held frame updates it and may begin a charge or steer a run. On release
 * the drag and press flags classify the gesture as a tap, a press release, a flick or a drag end,
 * and then the record is dropped. Each handler first checks the action and movement state and its
 * per-action enable flag. Update does nothing while hasControl is off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Controller
{
    public class NewPlayerController : MonoBehaviour
    {
        public Player player;
        public PlayerAction playerAction;
        public CharacterMovement playerMovement;

        [FoldoutGroup("Controls")]
        public bool hasControl = true;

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

        /// <summary>
        /// Replaced in Start with an empty recorder, so any value assigned beforehand is not kept.
        /// </summary>
        public TouchRecorder recorder;

        void Start()
        {
            recorder = new TouchRecorder();
            recorder.records = new List<TouchRecord>();
        }
        void Update()
        {
            if (!hasControl)
                return;

            HandleMobileTouches();
        }

        /// <summary>
        /// Maps mouse button 0 to touch id 0. Start and held both fire on the press frame. On the
        /// release frame GetMouseButton is false, so the held handler never sees the record that
        /// OnTouchEnd has just deleted.
        /// </summary>
        void HandleStandAloneTouches()
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnTouchStart(0, Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                OnTouchEnd(0, Input.mousePosition);
            }

            if (Input.GetMouseButton(0))
            {
                OnTouchStay(0, Input.mousePosition);
            }
        }

        void HandleMobileTouches()
        {
        }

        /// <summary>
        /// Drops every record, including touches still in progress.
        /// </summary>
        public void ResetTouchRecords()
        {
            recorder.records = new List<TouchRecord>();
        }

        void OnTouchStart(int id, Vector2 originPosition)
        {
            recorder.AddTouchRecord(id, originPosition);
        }
        void OnTouchEnd(int id, Vector2 position)
        {
            // The record is updated with the release position first, so the drag and press flags
            // reflect the whole gesture.
            recorder.UpdateTouchRecord(id, position);
            TouchRecord record = recorder.GetTouchRecord(id);
            if (!record.HasDragged && !record.IsPress)
            {
                OnClick();
            }

            if (!record.HasDragged && record.IsPress)
            {
                OnPressEnd();
            }

            if (record.HasDragged && !record.IsPress)
            {
                OnFlick(record.GetDirection().normalized);
            }

            // When a charge is still in progress, OnPressCancelled runs before OnDragEnd.
            if (record.HasDragged && record.IsPress)
            {
                if (playerAction.isCharging)
                {
                    OnPressCancelled();
                }
                OnDragEnd();
            }
            // Removing the record lets the same id start a fresh gesture.
            recorder.DeleteTouchRecord(id);
        }

        void OnTouchStay(int id, Vector2 position)
        {
            recorder.UpdateTouchRecord(id, position);
            TouchRecord record = recorder.GetTouchRecord(id);

            // Checked on every held frame; the isCharging test keeps StartCharge from being
            // requested again once a charge is running.
            if (record.IsPress && !record.HasDragged && !playerAction.isCharging)
            {
                OnPressStart();
            }

            // Unlike a flick, the run direction is passed without normalizing.
            if (record.HasDragged && record.IsPress)
            {
                OnDrag(record.GetDirection());
            }
        }


        void OnClick()
        {
            
            // Attacking, flinching, being down, being dead or being airborne blocks a tap; the
            // press, flick and drag handlers repeat this guard.
            if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead || playerMovement.isAirborne)
                return;

            // A tap while dashing becomes a dash attack only if it is enabled and the player allows
            // one; otherwise it is a normal attack, if attacks are enabled.
            if (playerMovement.isDashing && dashAttackEnabled && player.TryDashAttack())
            {
                playerAction.DashAttack();
            }
            else if (attackEnabled)
            {
                playerAction.Attack();
            }
        }

        void OnPressStart()
        {

            if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead || playerMovement.isAirborne)
                return;

            if (!playerAction.isCharging && chargeEnabled)
                playerAction.StartCharge();
        }

        void OnPressEnd()
        {

            if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead || playerMovement.isAirborne)
                return;

            // A charge that is running but not yet ready falls to the plain Attack branch. Once
            // ready, a refused charge attack becomes DoLastAttack if attacks are enabled;
            // chargeEnabled is not consulted on release.
            if (playerAction.isCharging&& playerAction.isChargeReady)
            {
                if (player.TryChargeAttack())
                {
                    playerAction.ChargeAttack();
                }
                else if (attackEnabled)
                {
                    playerAction.DoLastAttack();
                }
            }
            else if (attackEnabled)
            {
                playerAction.Attack();
            }
        }

        void OnPressCancelled()
        {
        }

        void OnFlick(Vector2 direction)
        {
            if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead || playerMovement.isAirborne)
                return;

            // Only up, left and right are acted on; any other Direction2D result does nothing.
            Direction2D dir = VectorToDirection2D.Convert(direction);
            if (dir == Direction2D.UP)
            {
                // An upward flick is a jump attack if allowed, else a plain jump; neither while jumps
                // are disabled.
                if (jumpEnabled && player.TryJumpAttack())
                {
                    playerAction.JumpAttack();
                }
                else if (jumpEnabled)
                {
                    playerMovement.Jump();
                }
            }

            // The player is turned toward the flick before Dash is called.
            if ((dir == Direction2D.LEFT || dir == Direction2D.RIGHT) && dashEnabled)
            {
                player.FaceDirection(direction);
                playerMovement.Dash();
            }
        }

        void OnDrag(Vector2 direction)
        {
            
            // moveEnabled joins the state guard here, so while it is off neither facing nor
            // running changes.
            if (playerAction.isAttacking || playerAction.isFlinching || playerAction.isDown || playerAction.isDead || playerMovement.isAirborne || !moveEnabled)
                return;

            player.FaceDirection(direction);
            playerMovement.Run(direction);
        }

        void OnDragEnd()
        {
            
            // Only the airborne and moveEnabled checks gate this; the attack, flinch, down and
            // dead flags that block the other handlers do not.
            if (playerMovement.isAirborne || !moveEnabled)
                return;

            playerMovement.Idle();
        }


    }
}
