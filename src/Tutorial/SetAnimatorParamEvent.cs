using UnityEngine;

namespace Tutorial {
    public class SetAnimatorParamEvent : Tutorial.Event {
        public Animator animator; //!< The target Animator component
        public bool usesPlayer; //!< Bool flag that determines whether to get the Animator of the current Player
        public IntAnimatorParameter[] intParams = new IntAnimatorParameter[0]; //!< Int Parameter
        public BoolAnimatorParameter[] boolParams = new BoolAnimatorParameter[0]; //!< Bool Parameter
        public TriggerAnimatorParameter[] triggerParams = new TriggerAnimatorParameter[0]; //!< Trigger Parameter

        public override void Activate () {
            if (usesPlayer) { //Gets the animator component of the Current Player
                // When usesPlayer is set, the player's animator replaces the Inspector value, so
                // the assigned animator is ignored.
                Player player = PlayerCharacterContainer.instance.currentPlayer;
                animator = player.action.animationController.animator;
            }

            //Applies all the provided parameters
            ApplyIntParams();
            // Int, bool and trigger parameters are applied in that order; triggers go last so
            // transitions see the int and bool values already set.
            ApplyBoolParams();
            ApplyTriggerParams();
        }

        /// <summary>
        /// Applies all Integer Animator Paramaters
        /// </summary>
        private void ApplyIntParams () {
            // Empty arrays are the default, so each parameter kind may be left empty and simply
            // does nothing.
            foreach (var parameter in intParams) {
                animator.SetInteger(parameter.parameter, parameter.value);
            }
        }

        /// <summary>
        /// Applies all Boolean Animator Paramaters
        /// </summary>
        private void ApplyBoolParams () {
            foreach (var parameter in boolParams) {
                animator.SetBool(parameter.parameter, parameter.value);
            }
        }

        /// <summary>
        /// Applies all Trigger Animator Paramaters
        /// </summary>
        private void ApplyTriggerParams () {
            foreach (var parameter in triggerParams) {
                // Only the parameter name is used; any value stored on a trigger entry has no
                // effect.
                animator.SetTrigger(parameter.parameter);
            }
        }
    }
}
