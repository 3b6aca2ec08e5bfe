using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Holds no behaviour; the key read in Start is never used, and SetRecacheRewardVid is empty.
/// </summary>
public class Ad_ReadyUI : MonoBehaviour {

	private int countAd;

	private bool hasCachedAd;

	// Use this for initialization
	void Start () {

		string adsKey = "YOUR_APPODEAL_APP_KEY";
	}

	public void SetRecacheRewardVid(){
	}
	
	// Update is called once per frame
	void Update () {

	}
}
