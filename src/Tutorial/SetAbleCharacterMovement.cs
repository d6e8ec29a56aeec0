/*
 * Enables or disables a CharacterMovement component. With usesPlayer set, it first replaces the
 * field with the current player's movement, and that replacement stays stored.
 */
using UnityEngine;

namespace Tutorial
{
	public class SetAbleCharacterMovement : Event
	{
		public CharacterMovement characterMovement;

		public bool usesPlayer = false;

		public bool setAble = true;

		public override void Activate()
		{
			if (usesPlayer)
			{
	    		Player player = PlayerCharacterContainer.instance.currentPlayer;
	    		characterMovement = player.movement;
			}

			characterMovement.enabled = setAble;
		}
	}
}
