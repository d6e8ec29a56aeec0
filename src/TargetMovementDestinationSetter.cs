/*
 * Pressing the top-row 1 key sends the controlled movement toward targetPoint using movementType,
 * which is running by default. Nothing happens while either reference is unset.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TargetMovementDestinationSetter : MonoBehaviour
{
	public Transform targetPoint;
	public CharacterMovement controlledMovement;
	public MovementState movementType = MovementState.RUNNING;

    void Update()
    {
    	if (Input.GetKeyDown(KeyCode.Alpha1))
    	{
    		SetTargetMovementDestination();
    	}
    }

    private void SetTargetMovementDestination()
    {
    	if (targetPoint != null && controlledMovement != null)
    	{
    		controlledMovement.SetTargetMovementDestination(targetPoint.position, movementType);
    	}
    }
}
