/*
 * Copies eight ability flags onto the current player's controller when activated. Every flag is
 * overwritten, so any flag left unchecked here turns that ability off, even if it was on before.
 */
using UnityEngine;

namespace Tutorial
{
	public class SetAbleMovementEvent : Event
	{
		public bool jumpEnabled;
		public bool chargeEnabled;
		public bool dashAttackEnabled;
		public bool dashEnabled;
		public bool moveEnabled;
		public bool blockEnabled;
		public bool attackEnabled;
		public bool resbakEnabled;

		public override void Activate()
		{
	    	Player player = PlayerCharacterContainer.instance.currentPlayer;
	    	PlayerController controller = player.GetController();

	    	controller.jumpEnabled = jumpEnabled;
	    	controller.chargeEnabled = chargeEnabled;
	    	controller.dashAttackEnabled = dashAttackEnabled;
	    	controller.dashEnabled = dashEnabled;
	    	controller.moveEnabled = moveEnabled;
	    	controller.blockEnabled = blockEnabled;
	    	controller.attackEnabled = attackEnabled;
	    	controller.resbakEnabled = resbakEnabled;
		}

	}
}
