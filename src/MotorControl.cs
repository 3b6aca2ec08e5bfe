/*
 * Drives the player's bike. Update reads strafe input from the Horizontal axis or from GameData's
 * mobile value, then updates body shake, tilt and engine pitch, while FixedUpdate moves the bike
 * sideways within the road lines. NPCarBehavior's collision handling calls DoBodyShake, which also
 * starts CamCrashZoom on myCam, and DoTakeDamage. When health reaches zero, DoGameOverFly plays
 * effects, stops the idle sound and calls GameData.SetGameFail. From then on, isFail stops input
 * handling and FixedUpdate tumbles the bike instead.
 */
using UnityEngine;

public class MotorControl : MonoBehaviour
{
	public Transform BodyModel;

	public Transform myCam;

	private float actualStrafSpeed;
	private bool isFail;

	public bool isMobileControl;

	private bool isBodyTiltLeft;
	private bool isbodyTiltRight;

	private bool isBodyShaking;
	private float bodyShakeTargetAngle;

	private int countBodyShakeTime;
	private int countSwitchBodyShakeTarget;
	/// <summary>
	/// Shake frames are counted up and stop once the count passes 80, so ShakePlan2 targets are
	/// used for frames 1 to 80.
	/// </summary>
	private int countBodyShakeTimeMAX = 80;

	private int lastBodyShakeTarget;

	private float StrafSpeed = 7f;
	private float myCurrentHealth;
	private float myFullHealth = 100f;
	private GameData myGameData;

	private GameObject explosiveSFX;

	public GameObject idleSound1;
	public AudioClip crashSound1;
	public AudioClip crashBrakeSound;

	/// <summary>
	/// Start sets the pitch to 1, below this floor. The first tilted frame snaps it up to 1.5,
	/// while untilted frames climb 0.005 each, so 100 of them reach 1.5.
	/// </summary>
	private float idleSoundLowestPitch = 1.5f;
	private float idleSoundHighestPitch = 2.2f;

	private float idleSoundPitchIncrease = 0.005f;
	private float idleSoundPitchDecrease = 0.01f;


	// Use this for initialization
	void Start ()
	{
		myGameData = GameObject.FindWithTag("GAMEDATA").GetComponent<GameData>();

		myCurrentHealth = myFullHealth;

		explosiveSFX = GameObject.FindWithTag("SFX2");

		idleSound1.audio.enabled = true;
		idleSound1.audio.pitch = 1f;
	}

	public void DoTakeDamage(float n)
	{
		// With 100 health and the 30 per hit that NPCarBehavior passes, the fourth hit takes
		// health to -20, which is clamped to 0 below.
		myCurrentHealth -= n;
		AudioSource.PlayClipAtPoint(crashSound1, transform.position, 0.35f);

		// A hit that takes health to zero or below triggers the flip.
		if (myCurrentHealth <= 0f)
		{
			myCurrentHealth = 0f;
			DoGameOverFly();
		}
	}

	/// <summary>
	/// Stays between 1 at full health and 0 after the fatal hit, since health only decreases and is
	/// clamped at 0.
	/// </summary>
	public float GetHealthRatio()
	{
		return myCurrentHealth / myFullHealth;
	}

	public void DoBodyShake()
	{
		isBodyShaking = true;

		countBodyShakeTime = 0;
		countSwitchBodyShakeTarget = 0;

		// myCam must carry a CamCrashZoom component.
		myCam.GetComponent<CamCrashZoom>().DoCamZoom();
	}

	public void DoGameOverFly()
	{
		explosiveSFX.transform.position = this.transform.position;
		explosiveSFX.GetComponent<ParticleSystem>().Play();
		AudioSource.PlayClipAtPoint(crashBrakeSound, transform.position, 0.9f);
		isFail = true;
		idleSound1.audio.Stop();
		idleSound1.audio.enabled = false;
		// Once this is set, GameData stops crediting coins and pins road speed, and CamFollow and
		// CoinManager stop updating.
		myGameData.SetGameFail();

	}

