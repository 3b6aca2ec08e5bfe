/*
 * Runs a short camera push-in after a crash. DoCamZoom starts a frame counter that Update advances
 * while the game is unpaused. CamPan eases the camera's z toward -32.4 for the first 20 frames and
 * holds it from frame 20 to 50. It then eases z back toward -33.52, and after frame 120 it snaps
 * to -33.52 and clears the crash state.
 */
using UnityEngine;

public class CamCrashZoom : MonoBehaviour
{

	private bool isCrashing;

	private int countZoom;

	// Use this for initialization
	void Start ()
	{
	
	}

	public void DoCamZoom()
	{
		// Restarting the counter means a new crash during a running push-in begins the sequence
		// again from its first frame.
		isCrashing = true;
		countZoom = 0;

	}

	// Update is called once per frame
	void Update ()
	{
		if (GlobalData.isGAME_PAUSE) return;




		if (isCrashing)
		{
			countZoom++;

			CamPan();
		}
	}

	private void CamZoom()
	{
		if (countZoom < 20)
		{
			if ((GetComponent<Camera>().fieldOfView - 5f) > 50f)
			{
				GetComponent<Camera>().fieldOfView -= 5f;
			}
			else
			{
				GetComponent<Camera>().fieldOfView = 50f;
			}

		}
		else if (countZoom > 50)
		{

			if (GetComponent<Camera>().fieldOfView + 0.5f < 60f)
			{
				GetComponent<Camera>().fieldOfView += 0.5f;
			}
			else
			{
				GetComponent<Camera>().fieldOfView = 60f;
			}




		}


		if (countZoom > 120)
		{
			isCrashing = false;
			countZoom = 0;
			GetComponent<Camera>().fieldOfView = 60f;
		}
	}

	private void CamPan()
	{
		if (countZoom < 20)
		{
			float targetZ = -32.4f;
			// Each frame closes a quarter of the remaining gap: from z -33.52 the first step lands
			// at -33.52 + 1.12 / 4 = -33.24.
			float calcZ = this.transform.position.z + (targetZ - this.transform.position.z) / 4f;

			transform.position = new Vector3(this.transform.position.x, this.transform.position.y, calcZ);
		}
		else if (countZoom > 50)
		{
			// Dividing by 20 makes the return slower than the push-in.
			float calcZ = this.transform.position.z + ((-33.52f) - this.transform.position.z) / 20f;

			transform.position = new Vector3(this.transform.position.x, this.transform.position.y, calcZ);
		}


		if (countZoom > 120)
		{
			isCrashing = false;
			countZoom = 0;
			// The snap ends at the exact resting z, since easing by fractions alone would never
			// quite reach it.
			transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -33.52f);
		}
	}

}
