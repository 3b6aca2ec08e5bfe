/*
 * A coin scrolls toward -z at GameData's road speed while alive and switches itself off once it
 * passes z -50. When an object whose root is tagged Player hits it, it plays a particle burst and
 * a sound at the player, credits one coin, parks itself at z -50 and becomes kinematic. It stays
 * that way until CoinManager respawns it.
 */
using UnityEngine;

public class CoinBehavior : MonoBehaviour
{

	private GameData myGD;
	private bool isAlive = true;
	private GameObject coinSFX;
	private float rotateSp = 1f;
	public AudioClip CoinSound1;

	private int coinRandSound;

	// Use this for initialization
	void Start ()
	{
		myGD = GameObject.FindWithTag("GAMEDATA").GetComponent<GameData>();

		coinSFX = GameObject.FindWithTag("CoinSFX");
	}

	public bool GetIsAlive()
	{
		return isAlive;
	}

	public void SetIsAlive(bool b)
	{
		isAlive = b;
	}

	void FixedUpdate()
	{
		if (GlobalData.isGAME_PAUSE) return;

		if (!isAlive) return;

		float calcZ = this.transform.position.z + myGD.GetRoadSpeed() * Time.deltaTime;
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, calcZ);

		if (this.transform.position.z < -50f) SetIsAlive(false);
	}

	void OnCollisionEnter(Collision colli)
	{
		// Keeps a coin that was already collected or scrolled away from being counted again.
		if (!isAlive) return;

		string colliderTag = colli.transform.root.gameObject.tag;



		if (colliderTag == "Player")
		{
			// CoinSFX is one shared particle object that is moved to each pickup before it plays.
			coinSFX.transform.position = new Vector3(colli.transform.position.x, colli.transform.position.y + 0.2f, colli.transform.position.z);

	
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -50f);

			coinSFX.GetComponent<ParticleSystem>().Play();

			myGD.AddCoin(1);
		


			SetIsAlive(false);
			// A kinematic body is no longer moved by physics; CoinManager turns this back off on
			// respawn.
			rigidbody.isKinematic = true;

			AudioSource.PlayClipAtPoint(CoinSound1, colli.transform.position, 0.5f);



		}
	}
}