	void Update ()
	{
		if (GlobalData.isGAME_PAUSE) return;

		if (!isFail)
		{
			if (isMobileControl)
			{
				// The sign of the mobile value also drives the tilt in UpdateBodyTilt.
				actualStrafSpeed = myGameData.GetMobileInputSp() * StrafSpeed;
			}
			else
			{
				actualStrafSpeed = Input.GetAxis("Horizontal") * StrafSpeed;
			}

			UpdateBodyShake();
			UpdateBodyTilt();
			UpdateIdleSoundPitch();
		}
	}


	private void UpdateIdleSoundPitch()
	{
		if (isbodyTiltRight || isBodyTiltLeft)
		{

			idleSound1.audio.pitch -= idleSoundPitchDecrease;
			if (idleSound1.audio.pitch < idleSoundLowestPitch) idleSound1.audio.pitch = idleSoundLowestPitch;
		}
		else
		{

			idleSound1.audio.pitch += idleSoundPitchIncrease;
			if (idleSound1.audio.pitch > idleSoundHighestPitch) idleSound1.audio.pitch = idleSoundHighestPitch;
		}
	}

	private void UpdateBodyTilt()
	{

		if (!isMobileControl)
		{
			if (Input.GetAxis("Horizontal") > 0f)
			{
				isbodyTiltRight = true;
				isBodyTiltLeft = false;
			}
			else if (Input.GetAxis("Horizontal") < 0f)
			{
				isbodyTiltRight = false;
				isBodyTiltLeft = true;
			}
			else
			{
				isBodyTiltLeft = false;
				isbodyTiltRight = false;
			}
		}
		else
		{

			if (myGameData.GetMobileInputSp() > 0f)
			{
				isbodyTiltRight = true;
				isBodyTiltLeft = false;
			}
			else if (myGameData.GetMobileInputSp() < 0f)
			{
				isbodyTiltRight = false;
				isBodyTiltLeft = true;
			}
			else
			{
				isBodyTiltLeft = false;
				isbodyTiltRight = false;
			}
			
			
		}



		// A right input targets a -15 degree roll, a left input +15 and no input 0.
		float targetAngle = 0f;
		float currentAngle = BodyModel.transform.localEulerAngles.z;
		


		if (isbodyTiltRight)
		{
			if (!isBodyTiltLeft)
			{
				targetAngle = -15f;
			}
		}
		else if (isBodyTiltLeft)
		{
			if (!isbodyTiltRight)
			{
				targetAngle = 15f;
			}
		}
		else if (!isbodyTiltRight && !isBodyTiltLeft)
		{
			targetAngle = 0f;
		}




		// localEulerAngles reports 0 to 360, so the target is shifted by 360 to take the short way
		// round. With current 350 and target -15, the gap is 365, so the target becomes 345.
		if (targetAngle >= currentAngle)
		{
			if (targetAngle - currentAngle >= 180f)
			{
				targetAngle -= 360;
			}
		}
		else
		{
			if (currentAngle - targetAngle > 180f)
			{
				targetAngle += 360;
			}
		}




		// Each frame covers an eighth of the remaining angle, so the example above gives 350 +
		// (345 - 350) / 8 = 349.375.
		float modelZRot = BodyModel.localEulerAngles.z + ((targetAngle - BodyModel.localEulerAngles.z) / 8f);


		BodyModel.localEulerAngles = new Vector3(BodyModel.localEulerAngles.x, BodyModel.localEulerAngles.y, modelZRot);

		
	}

