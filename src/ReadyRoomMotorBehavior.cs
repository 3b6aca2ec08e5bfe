/*
 * Spins this object about its own up axis at 17.7 degrees per second.
 */
using UnityEngine;

public class ReadyRoomMotorBehavior : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	void FixedUpdate ()
	{
		transform.Rotate(Vector3.up, 17.7f * Time.deltaTime, Space.Self);
	}
}
