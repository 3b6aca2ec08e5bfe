using UnityEngine;

/// <summary>
/// Spins a wheel a fixed number of degrees per frame, so spin speed depends on frame rate and
/// ignores road speed.
/// </summary>
public class WheelRotate : MonoBehaviour
{

	public float RotateSp = 3f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rotate Wheel
		if (!GlobalData.isGAME_PAUSE)
		{
			transform.Rotate(Vector3.right, RotateSp, Space.Self);
		}
	}
}
