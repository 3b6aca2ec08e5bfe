using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Holds no behaviour; the reward-video hook is empty.
/// </summary>
public class AdGameUI : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	public void SetRecacheRewardVid(){
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
