/*
 * Spawns waves of NPC cars at eight placed spawn points while the game is neither paused nor
 * failed. Each wave uses the first NPCHordeNum names of a shuffled list of spawn names, so no two
 * cars in a wave share a point, and the list is shuffled again after every wave. The wait between
 * waves is worked out again from GameData's road speed each time, and the wave size grows with the
 * round distance GameData holds.
 */
using UnityEngine;

public class NPCarManager : MonoBehaviour {

	public GameObject NPC1;
	public GameObject NPC2;
	public GameObject NPC3;
	public GameObject NPC4;
	public GameObject NPC5;

	/// <summary>
	/// Frames until the next wave: 80 before the first, then NPCAddFrequency / |road speed|, e.g.
	/// 3000 / 30 = 100 frames. A road speed of 0 makes the limit infinite, so no further wave
	/// comes.
	/// </summary>
	private float countAddNPCMax = 80;
	private int NPCHordeNum = 2;
	private float NPCAddFrequency = 3000;

	public Transform Spawn1;
	public Transform Spawn2;
	public Transform Spawn3;
	public Transform Spawn4;
	public Transform Spawn5;
	public Transform Spawn6;
	public Transform Spawn7;
	public Transform Spawn8;
	
	private string[] spawnArray;

	private GameData myGameData;

	private int countAddNPC;
	private int randNPC;

	private int countUpdateLevelDiff;
	
	// Use this for initialization
	void Start () {
		myGameData = GameObject.FindWithTag("GAMEDATA").GetComponent<GameData>();

		FillAndRandomSpawnArray();
	}

	/// <summary>
	/// The names must match the cases in GetSpawnLoc; a name with no matching case gives the zero
	/// vector.
	/// </summary>
	void FillAndRandomSpawnArray(){
		spawnArray = new string[8];

		for(int i=0;i<spawnArray.Length;i++){
			spawnArray[i] = "Spawn " + (i+1);
		}

		System.Array.Sort(spawnArray, RandomSort);
	}

	/// <summary>
	/// Comparer returning a random -1, 0 or 1, since the int upper bound of Random.Range is
	/// exclusive; Array.Sort uses it to shuffle the names.
	/// </summary>
	int RandomSort(string spawnA, string spawnB)
	{
		return Random.Range(-1, 2);
	}

	Vector3 GetSpawnLoc(string str){

		Vector3 myVector = new Vector3();
		// One offset in [-0.5, 0.5] is added to both x and z, so a car lands on a diagonal around
		// its point.
		float randOffset = Random.Range(-0.5f, 0.5f);

		switch(str){
		case "Spawn 1":
			myVector = new Vector3(Spawn1.position.x + randOffset, Spawn1.position.y, Spawn1.position.z + randOffset);
			break;
		case "Spawn 2":
			myVector = new Vector3(Spawn2.position.x + randOffset, Spawn2.position.y, Spawn2.position.z + randOffset);
			break;
		case "Spawn 3":
			myVector = new Vector3(Spawn3.position.x + randOffset, Spawn3.position.y, Spawn3.position.z + randOffset);
			break;
		case "Spawn 4":
			myVector = new Vector3(Spawn4.position.x + randOffset, Spawn4.position.y, Spawn4.position.z + randOffset);
			break;
		case "Spawn 5":
			myVector = new Vector3(Spawn5.position.x + randOffset, Spawn5.position.y, Spawn5.position.z + randOffset);
			break;
		case "Spawn 6":
			myVector = new Vector3(Spawn6.position.x + randOffset, Spawn6.position.y, Spawn6.position.z + randOffset);
			break;
		case "Spawn 7":
			myVector = new Vector3(Spawn7.position.x + randOffset, Spawn7.position.y, Spawn7.position.z + randOffset);
			break;
		case "Spawn 8":
			myVector = new Vector3(Spawn8.position.x + randOffset, Spawn8.position.y, Spawn8.position.z + randOffset);
			break;
		default:
			break;
		}
		return myVector;
	}

	// Update is called once per frame
	void Update () {

		if (GlobalData.isGAME_PAUSE) {
			return;
		}

		if(myGameData.CheckIfGameFail()){
			return;
		}

		UpdateAddNPC();

		UpdateLevelDiff();
	}

	/// <summary>
	/// Every 201 frames, raises the wave size to 3 past 1000 metres and to 4 past 2500; it never
	/// goes back down, and it must stay at or below the 8 spawn names.
	/// </summary>
	void UpdateLevelDiff(){

		countUpdateLevelDiff++;
		if(countUpdateLevelDiff > 200){
			countUpdateLevelDiff = 0;
			if(myGameData.GetDistanceSingleRound() > 2500){
				NPCHordeNum = 4;
			}else if(myGameData.GetDistanceSingleRound() > 1000){
				NPCHordeNum = 3;
			}
		}

	}

	void UpdateAddNPC(){

		countAddNPC++;
		if(countAddNPC > countAddNPCMax){

			countAddNPC = 0;
			countAddNPCMax = NPCAddFrequency / Mathf.Abs(myGameData.GetRoadSpeed());

			for(int i=0;i<NPCHordeNum;i++){
				// randNPC in 0..99 picks NPC1 20%, NPC4 15%, NPC3 20%, NPC5 20% and NPC2 25% of
				// the time.
				randNPC = Random.Range(0,100);
				if(randNPC < 20){
					Instantiate(NPC1,GetSpawnLoc(spawnArray[i]),Quaternion.identity);
				}else if(randNPC < 35){
					Instantiate(NPC4,GetSpawnLoc(spawnArray[i]),Quaternion.identity);
				}else if(randNPC < 55){
					Instantiate(NPC3,GetSpawnLoc(spawnArray[i]),Quaternion.identity);
				}else if(randNPC < 75){
					Instantiate(NPC5,GetSpawnLoc(spawnArray[i]),Quaternion.identity);
				}else{
					Instantiate(NPC2,GetSpawnLoc(spawnArray[i]),Quaternion.identity);
				}

			}
			FillAndRandomSpawnArray();
		}
	}



}
