using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Menu reward video: caches a rewarded video, shows ReadyUI's video button once one is loaded, and
/// on the button's click shows the video, credits the reward when it was shown and caches the next.
/// </summary>
public class Ad_ReadyUI : MonoBehaviour {

	private const int AD_REWARDED_VIDEO = 3;

	private int countAd;

	private bool hasCachedAd;

	// Use this for initialization
	void Start () {

		string adsKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.initialize(adsKey, AD_REWARDED_VIDEO);
		Appodeal.cache(AD_REWARDED_VIDEO);
	}

	public void SetRecacheRewardVid(){
		if (Appodeal.show(AD_REWARDED_VIDEO)) {
			transform.root.gameObject.GetComponent<ReadyUI>().SetSendPlayerVideoReward();
		}
		hasCachedAd = false;
		Appodeal.cache(AD_REWARDED_VIDEO);
	}
	
	// Update is called once per frame
	void Update () {
		// Shows the button once for each loaded video, until SetRecacheRewardVid uses it.
		if (!hasCachedAd && Appodeal.isLoaded(AD_REWARDED_VIDEO)) {
			hasCachedAd = true;
			transform.root.gameObject.GetComponent<ReadyUI>().SetShowVideoBtn();
		}
	}
}
