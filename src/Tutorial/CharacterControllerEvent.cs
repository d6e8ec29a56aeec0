/*
 * Sets hasControl on the current player's controller and on enemy controllers. The enemies are
 * either a chosen list or every EnemyController in the scene.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Tutorial
{
	public class CharacterControllerEvent : Event
	{
		public bool targetAllEnemies;

		[HideIf("targetAllEnemies", true)]
		[Tooltip("Put target movement here if not using player's")]
		public EnemyController[] enemyControllers;

		public bool setHasControl = true;
		public bool usesPlayerController = true;

		public override void Activate()
		{
			if (usesPlayerController)
			{
				// Invoke calls the player step by method name after 0.1 seconds, so renaming
				// SetPlayerController breaks it. Enemies are updated immediately.
				Invoke("SetPlayerController", 0.1f);
			}

			SetEnemyController();
		}

    	void SetPlayerController()
    	{
    		Player player = PlayerCharacterContainer.instance.currentPlayer;

    		if (player == null) return;

    		player.GetController().hasControl = setHasControl;
    		player.movement.Idle();
    	}

    	void SetEnemyController()
    	{
    		if (targetAllEnemies) 
    		{
    			// This overwrites the inspector list with every enemy controller currently found;
    			// null entries are skipped below.
    			enemyControllers = FindObjectsOfType<EnemyController>();
    		}

    		for (int i = 0; i < enemyControllers.Length; i++)
    		{
    			if (enemyControllers[i] == null) continue;

    			enemyControllers[i].hasControl = setHasControl;
    		}
    	}
	}
}
