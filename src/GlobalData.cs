using UnityEngine;

/// <summary>
/// Pause and mute flags shared by every script; this object is kept alive across scene loads.
/// </summary>
public class GlobalData : MonoBehaviour
{
	public static bool isGAME_PAUSE;
	public static bool isGAME_MUTE = false;


	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
