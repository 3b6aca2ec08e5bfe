/*
 * Scrolls a road segment toward -z at GameData's road speed. Once past JumpZAxisLine, it jumps to
 * RoadLength beyond JumpToTarget, so segments that target one another repeat without end.
 * LateUpdate pins y to YFix each frame.
 */
using UnityEngine;

public class Road_behavior : MonoBehaviour
{
	public Transform JumpToTarget;
	public float JumpZAxisLine = -33f;
	public float RoadLength = 30f;

	public float YFix = -0.4f;

	private GameData myGameData;

	// Use this for initialization
	void Start ()
	{
		myGameData = GameObject.Find("GameDataManager").GetComponent<GameData>();

	}

	void FixedUpdate()
	{

		if (GlobalData.isGAME_PAUSE) return;

		UpdateLoc();
	
	}

	private void UpdateLoc()
	{
		transform.Translate(Vector3.forward * myGameData.GetRoadSpeed() * Time.deltaTime);

		if (transform.position.z < JumpZAxisLine)
		{
			// With the defaults, a segment that passes z -33 lands 30 units beyond its target's z,
			// with y reset to YFix.
			transform.position = new Vector3(transform.position.x, YFix, JumpToTarget.transform.position.z + RoadLength);
		}
	}

	void LateUpdate()
	{
		if (GlobalData.isGAME_PAUSE) return;

		transform.position = new Vector3(transform.position.x, YFix, transform.position.z);
	}
}
