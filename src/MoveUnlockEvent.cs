/*
 * Tutorial event that calls Unlock on its assigned move data when activated.
 */
using UnityEngine;
using Tutorial;

public class MoveUnlockEvent : Tutorial.Event 
{
    public UnlockablePlayerMoveData moveData;

    public override void Activate()
    {
        moveData.Unlock();
    }
}
