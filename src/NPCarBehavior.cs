/*
 * Moves a traffic car along the road at GameData's road speed each unpaused physics step and
 * destroys its root once it passes z -40. When an object whose root is tagged Player hits it, it
 * plays sparks at the first contact point and picks a crash state from the side the player is on.
 * It then shakes and damages the player and reduces road speed. In a crash state the car also
 * slides sideways, and when it first passes z -28 it plays the shared drive-by sound at a random
 * pitch.
 */
using UnityEngine;

public class NPCarBehavior : MonoBehaviour
{
	public string MyState = "normal";

	private float crashAroundSpeed;
	private float crashAngleRotateSpeed;

	private GameData myGameData;

	private GameObject myPC;

	private Transform myRoot;

	private float destroyLine = -40f;

	private GameObject SparkSfx;
	private GameObject DriveBySound;

	private bool hasPlayedDriveBySound;

	// Use this for initialization
	void Start ()
	{
		myGameData = GameObject.Find("GameDataManager").GetComponent<GameData>();

		SparkSfx = GameObject.FindWithTag("SFX1");
		DriveBySound = GameObject.FindWithTag("DriveSound");

		myPC = GameObject.FindWithTag("Player");
		myRoot = this.transform.root;
		// The float overload of Random.Range includes both ends, so the sideways slide speed lies
		// between 1 and 8 units per second.
		crashAngleRotateSpeed = Random.Range(1f, 8f);

		crashAroundSpeed = crashAngleRotateSpeed;
	}

	void OnCollisionEnter(Collision colli)
	{
		string colliderTag = colli.transform.root.gameObject.tag;


		if (colliderTag == "Player")
		{
			Vector3 sparkPos = colli.contacts[0].point;
			SparkSfx.transform.position = sparkPos;
			SparkSfx.GetComponent<ParticleSystem>().Play();

			HandlePlayerCollision();
		}

	}

	private void HandlePlayerCollision()
	{
		// A player at or left of the car's x sets crashLeft, which CrashTurnAround turns into a +x
		// slide, moving the car away from the player.
		if (myPC.transform.position.x <= this.transform.position.x)
		{
			MyState = "crashLeft";
		}
		else
		{
			MyState = "crashRight";
		}

		myPC.GetComponent<MotorControl>().DoBodyShake();
		myPC.GetComponent<MotorControl>().DoTakeDamage(30f);
		// A positive amount slows the road, for example from -60 to -40, and it never goes above
		// -12.
		myGameData.DoDecreaseRoadSpeed(20f);


	}

	void FixedUpdate()
	{
		if (GlobalData.isGAME_PAUSE) return;

		switch (MyState)
		{
			case "crashLeft": CrashTurnAround(1); MoveAlongRoad(); break;
			case "crashRight": CrashTurnAround(0); MoveAlongRoad(); break;
			default: MoveAlongRoad(); break;
		}





		// Play DriveBy if is going to pass the pc
		if (!hasPlayedDriveBySound)
		{
			// hasPlayedDriveBySound keeps this to one play per car, and the sound object is shared
			// by all cars.
			if (this.transform.position.z < -28f)
			{
				DriveBySound.audio.pitch = Random.Range(0.8f, 1.1f);
				DriveBySound.audio.Play();

			
				hasPlayedDriveBySound = true;
			}
		}
		



		CheckForDestroy();
	}

	private void CrashTurnAround(int i = 0)
	{
		float calcX = 0f;

		if (i == 0)
		{
			calcX = crashAroundSpeed * (-1);
		}
		else if (i == 1)
		{
			calcX = crashAroundSpeed;
		}

		// Moves myRoot rather than this transform, so the whole car hierarchy slides, and the
		// checks that read this transform move with it.
		calcX = myRoot.position.x + calcX * Time.deltaTime;
		myRoot.position = new Vector3(calcX, myRoot.position.y, myRoot.position.z);
	}

	private void MoveAlongRoad()
	{
		float calcZ = myRoot.position.z + myGameData.GetRoadSpeed() * Time.deltaTime;
		myRoot.position = new Vector3(myRoot.position.x, myRoot.position.y, calcZ);
	}

	private void CheckForDestroy()
	{
		if (this.transform.position.z < destroyLine)
		{
			// Destroys the root so that the car's whole hierarchy is removed, not just this
			// component's object.
			Destroy(this.transform.root.gameObject);
		}
	}


}
