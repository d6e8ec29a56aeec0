/*
 * Keeps a speed value named ms and a private check for whether the left arrow key is held.
 */
using UnityEngine;

public class Physics2DMovement : MonoBehaviour
{
	public float ms = 1f;

    public void Update()
    {
    }

    private void HandleMovement()
    {
    	if (Input.GetKey(KeyCode.LeftArrow))
    	{
    	}
    }
}
