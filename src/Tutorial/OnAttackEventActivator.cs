using UnityEngine;

namespace Tutorial {
    public class OnAttackEventActivator : Activator {
        public Event[] onEvent; //!< The events to activate
        public AttackType type; //!< The attack type to detect

        public ActionEventHandler OnActionEventHandler;
        private PlayerAction playerAction;

        private void Awake () {
            // The handler is built in Awake so it exists before Start passes it to the player's
            // attack event.
            OnActionEventHandler += OnAction;
        }

        /// <summary>
        /// Activated when Attack is detected
        /// </summary>
        private void OnAction () {
            foreach (var attackEvent in onEvent) {
                attackEvent.TryActivate();
            }

            // The handler leaves the player's attack events so the events fire only on the first
            // matching attack.
            playerAction.OnBasicAttackHandler -= OnActionEventHandler;
            playerAction.OnChargeAttackHandler -= OnActionEventHandler;
            playerAction.OnDashAttackHandler -= OnActionEventHandler;
            playerAction.OnJumpAttackHandler -= OnActionEventHandler;
        }

        private void Start () {
            RegisterHandler();
        }

        /// <summary>
        /// Registers the On Action Event Handler callback
        /// </summary>
        private void RegisterHandler () {
            // Only the player current at Start is hooked; a later swap does not move the
            // subscription.
            var player = PlayerCharacterContainer.instance.currentPlayer;
            playerAction = player.playerAction;
            if (type == AttackType.NORMAL) {
                player.playerAction.OnBasicAttackHandler += OnActionEventHandler;
            }

            if (type == AttackType.CHARGE) {
                player.playerAction.OnChargeAttackHandler += OnActionEventHandler;
            }

            if (type == AttackType.DASH) {
                player.playerAction.OnDashAttackHandler += OnActionEventHandler;
            }

            if (type == AttackType.JUMP) {
                player.playerAction.OnJumpAttackHandler += OnActionEventHandler;
            }
        }
    }
}
