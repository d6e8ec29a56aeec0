using UnityEngine;

namespace Tutorial {
    public class StopMovementEvent : Tutorial.Event {
        public CharacterMovement characterMovement; //!< The Target Character Movement component
        public bool usesPlayer; //!< Bool flag that determines whether to get the Movement of the current Player

        public override void Activate () {
            // When usesPlayer is set, the player's movement overrides the Inspector value;
            // otherwise characterMovement must be assigned.
            if (usesPlayer) { //Gets the movement component of the Current Player if flag is true
                Player player = PlayerCharacterContainer.instance.currentPlayer;
                characterMovement = player.movement;
            }
            characterMovement.Idle(); //Stop any movement
        }
    }
}
