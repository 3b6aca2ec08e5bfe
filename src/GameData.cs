/*
 * Holds shared run state read by the other scripts: road speed, lane bounds, the failure flag,
 * mobile strafe input and coin counts. Road speed is negative, so objects move toward -z. Update
 * makes it more negative each unpaused frame, down to -80, while DoDecreaseRoadSpeed pulls it back
 * toward -12. Failure pins it at -12 and saves the coin total to PlayerPrefs once.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{

	const float RoadSpeedMAX = -80f;
	const float RoadSpeedMIN = -12f;

	float RoadSpeed = -15f;
	float RoadSpeedAccelerate = -0.05f;

	private const float leftLine = -6f;
	private const float rightLine = 6.8f;

	private bool isGameFail;

	private bool hasSavedCoin;

	private int myCoinNum;
	int myCoin_SingleRound;

	int distanceSingleRound;

	private float mobileInputSp;

	// Use this for initialization
	void Start ()
	{
		myCoinNum = PlayerPrefs.GetInt("PlayerCoin");
	}

	public int GetCoinNum()
	{
		return myCoinNum;
	}

	public float GetMobileInputSp()
	{
		return mobileInputSp;
	}

	public void SetMobileInputSp(float n)
	{
		mobileInputSp = n;
	}

	public void SetDistanceSingleRound(int n)
	{
		distanceSingleRound = n;
	}

	public int GetDistanceSingleRound()
	{
		return distanceSingleRound;
	}

	public int GetCoinSingleRound()
	{
		return myCoin_SingleRound;
	}

	public void AddCoin(int n)
	{
		// Coins touched after failure are not counted, while AddRewardCoin skips this check and
		// adds only to the saved total.
		if (isGameFail) return;

		myCoinNum += n;
		myCoin_SingleRound += n;
	}

	public void AddRewardCoin(int n)
	{
		myCoinNum += n;
	}

	public void SetGameFail()
	{
		isGameFail = true;
	}

	public bool CheckIfGameFail()
	{
		return isGameFail;
	}

	public float GetRoadSpeed()
	{
		return RoadSpeed;
	}

	public float GetLeftLine()
	{
		return leftLine;
	}

	public float GetRightLine()
	{
		return rightLine;
	}

	public void DoDecreaseRoadSpeed(float n)
	{
		// A positive n lowers the speed's size: from -50, an n of 20 gives -30, and from -20 it
		// would give 0, which is capped at -12.
		RoadSpeed += n;

		if (RoadSpeed > RoadSpeedMIN)
		{
			RoadSpeed = RoadSpeedMIN;
		}
	}
	
	void Update ()
	{
		if (GlobalData.isGAME_PAUSE) return;

		// At -0.05 per frame, it takes 1300 frames to go from -15 to the -80 limit.
		RoadSpeed += RoadSpeedAccelerate;

		if (RoadSpeed < RoadSpeedMAX) RoadSpeed = RoadSpeedMAX;


		if (isGameFail)
		{
			RoadSpeed = RoadSpeedMIN;


			if (!hasSavedCoin)
			{
				// hasSavedCoin limits this write to one per failure, even though Update keeps
				// running.
				PlayerPrefs.SetInt("PlayerCoin", myCoinNum);

				hasSavedCoin = true;
			}
		}
	}
}
