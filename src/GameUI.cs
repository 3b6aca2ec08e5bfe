/*
 * Drives the in-game overlay, built from a Flash-exported MovieClip on the overlay camera's stage.
 * Each frame it scales the life bar to the player's health ratio, adds up and shows distance,
 * refreshes coins, turns held arrow buttons into a steering value for GameData, and runs a screen
 * fade. Once GameData reports a failed round, it hides the controls, slides in the results panel
 * and next button, saves the best distance and may show an Appodeal ad. Pause and mute state live
 * in the static GlobalData flags. Leaving fades to black and then loads scene 0.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public class GameUI : MonoBehaviour {

	private Stage myStage;

	private MovieClip mainImg;
	private MovieClip readyImg;
	private MovieClip allGameImg;
	private MovieClip HPBar;
	private MovieClip LifeBar;
	private TextField scoreTxt;
	private MovieClip coinBar;
	private TextField coinTxt;
	private int countUpdateCoin;

	private MovieClip payoff;
	private TextField payoff_distanceTxt;
	private TextField payoff_bestTxt;
	private TextField payoff_coinTxt;
	private MovieClip nextBtn;

	/// <summary>
	/// Resting y that the next button eases to after a failed round; FixUILoc parks the button at y
	/// 7000 and computes this value from the screen height.
	/// </summary>
	private float nextBtnY;

	private MovieClip muteBtn;
	private MovieClip muteToggle;

	private MovieClip rightArrow;
	private MovieClip leftArrow;
	/// <summary>
	/// Steering value sent to GameData on each unpaused frame, kept within InputMin..InputMax;
	/// InputAccelerate is added per held frame and InputClamp is taken off per released frame.
	/// </summary>
	private float InputSp;
	private float InputAccelerate = 0.05f;
	private float InputClamp = 0.2f;
	private float InputMax = 1f;
	private float InputMin = -1f;
	private bool isPressingLeft;
	private bool isPressingRight;

	private MovieClip pauseBtn;
	private MovieClip resumeBtn;
	private MovieClip homeBtn;

	private GameObject myPC;
	private MotorControl myMC;
	private GameData myGD;
	/// <summary>
	/// Fractional distance added up per frame; myLastDistance is its truncated whole metres, which
	/// are shown and saved.
	/// </summary>
	private float myDistance;
	private int myLastDistance;
	/// <summary>
	/// Latch so the results panel is filled, the best distance saved, the next button wired and the
	/// ad shown just once per failed round.
	/// </summary>
	private bool hasLoadPayOffData;

	private MovieClip fadeImg;
	private bool isFadeIn;
	private bool isFadeOut;
	/// <summary>
	/// Chooses what CheckFadeOutEvent does when a fade-out ends; only 0, which loads scene 0, is
	/// handled.
	/// </summary>
	private int fadeOutEvent;
	/// <summary>
	/// Alpha change per frame: a full fade takes 15 frames, since 15 × 0.07 = 1.05.
	/// </summary>
	private float fadeSp = 0.07f;

	private int countUpdateGDDistance;

	public AudioClip nextBtnSound;

	private bool hasCacheVid;
	private bool hasCacheAd;

	// Use this for initialization

	void Awake () {

		// Needs an AudioSource on the root object.
		GameObject rootObj = this.transform.root.gameObject;
		rootObj.audio.volume = 0.57f;

		// Appodeal is initialised and asked to cache ad type 2 here; UpdateUIMovement shows that
		// ad at the end of a failed round only if it has loaded by then.
		string adsKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.initialize(adsKey, 2);
		Appodeal.cache(2);
	}

	void Start () {

		// Without the overlay camera, Start disables this script and returns early, so Update never
		// runs on the null fields.
		if (MovieClipOverlayCameraBehaviour.instance == null) {
			// MovieClips cannot be run outside of a scene with a MovieClipOverlayCameraBehaviour instance
			enabled = false;
			return;
		}

		myStage = MovieClipOverlayCameraBehaviour.instance.stage;

		// The player's MotorControl and the GameData component are found by tag; Update uses both
		// every frame.
		myPC = GameObject.FindWithTag("Player");
		myMC = myPC.GetComponent<MotorControl>();

		myGD = GameObject.FindWithTag("GAMEDATA").GetComponent<GameData>();

		AddMenu();

		// Puts the game in its running state: time scale 1, resume and home hidden, arrows shown,
		// isGAME_PAUSE cleared and the saved mute choice applied.
		SetResumeGame();
	
	}
	
	// Update is called once per frame
	void Update () {

		// scaleX follows the health ratio, so a ratio of 0.5 draws the bar at half width.
		float hpRatio = myMC.GetHealthRatio();
		LifeBar.scaleX = hpRatio;

		// These steps run even while paused, because Update is called whatever Time.timeScale is.
		// UpdateDistance and UpdateInput return early on pause, while the fade keeps running, so
		// the home button works from the pause screen.
		UpdateDistance();

		UpdateCoin();	

		UpdateUIMovement();

		UpdateFade();

		UpdateGameDataDistance();

		UpdateInput();

	}

	/// <summary>
	/// Hiding also turns off mouse handling on the clip and its children, so an invisible button
	/// cannot be clicked.
	/// </summary>
	public void SetHideMC(MovieClip tar){
		tar.visible = false;
		tar.mouseEnabled = false;
		tar.mouseChildrenEnabled = false;
	}
	public void SetShowMC(MovieClip tar){
		tar.visible = true;
		tar.mouseEnabled = true;
		tar.mouseChildrenEnabled = true;
	}

	public void SetHasCachedVid(){
		hasCacheVid = true;
	}
	public void SetHasCacheAd(){
		hasCacheAd = true;
	}
	/// <summary>
	/// Adds 100 to the saved total straight away and to GameData's total that the coin text shows.
	/// The round's coin count in GameData is not changed.
	/// </summary>
	public void SetSendRewardCoin(){
		myGD.AddRewardCoin(100);
		int newCoin = PlayerPrefs.GetInt("PlayerCoin");
		newCoin += 100;
		PlayerPrefs.SetInt("PlayerCoin",newCoin);
		coinTxt.text = "$" + newCoin.ToString();
	}

	/// <summary>
	/// Enlarges a button to 1.2× on enter or press and restores 1× on leave or release.
	/// </summary>
	void SetHoverButton(MovieClip tar){
		tar.addEventListener(MouseEvent.MOUSE_ENTER, OnHoverInButton);
		tar.addEventListener(MouseEvent.MOUSE_DOWN, OnHoverInButton);
		tar.addEventListener(MouseEvent.MOUSE_LEAVE, OnHoverOutButton);
		tar.addEventListener(MouseEvent.MOUSE_UP, OnHoverOutButton);
	}

	void SetMuteGame(){
		AudioListener.volume = 0;
	}

	void SetUnMuteGame(){
		AudioListener.volume = 1;
	}

	/// <summary>
	/// Stops game time and silences audio through AudioListener without touching isGAME_MUTE, so
	/// SetResumeGame can restore the player's own choice.
	/// </summary>
	void SetPauseGame(){
		Time.timeScale = 0;
		SetShowMC(resumeBtn);
		SetShowMC(homeBtn);

		SetMuteGame();
		GlobalData.isGAME_PAUSE = true;

		SetHideMC(leftArrow);
		SetHideMC(rightArrow);

	}

	void SetResumeGame(){
		Time.timeScale = 1;
		SetHideMC(resumeBtn);
		SetHideMC(homeBtn);

		if(GlobalData.isGAME_MUTE){
			SetMuteGame();
		}else{
			SetUnMuteGame();
		}
		GlobalData.isGAME_PAUSE = false;
		SetShowMC(leftArrow);
		SetShowMC(rightArrow);

	}

	void OnHoverInButton(CEvent e){
		MovieClip target = e.currentTarget as MovieClip;
		target.scaleX = 1.2f;
		target.scaleY = 1.2f;
	}

	void OnHoverOutButton(CEvent e){
		MovieClip target = e.currentTarget as MovieClip;
		target.scaleX = 1f;
		target.scaleY = 1f;
	}

	/// <summary>
	/// Flips the stored mute choice; toggle frame 2 means muted and frame 1 means sound on, the
	/// same mapping FixUILoc applies at start.
	/// </summary>
	void OnClickMute(CEvent e){

		if(GlobalData.isGAME_MUTE){
			SetUnMuteGame();
			muteToggle.gotoAndStop(1);
			GlobalData.isGAME_MUTE = false;
		}else{
			SetMuteGame();
			muteToggle.gotoAndStop(2);
			GlobalData.isGAME_MUTE = true;
		}
	}

	void OnClickPauseBtn(CEvent e){
		if(GlobalData.isGAME_PAUSE){
			SetResumeGame();
		}else{
			SetPauseGame();
		}
	}

	/// <summary>
	/// When the fade-out reaches full black, CheckFadeOutEvent sees fadeOutEvent 0 and loads scene
	/// 0.
	/// </summary>
	void OnClickHomeBtn(CEvent e){
		AudioSource.PlayClipAtPoint(nextBtnSound,transform.position,0.9f);
		SetFadeOut();
		fadeOutEvent = 0;
	}

	/// <summary>
	/// MOUSE_LEAVE is wired to the release handlers as well, so sliding a finger off an arrow stops
	/// steering; alpha 0.5 marks pressed and 0.8 idle.
	/// </summary>
	void OnPressLeftArrow(CEvent e){
		isPressingLeft = true;
		leftArrow.alpha = 0.5f; 
	}

	void OnPressRightArrow(CEvent e){
		isPressingRight = true;
		rightArrow.alpha = 0.5f; 
	}
	void OnReleaseLeftArrow(CEvent e){
		isPressingLeft = false;
		leftArrow.alpha = 0.8f;
	}

	void OnReleaseRightArrow(CEvent e){
		isPressingRight = false;
		rightArrow.alpha = 0.8f;
	}

	/// <summary>
	/// Holding left from 0 reaches -1 in 20 frames at 0.05 each, and pressing the other way first
	/// snaps a value of the opposite sign to 0. With both held, left runs and then right resets the
	/// negative value, so right wins: 0 goes to -0.05, then to 0, then to 0.05.
	/// </summary>
	void UpdateInput(){
		
		if(GlobalData.isGAME_PAUSE){
			return;
		}
		
		if(isPressingLeft){
			if(InputSp > 0){
				InputSp = 0;
			}
			
			InputSp -= InputAccelerate;
			
			if(InputSp <= InputMin){
				InputSp = InputMin;
			}
		}

		if(isPressingRight){
			if(InputSp < 0){
				InputSp = 0;
			}
			
			InputSp += InputAccelerate;
			
			if(InputSp >= InputMax){
				InputSp = InputMax;
			}
		}
		
		// With no arrow held, the value moves 0.2 toward 0 per frame without crossing it: -1
		// returns to 0 in 5 frames, and -0.1 goes straight to 0 because -0.1 + 0.2 would be
		// positive.
		if(!isPressingLeft && !isPressingRight){
			if(InputSp < 0){

				if(InputSp + InputClamp <= 0){
					InputSp += InputClamp;
				}else{
					InputSp = 0;
				}

			}else if(InputSp > 0){
				
				if(InputSp - InputClamp >= 0){
					InputSp -= InputClamp;
				}else{
					InputSp = 0;
				}

			}

		}
		
		myGD.SetMobileInputSp(InputSp);
	}

	void SetFadeIn(){
		isFadeIn = true;
		isFadeOut = false;
		fadeImg.alpha = 1; 
	}

	void SetFadeOut(){
		isFadeOut = true;
		isFadeIn = false;
		fadeImg.alpha = 0; 
	}

	void OnClickNextBtn(CEvent e){
		AudioSource.PlayClipAtPoint(nextBtnSound,transform.position,0.9f);
		SetFadeOut();
		fadeOutEvent = 0;

	}

	/// <summary>
	/// Adds |road speed| / 200 on each unpaused frame of a running round, so distance is counted
	/// per frame, not per second; a speed of 20 adds 0.1, which is one shown metre per 10 frames.
	/// It stops on failure, leaving myLastDistance at the final value the results panel uses.
	/// </summary>
	void UpdateDistance(){
		
		if(GlobalData.isGAME_PAUSE){
			return;
		}
		
		if(!myGD.CheckIfGameFail()){
		float dist = Mathf.Abs(myGD.GetRoadSpeed());
		dist /= 200;
		

		

		myDistance += dist;
		myLastDistance = (int)myDistance;
			scoreTxt.text = myLastDistance.ToString() + "M";
		}
	}


	/// <summary>
	/// Sends the whole-metre distance to GameData every 121 frames, since the counter resets once
	/// it passes 120, so GameData's round distance, which NPCarManager reads, lags the shown one.
	/// </summary>
	void UpdateGameDataDistance(){
		
		countUpdateGDDistance ++;
		if(countUpdateGDDistance > 120){
			countUpdateGDDistance = 0;
			
			myGD.SetDistanceSingleRound(myLastDistance);
		}

	}

	/// <summary>
	/// Refreshes the coin text from GameData every 31 frames.
	/// </summary>
	void UpdateCoin(){
		countUpdateCoin++;
		if(countUpdateCoin > 30){
			countUpdateCoin = 0;
			coinTxt.text = "$" + myGD.GetCoinNum().ToString();
		}
	}

	/// <summary>
	/// Runs on every frame once the round has failed. The panel starts at x -7500 and closes 1/20
	/// of the gap to the screen centre per frame: with a width of 800, the first step moves it from
	/// -7500 to -7105. The next button eases to nextBtnY the same way, and the score text rises 2
	/// per frame until it is at -200 or above.
	/// </summary>
	void UpdateUIMovement(){

		if(myGD.CheckIfGameFail()){

			SetHideMC(leftArrow);
			SetHideMC(rightArrow);
			SetHideMC(pauseBtn);
			if(scoreTxt.y > -200){
				scoreTxt.y -= 2;
			}
			payoff.visible = true;
			payoff.x += (Screen.width/2 - payoff.x) / 20;
			nextBtn.y += (nextBtnY - nextBtn.y) / 20;

			if(!hasLoadPayOffData){
				
				// PlayerDistance holds the best distance; it is written only when beaten and then
				// read back, so the best line shows a new record at once.
				if(myLastDistance > PlayerPrefs.GetInt("PlayerDistance")){
					PlayerPrefs.SetInt("PlayerDistance",myLastDistance);
				}
				
				payoff_distanceTxt.text = myLastDistance.ToString() + "M";
				payoff_bestTxt.text = PlayerPrefs.GetInt("PlayerDistance").ToString() + "M";
				payoff_coinTxt.text = myGD.GetCoinSingleRound().ToString();
				
				hasLoadPayOffData = true;
				
				SetShowMC(nextBtn);
				SetHoverButton(nextBtn);
				nextBtn.addEventListener(MouseEvent.MOUSE_UP, OnClickNextBtn);
			
				if(Appodeal.isLoaded(2)){
					Appodeal.show(2);
				}

			}

		}

	}

	/// <summary>
	/// Fade-in lowers the overlay's alpha to 0 and stops; fade-out raises it to 1 and then runs
	/// CheckFadeOutEvent. SetFadeIn and SetFadeOut each set one flag and clear the other.
	/// </summary>
	void UpdateFade(){

		if(isFadeIn){
			fadeImg.alpha -= fadeSp;
			if(fadeImg.alpha <= 0){
				isFadeIn = false;
			}
		}else if(isFadeOut){
			fadeImg.alpha += fadeSp;
			if(fadeImg.alpha >= 1){
				isFadeOut = false;
				CheckFadeOutEvent();
			}
		}
		
	}

	void CheckFadeOutEvent(){

		if(fadeOutEvent == 0){
			Application.LoadLevel(0);
		}
	}

	/// <summary>
	/// Loads the ALL symbol from Art/GameUI.swf onto the stage and fetches child clips by name;
	/// every name must exist in the symbol, as the fields are used directly afterwards.
	/// </summary>
	void AddMenu(){

		mainImg = new MovieClip ("Art/GameUI.swf:ALL");
		myStage.addChild (mainImg);

		allGameImg = mainImg.getChildByName ("AllGame") as MovieClip;
		readyImg = mainImg.getChildByName ("AllReady") as MovieClip;

		HPBar = allGameImg.getChildByName ("HPBar") as MovieClip;
		LifeBar = HPBar.getChildByName ("LifeBar") as MovieClip;
		scoreTxt = allGameImg.getChildByName ("score") as TextField;

		coinBar = mainImg.getChildByName ("CoinBar") as MovieClip;
		coinTxt = coinBar.getChildByName ("coinTxt") as TextField;

		payoff = allGameImg.getChildByName("Payoff") as MovieClip;
		payoff_distanceTxt = payoff.getChildByName("distanceTxt") as TextField;
		payoff_bestTxt = payoff.getChildByName("bestRecordTxt") as TextField;
		payoff_coinTxt = payoff.getChildByName("coinsTxt") as TextField;

		nextBtn = allGameImg.getChildByName("NextBtn") as MovieClip;

		fadeImg = mainImg.getChildByName("fade") as MovieClip;
		muteBtn = mainImg.getChildByName("muteBtn") as MovieClip;
		muteToggle = muteBtn.getChildByName("toggle") as MovieClip;

		leftArrow = allGameImg.getChildByName("leftArrow") as MovieClip;
		rightArrow = allGameImg.getChildByName("rightArrow") as MovieClip;

		pauseBtn = allGameImg.getChildByName("pauseBtn") as MovieClip;
		homeBtn = allGameImg.getChildByName("homeBtn") as MovieClip;
		resumeBtn = allGameImg.getChildByName("resumeBtn") as MovieClip;
		
		// FixUILoc uses every field fetched above, so it runs last.
		FixUILoc();
	}

	/// <summary>
	/// Places everything from the current Screen size and wires the listeners; Screen.width/2 is
	/// integer division, so an odd width rounds down.
	/// </summary>
	void FixUILoc(){
		
		muteBtn.x = 14 + muteBtn.width/2;
		muteBtn.y = 14 + muteBtn.height/2;
		SetHoverButton(muteBtn);
		
		// The pause button sits 20 pixels to the right of the mute button, edge to edge, on the
		// same row.
		pauseBtn.x = muteBtn.x + muteBtn.width/2 + 20 + pauseBtn.width/2;
		pauseBtn.y = muteBtn.y;

		if(GlobalData.isGAME_MUTE){
			muteToggle.gotoAndStop(2);
		}else{
			muteToggle.gotoAndStop(1);
		}
		
		HPBar.x = Screen.width/2;
		HPBar.y = Screen.height - HPBar.height/2 - 10;
		
		scoreTxt.x = Screen.width/2 - scoreTxt.width/2 - 30;
		scoreTxt.y = 20;
		scoreTxt.alpha = 0.8f;
		
		coinBar.x = Screen.width - 10 - coinBar.width/2;
		coinBar.y = 37;
		
		int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
		coinTxt.text = "$" + playerCoin;
		
		payoff.mouseEnabled = false;
		payoff.visible = false;
		// The results panel and next button start far off screen and hidden; UpdateUIMovement
		// shows them and eases them in after a failed round.
		payoff.x = -7500;
		payoff.y = 40 + payoff.height/2;
		
		readyImg.mouseEnabled = false;
		readyImg.visible = false;
		
		nextBtn.x = Screen.width - 20 - nextBtn.width/2;
		nextBtn.y = 7000;
		nextBtnY = Screen.height - nextBtn.height/2 - 20;
		nextBtn.mouseEnabled = false;
		nextBtn.visible = false;
		
		fadeImg.x = -200;
		fadeImg.y = -200;
		fadeImg.mouseEnabled = false;
		// The screen starts fully black and fades in over the first 15 frames.
		SetFadeIn();
		
		muteBtn.addEventListener(MouseEvent.MOUSE_UP, OnClickMute);
		
		leftArrow.alpha = 0.8f;
		rightArrow.alpha = 0.8f;
		
		leftArrow.x = 20 + leftArrow.width/2;
		leftArrow.y = Screen.height - 20 - leftArrow.height/2;
		rightArrow.x = Screen.width - 20 - leftArrow.width/2;
		rightArrow.y = Screen.height - 20 - leftArrow.height/2;
		
		// Resume and home sit on either side of the centre, 50 pixels plus one button width away
		// from it.
		resumeBtn.x = Screen.width/2 - 50 - resumeBtn.width;
		homeBtn.x = Screen.width/2 + 50 + homeBtn.width;
		resumeBtn.y = Screen.height/2 + 30;
		homeBtn.y = resumeBtn.y;

		SetHoverButton(resumeBtn);
		SetHoverButton(homeBtn);
		SetHoverButton(pauseBtn);

		// Pause and resume share OnClickPauseBtn, which toggles on isGAME_PAUSE.
		pauseBtn.addEventListener(MouseEvent.MOUSE_UP, OnClickPauseBtn);
		resumeBtn.addEventListener(MouseEvent.MOUSE_UP, OnClickPauseBtn);
		homeBtn.addEventListener(MouseEvent.MOUSE_UP, OnClickHomeBtn);

		leftArrow.addEventListener(MouseEvent.MOUSE_DOWN, OnPressLeftArrow);
		leftArrow.addEventListener(MouseEvent.MOUSE_UP, OnReleaseLeftArrow);
		leftArrow.addEventListener(MouseEvent.MOUSE_LEAVE, OnReleaseLeftArrow);
		rightArrow.addEventListener(MouseEvent.MOUSE_DOWN, OnPressRightArrow);
		rightArrow.addEventListener(MouseEvent.MOUSE_UP, OnReleaseRightArrow);
		rightArrow.addEventListener(MouseEvent.MOUSE_LEAVE, OnReleaseRightArrow);
	}

}
