/*
 * Each physics step eases the camera's x toward FollowTarget, clamped to GameData's left and right
 * road lines, and stops following once GameData reports the game failed.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
	public Transform FollowTarget;

	private GameData myGameData;

	/// <summary>
	/// The gap is divided by 0.2 and scaled by deltaTime, so with a 0.02 s step a 1 unit gap
	/// shrinks by 0.1.
	/// </summary>
	private float CamPanSpeedSegment = 0.2f;
	
	void Start ()
	{

		myGameData = GameObject.FindWithTag("GAMEDATA").GetComponent<GameData>();
	}

	void FixedUpdate()
	{
		if (!myGameData.CheckIfGameFail())
		{
			// Update pan pos
			float calcX = this.transform.position.x + ((FollowTarget.position.x - this.transform.position.x) / CamPanSpeedSegment) * Time.deltaTime;

			if (calcX < myGameData.GetLeftLine())
			{
				calcX = myGameData.GetLeftLine();
			}
			else if (calcX > myGameData.GetRightLine())
			{
				calcX = myGameData.GetRightLine();
			}
		
			this.transform.position = new Vector3(calcX, this.transform.position.y, this.transform.position.z);
		}
	

	}
}
