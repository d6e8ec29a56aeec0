/*
 * Sends the current player's movement, or an assigned CharacterMovement, running toward
 * targetPoint. When usesPlayerMovement is set, the assigned movement is ignored. With no current
 * player, or no assigned movement in the other case, nothing happens.
 */
using UnityEngine;

namespace Tutorial
{
	public class DestinationSetterEvent : Event
	{
		public Transform targetPoint;

	    [Tooltip("Put target movement here if not using player's")]
		public CharacterMovement targetMovement;
		public bool usesPlayerMovement = true;

		public override void Activate()
		{
			if (usesPlayerMovement)
			{
				Player player = PlayerCharacterContainer.instance.currentPlayer;

				if (player == null) return;

				SetDestination(player.movement);
			}
			else if (targetMovement != null)
			{
				SetDestination(targetMovement);
			}
		}

		void SetDestination(CharacterMovement characterMovement)
		{
			characterMovement.SetTargetMovementDestination(targetPoint.position, MovementState.RUNNING);
		}
	}
}
