/*
 * Builds a ready-screen menu on the overlay camera's stage and drives it frame by frame. Start
 * sets up an interstitial ad and builds the menu from the GameUI movie clip asset. It also resets
 * time scale and restores volume unless the shared mute flag is set. Update eases the race button
 * into place, steps the fade overlay, and may show the interstitial once early on. Clicking the
 * race button fades the overlay to opaque and then loads scene 1. The mute button flips global
 * volume together with GlobalData.isGAME_MUTE.
 */
using UnityEngine;
using pumpkin;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.utils;

public class ReadyUI : MonoBehaviour {

	/// <summary>
	/// Ad type code passed to every Appodeal call in this class.
	/// </summary>
	private const int AD_INTERSTITIAL = 1;

	private Stage myStage;
	private MovieClip mainImg;
	private MovieClip readyImg;
	private MovieClip allGameImg;
	private MovieClip raceBtn;
	private float raceBtnY;
	private MovieClip coinBar;
	private TextField coinTxt;
	private MovieClip videoBtn;
	private MovieClip fadeImg;
	private bool isFadeIn;
	private bool isFadeOut;
	private MovieClip muteBtn;
	private MovieClip muteToggle;
    private int fadeOutEvent;
    /// <summary>
    /// Alpha change per frame; at 0.07 a full fade takes 15 frames, since 14 steps reach only 0.98.
    /// </summary>
    private float fadeSp = 0.07f;

    public AudioClip raceBtnSound;
    
    /// <summary>
    /// Frame counter that gates the interstitial; it is jumped to 200 after showing so the gate
    /// stays closed afterward.
    /// </summary>
    private int countAd;

	// Use this for initialization
	void Start () {

        // With no overlay camera there is no stage to draw on, so the component disables itself,
        // which also stops Update.
        if (MovieClipOverlayCameraBehaviour.instance == null)
        {
            enabled = false;
            return;
        }

        string appKey =  "YOUR_APPODEAL_APP_KEY";
        Appodeal.initialize(appKey, AD_INTERSTITIAL);
        Appodeal.cache(AD_INTERSTITIAL);
        
        myStage = MovieClipOverlayCameraBehaviour.instance.stage;
		
		AddMenu ();

		Time.timeScale = 1;

		if (!GlobalData.isGAME_MUTE) {
			SetUnMuteGame ();
		}
				
	}

	public void SetHideMC (MovieClip tar){
		tar.visible = false;
		tar.mouseEnabled = false;
		tar.mouseChildrenEnabled = false;
	}

    public void SetShowMC(MovieClip tar)
    {
        tar.visible = true;
        tar.mouseEnabled = true;
        tar.mouseChildrenEnabled = true;
    }

    public void SetShowVideoBtn()
    {
        SetShowMC(videoBtn);
    }

    /// <summary>
    /// A missing key reads as 0, so the first reward shows $100.
    /// </summary>
    public void SetSendPlayerVideoReward()
    {
        int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
        playerCoin += 100;
        PlayerPrefs.SetInt("PlayerCoin", playerCoin);
        coinTxt.text = "$" + playerCoin.ToString();
    }

	/// <summary>
	/// Pressing or hovering enlarges the button, and releasing or leaving restores it.
	/// </summary>
	private void SetHoverButton (MovieClip tar){
		tar.addEventListener (MouseEvent.MOUSE_ENTER, OnHoverInButton);
		tar.addEventListener (MouseEvent.MOUSE_DOWN, OnHoverInButton);
		tar.addEventListener (MouseEvent.MOUSE_LEAVE, OnHoverOutButton);
		tar.addEventListener (MouseEvent.MOUSE_UP, OnHoverOutButton);
	}

	private void SetMuteGame (){
		AudioListener.volume = 0;
	}

	private void SetUnMuteGame(){
		AudioListener.volume = 1;
	}

	private void OnHoverInButton (CEvent e){
		MovieClip tar = e.currentTarget as MovieClip;
		tar.scaleX = 1.2f;
		tar.scaleY = 1.2f;

		if (tar.name == "RaceBtn") {
            AudioSource.PlayClipAtPoint (raceBtnSound, transform.position, 0.85f);
		}
		
	}

	private void OnHoverOutButton (CEvent e){
		MovieClip tar = e.currentTarget as MovieClip;
		tar.scaleX = 1;
		tar.scaleY = 1;
	}

	private void SetFadeIn(){
		isFadeIn = true;
		isFadeOut = false;
		fadeImg.alpha = 1;
	}

	private void SetFadeOut(){
		isFadeOut = true;
		isFadeIn = false;
		fadeImg.alpha = 0;
	}

	/// <summary>
	/// Event code 0 tells CheckFadeOutEvent to load scene 1 once the fade reaches full opacity.
	/// </summary>
	private void OnClickNext(CEvent e){
        SetFadeOut();
        fadeOutEvent = 0;
    }