	private void UpdateBodyShake()
	{
		// Uses the same wrap on yaw, easing back to 0 by eighths when idle and toward ShakePlan2's
		// targets by sixths while shaking.
		float currentAngle = BodyModel.transform.eulerAngles.y;

		float modelYRot = 0f;

		if (!isBodyShaking)
		{
			bodyShakeTargetAngle = 0f;

			if (bodyShakeTargetAngle >= currentAngle)
			{
				if (bodyShakeTargetAngle - currentAngle >= 180f)
				{
					bodyShakeTargetAngle -= 360;
				}
			}
			else
			{
				if (currentAngle - bodyShakeTargetAngle > 180f)
				{
					bodyShakeTargetAngle += 360;
				}
			}

			modelYRot = BodyModel.eulerAngles.y + ((bodyShakeTargetAngle - BodyModel.eulerAngles.y) / 8f);

			BodyModel.localEulerAngles = new Vector3(BodyModel.eulerAngles.x, modelYRot, BodyModel.eulerAngles.z);
		}
		else
		{
			countBodyShakeTime++;

			// On the frame after the 80th, the shake ends and yaw starts easing back to 0 on the
			// next call.
			if (countBodyShakeTime > countBodyShakeTimeMAX)
			{
				countBodyShakeTime = 0;
				countSwitchBodyShakeTarget = 0;

				isBodyShaking = false;
				bodyShakeTargetAngle = 0f;

				return;
			}

			// Targets change only on multiples of 8 up to 64, swinging ±30, ±25, ±15 and ±10.
			// Between those frames the last target is kept, so -10 holds from frame 64 until the
			// shake ends.
			ShakePlan2();



			if (bodyShakeTargetAngle >= currentAngle)
			{
				if (bodyShakeTargetAngle - currentAngle >= 180f)
				{
					bodyShakeTargetAngle -= 360;
				}
			}
			else
			{
				if (currentAngle - bodyShakeTargetAngle > 180f)
				{
					bodyShakeTargetAngle += 360;
				}
			}

			modelYRot = BodyModel.eulerAngles.y + ((bodyShakeTargetAngle - BodyModel.eulerAngles.y) / 6f);
			BodyModel.eulerAngles = new Vector3(BodyModel.eulerAngles.x, modelYRot, BodyModel.eulerAngles.z);
		}
	}

	void FixedUpdate()
	{
		if (!isFail)
		{
			// The strafe speed is the input times 7 units per second, so full right input at a
			// 0.02 s step moves 0.14 before being clamped to -6 .. 6.8.
			float calcX = transform.position.x + actualStrafSpeed * Time.deltaTime;
			transform.position = new Vector3(calcX, transform.position.y, transform.position.z);

			if (transform.position.x < myGameData.GetLeftLine())
			{

				transform.position = new Vector3(myGameData.GetLeftLine(), transform.position.y, transform.position.z);


			}
			else if (transform.position.x > myGameData.GetRightLine())
			{
				transform.position = new Vector3(myGameData.GetRightLine(), transform.position.y, transform.position.z);
			}
		}
		else
		{
			float roadSP = myGameData.GetRoadSpeed();

			if (roadSP > 12f) roadSP = 12f;

			// After failure, the bike flips 12 degrees about x each physics step. It drifts 1 unit
			// per second away from the road centre and 3 units per second toward -z, with x of 0
			// counting as left.
			transform.Rotate(Vector3.right, 12f);

			if (transform.position.x <= 0)
			{
				transform.position = new Vector3(transform.position.x - (1f * Time.deltaTime), transform.position.y, transform.position.z - (3f * Time.deltaTime));

			}
			else
			{
				transform.position = new Vector3(transform.position.x + (1f * Time.deltaTime), transform.position.y, transform.position.z - (3f * Time.deltaTime));
			}
		}
	}

	private void ShakePlan1()
	{
		switch (countBodyShakeTime)
		{
			case 5: bodyShakeTargetAngle = 30f; break;
			case 10: bodyShakeTargetAngle = -30f; break;
			case 15: bodyShakeTargetAngle = 28f; break;
			case 20: bodyShakeTargetAngle = -28f; break;
			case 25: bodyShakeTargetAngle = 27f; break;
			case 30: bodyShakeTargetAngle = -27f; break;
			case 35: bodyShakeTargetAngle = 25f; break;
			case 40: bodyShakeTargetAngle = -25f; break;
			case 45: bodyShakeTargetAngle = 25f; break;
			case 50: bodyShakeTargetAngle = -25f; break;
			case 55: bodyShakeTargetAngle =  10f; break;
			case 60: bodyShakeTargetAngle = 10f; break;
			case 65: bodyShakeTargetAngle = 5f; break;
		}
	}

	private void ShakePlan2()
	{
		switch (countBodyShakeTime)
		{
			case 8: bodyShakeTargetAngle = 30f; break;
			case 16: bodyShakeTargetAngle = -30f; break;
			case 24: bodyShakeTargetAngle = 25f; break;
			case 32: bodyShakeTargetAngle = -25f; break;
			case 40: bodyShakeTargetAngle = 15f; break;
			case 48: bodyShakeTargetAngle = -15f; break;
			case 56: bodyShakeTargetAngle = 10f; break;
			case 64: bodyShakeTargetAngle = -10f; break;
		}
	}

}
