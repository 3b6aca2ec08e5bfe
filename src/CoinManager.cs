/*
 * Respawns one group of four coins in one of three lanes. While the game is unpaused and not
 * failed, Update counts frames and tries RespawnCoin each time the counter passes
 * countRespawnCoinMAX. A new set is placed only when all four coins report they are not alive. The
 * chosen lane's four spawn points are then copied to the coins, which are marked alive and handed
 * back to physics.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour
{

	

	public GameObject Coin1;
	public GameObject Coin2;
	public GameObject Coin3;
	public GameObject Coin4;

	private CoinBehavior coin1b;
	private CoinBehavior coin2b;
	private CoinBehavior coin3b;
	private CoinBehavior coin4b;

	public Transform CoinSpawnL1;
	public Transform CoinSpawnL2;
	public Transform CoinSpawnL3;
	public Transform CoinSpawnL4;

	public Transform CoinSpawnM1;
	public Transform CoinSpawnM2;
	public Transform CoinSpawnM3;
	public Transform CoinSpawnM4;

	public Transform CoinSpawnR1;
	public Transform CoinSpawnR2;
	public Transform CoinSpawnR3;
	public Transform CoinSpawnR4;

	private int countRespawnCoin;
	/// <summary>
	/// The counter must exceed this value, so with 177 a respawn is tried every 178 frames, and an
	/// attempt blocked by live coins waits for the next cycle.
	/// </summary>
	public int countRespawnCoinMAX = 177;

	private GameData myGD;

	// Use this for initialization
	void Start ()
	{
		coin1b = Coin1.GetComponent<CoinBehavior>();
		coin2b = Coin2.GetComponent<CoinBehavior>();
		coin3b = Coin3.GetComponent<CoinBehavior>();
		coin4b = Coin4.GetComponent<CoinBehavior>();

		// GameData is read from this same GameObject, so both components must sit together.
		myGD = this.gameObject.GetComponent<GameData>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (GlobalData.isGAME_PAUSE) return;

		if (myGD.CheckIfGameFail()) return;

		countRespawnCoin++;

		if (countRespawnCoin > countRespawnCoinMAX)
		{
			countRespawnCoin = 0;

			RespawnCoin();
		}
	}

	private void RespawnCoin()
	{
		// A group is only replaced once every coin in it is gone, so a partly collected set is
		// never moved.
		if (!coin1b.GetIsAlive() && !coin2b.GetIsAlive() && !coin3b.GetIsAlive() && !coin4b.GetIsAlive())
		{

			// The integer overload returns 0 to 89, which is split into thirds: 0–29 is left,
			// 30–59 is middle and 60–89 is right, so a roll of 45 picks the middle lane.
			int chooseLane = Random.Range(0, 90);

			if (chooseLane < 30)
			{
				Coin1.transform.position = CoinSpawnL1.position;
				Coin2.transform.position = CoinSpawnL2.position;
				Coin3.transform.position = CoinSpawnL3.position;
				Coin4.transform.position = CoinSpawnL4.position;

				coin1b.SetIsAlive(true);
				coin2b.SetIsAlive(true);
				coin3b.SetIsAlive(true);
				coin4b.SetIsAlive(true);
			}
			else if (chooseLane < 60)
			{
				Coin1.transform.position = CoinSpawnM1.position;
				Coin2.transform.position = CoinSpawnM2.position;
				Coin3.transform.position = CoinSpawnM3.position;
				Coin4.transform.position = CoinSpawnM4.position;

				coin1b.SetIsAlive(true);
				coin2b.SetIsAlive(true);
				coin3b.SetIsAlive(true);
				coin4b.SetIsAlive(true);
			}
			else
			{
				Coin1.transform.position = CoinSpawnR1.position;
				Coin2.transform.position = CoinSpawnR2.position;
				Coin3.transform.position = CoinSpawnR3.position;
				Coin4.transform.position = CoinSpawnR4.position;

				coin1b.SetIsAlive(true);
				coin2b.SetIsAlive(true);
				coin3b.SetIsAlive(true);
				coin4b.SetIsAlive(true);
			}


			// Coins collected by the player were made kinematic in CoinBehavior, and this undoes
			// it.
			Coin1.rigidbody.isKinematic = false;
			Coin2.rigidbody.isKinematic = false;
			Coin3.rigidbody.isKinematic = false;
			Coin4.rigidbody.isKinematic = false;
		}
	}
}
