/*
 * Each frame, while the enemy is moving or roaming, moves two marker transforms to the
 * controller's slot position and target point. In other states the markers stay where they were
 * last placed.
 */
using UnityEngine;

public class EnemyDestinationPointsVisualizer : MonoBehaviour
{
    public EnemyController controller;
    public Transform slotPositionPointer;
    public Transform targetPointPointer;

    void Update()
    {
    	if (controller != null)
    	{
    		if (controller.enemy.state == EnemyState.MOVING || controller.enemy.state == EnemyState.ROAMING)
    		{
		    	slotPositionPointer.position = controller.targetSlotPosition;
		    	targetPointPointer.position = controller.targetPoint;
    		}
    	}
    }
}