    private void onClickVidBtn(CEvent e)
    {
        gameObject.transform.root.gameObject.GetComponent<Ad_ReadyUI>().SetRecacheRewardVid();
        SetHideMC(videoBtn);
    }

    /// <summary>
    /// Toggle frame 1 shows sound on and frame 2 shows muted, matching AddMenu's initial choice.
    /// </summary>
    private void OnClickMute (CEvent e){
		if (GlobalData.isGAME_MUTE) {
			SetUnMuteGame ();
			muteToggle.gotoAndStop (1);
			GlobalData.isGAME_MUTE = false;
		}else{
			SetMuteGame();
			muteToggle.gotoAndStop (2);
			GlobalData.isGAME_MUTE = true;
		}
	}

	// Update is called once per frame
	void Update () {
				
		UpdateUI ();
		UpdateFade ();
        countAd++;
        // The ad is shown only if it loads before frame 150; after it is shown, countAd is always
        // at least 150.
        if(countAd < 150 && Appodeal.isLoaded(AD_INTERSTITIAL))
        {
            countAd = 200;
            Appodeal.show(AD_INTERSTITIAL);
        }
	}
		
	private void UpdateUI(){
		// Each frame moves one seventh of the remaining distance, so from 2000 toward a target of
		// 700 the first step lands near 1814.
		raceBtn.y += (raceBtnY - raceBtn.y) / 7;
	}

	private void UpdateFade(){
		// SetFadeIn and SetFadeOut each clear the other flag, so only one direction runs at a
		// time.
		if (isFadeIn) {
			fadeImg.alpha -= fadeSp;
			if (fadeImg.alpha <= 0) {
				isFadeIn = false;
			}
		}else if (isFadeOut) {
			fadeImg.alpha += fadeSp;
			if (fadeImg.alpha >= 1) {
				isFadeOut = false;
				CheckFadeOutEvent ();
			}
		}
	}

	private void CheckFadeOutEvent(){
		if (fadeOutEvent == 0) {
			Application.LoadLevel (1);
		}
	}
		
	private void AddMenu(){
		mainImg = new MovieClip ("Art/GameUI.swf:ALL");
		myStage.addChild (mainImg);

		allGameImg = mainImg.getChildByName ("AllGame") as MovieClip;
		readyImg = mainImg.getChildByName ("AllReady") as MovieClip;
		raceBtn = readyImg.getChildByName ("RaceBtn") as MovieClip;

		coinBar = mainImg.getChildByName ("CoinBar") as MovieClip;
		coinTxt = coinBar.getChildByName ("coinTxt") as TextField;

		fadeImg = mainImg.getChildByName ("fade") as MovieClip;

		muteBtn = mainImg.getChildByName ("muteBtn") as MovieClip;
		muteToggle = muteBtn.getChildByName ("toggle") as MovieClip;

        videoBtn = readyImg.getChildByName("videoBtn") as MovieClip;
        
        SetHideMC (allGameImg);

		// Positions are button centres, so half the size keeps a 20 pixel margin from the
		// bottom-right corner; the start at y 2000 lets UpdateUI slide the button up into view.
		raceBtnY = Screen.height - raceBtn.height / 2 - 20;
		raceBtn.x = Screen.width - 20 - raceBtn.width / 2;
		raceBtn.y = 2000;

		SetHoverButton (raceBtn);
		SetHoverButton (muteBtn);
        SetHoverButton (videoBtn);

		muteBtn.x = 14 + muteBtn.width / 2;
		muteBtn.y = 14 + muteBtn.height / 2;

        videoBtn.x = 20 + videoBtn.width / 2;
        // Stacks the video button below the mute button with a 20 pixel gap.
        videoBtn.y = muteBtn.y + muteBtn.height + 20 + videoBtn.height / 2;

        SetHideMC(videoBtn);
        videoBtn.addEventListener(MouseEvent.MOUSE_UP, onClickVidBtn);
		
		if (GlobalData.isGAME_MUTE) {
			muteToggle.gotoAndStop (2);
		}else{
			muteToggle.gotoAndStop (1);
		}

		coinBar.x = Screen.width - 10 - coinBar.width / 2;
		coinBar.y = 37;

		int playerCoin = PlayerPrefs.GetInt ("PlayerCoin");
		coinTxt.text = "$" + playerCoin.ToString ();

		//fade img
		fadeImg.x = -200;
		fadeImg.y = -200;
		// The overlay ignores the mouse so it does not block clicks while fading.
		fadeImg.mouseEnabled = false;
		//fade img

		raceBtn.addEventListener (MouseEvent.MOUSE_UP, OnClickNext);
		muteBtn.addEventListener (MouseEvent.MOUSE_UP, OnClickMute);

		// The menu starts covered by an opaque overlay that then fades away.
		SetFadeIn ();

	}
		
}
