/*
 * Drives the two levels through Levels and Engine frame by frame and checks the game's scripts by
 * what they leave on the stage, in the scene, in PlayerPrefs and on the console. xUnit makes a new
 * instance for each test, so the constructor runs before every one: it clears the saved prefs, the
 * static mute and pause flags and the volume, and captures console output. Each test then loads
 * the menu with Levels.Start, or reaches the ride through the Ride helper, which clicks the race
 * button and waits for level 1. Checks on ads search the captured console text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using Xunit;

// The engine, GlobalData and PlayerPrefs are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the levels as the example builds them, then the rules they rest on.</summary>
public class GameTests
{
	/// <summary>
	/// Holds everything written to the console, including the "ad shown: type N" lines that the ad
	/// tests look for.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// With the file gone, the Engine.Reset inside Levels.Start reads PlayerPrefs again and
		// finds no saved coins or distance.
		File.Delete("PlayerPrefs.txt");
		GlobalData.isGAME_MUTE = false;
		GlobalData.isGAME_PAUSE = false;
		AudioListener.volume = 1f;
		Console.SetOut(output);
	}

	/// <summary>
	/// Looked up on each use, so it follows whichever GameDataManager the scene holds at that
	/// moment.
	/// </summary>
	static GameData Data { get { return GameObject.Find("GameDataManager").GetComponent<GameData>(); } }
	static Transform Player { get { return GameObject.Find("Player").transform; } }

	/// <summary>
	/// Throws if the named clip is missing or is not a TextField.
	/// </summary>
	static string Text(string name) { return ((TextField)Levels.Clip(name)).text; }
	static bool Takes(string name) { return Levels.Clip(name).takesMouse; }
	/// <summary>
	/// A click is a mouse down then a mouse up; the assertion message names the clip when it can't
	/// take mouse events.
	/// </summary>
	static void Click(string name) { Assert.True(Levels.Mouse(name, MouseEvent.MOUSE_DOWN, MouseEvent.MOUSE_UP), name); }

	/// <summary>Runs frames until level n is loaded, at most max, and then one more so that it starts.</summary>
	static void UntilLevel(int n, int max = 16)
	{
		// Only frames spent waiting count toward max; a load that has not happened after max
		// frames fails the test.
		for (int i = 0; Engine.loadedLevel != n; i++)
		{
			Assert.True(i < max, "level " + n + " not loaded");
			Engine.Frame();
		}
		// LoadLevel wakes the new objects at once, but Engine.Frame runs their Start only on the
		// next frame.
		Engine.Frame();
	}

	static void Ride(int coins = 0, bool mobileControl = true)
	{
		Levels.Start(mobileControl);
		// Set after Levels.Start, whose reset reloads prefs, and before the first frame runs.
		PlayerPrefs.SetInt("PlayerCoin", coins);
		// One frame runs the menu scripts' Start before RaceBtn is clicked.
		Levels.Frames(1);
		Click("RaceBtn");
		UntilLevel(1);
	}

	/// <summary>Lifts the bike above the traffic and the coins, for tests that need a long clean ride.</summary>
	static void Lift() { Player.position = new Vector3(0, 10, -25); }

	static NPCarBehavior Car(float x, float z)
	{
		// Copies the first car prefab, which is kept out of the scene by Engine.Prefab;
		// Instantiate wakes the copy at once, and it starts on the next frame.
		GameObject prefab = Data.GetComponent<NPCarManager>().NPC1;
		return ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity)).GetComponent<NPCarBehavior>();
	}

	[Fact]
	public void MenuFadesInShowsSavedCoinsSlidesRaceButtonAndRaceLoadsTheRide()
	{
		Levels.Start(true);
		PlayerPrefs.SetInt("PlayerCoin", 42);
		Levels.Frames(2);
		Assert.InRange(Levels.Clip("fade").alpha, 0.8f, 0.95f);
		Assert.Equal("$42", Text("coinTxt"));
		Levels.Frames(60);
		Assert.True(Levels.Clip("fade").alpha <= 0);
		// Screen.height is 720, so the race button is expected at y 640 (720 - 60 - 20), compared
		// to 0 decimals.
		Assert.Equal(720 - 60 - 20, Levels.Clip("RaceBtn").y, 0);

		Click("RaceBtn");
		Levels.Frames(10);
		// Ten frames after the click the menu is still loaded; UntilLevel then allows at most 6
		// more frames.
		Assert.Equal(0, Engine.loadedLevel);
		UntilLevel(1, 6);
		Assert.NotNull(GameObject.Find("Player"));

		// Without the overlay camera neither screen is built, and their frames pass idle.
		Engine.Reset();
		// Engine.Reset does not touch the static instance, so it is cleared here; the test passes
		// if the two frames throw nothing.
		MovieClipOverlayCameraBehaviour.instance = null;
		new GameObject("ReadyUI").AddComponent<ReadyUI>();
		GameObject ui = new GameObject("GameUI");
		ui.AddComponent<AudioSource>();
		ui.AddComponent<GameUI>();
		Levels.Frames(2);
	}

	[Fact]
	public void MenuShowsTheInterstitialOnceInTheFirst150Frames()
	{
		Levels.Start(true);
		Levels.Frames(150);
		// Exactly one console line may report the type 1 ad in 150 frames.
		Assert.Single(output.ToString().Split('\n'), l => l.Contains("ad shown: type 1"));
	}

	[Fact]
	public void MenuBikeTurnsOnItsTurntable()
	{
		Levels.Start(true);
		Levels.Frames(100);
		// 100 frames are 2 s of game time at 0.02 s a frame.
		Assert.Equal(35.4f, GameObject.Find("MotorBike").transform.localEulerAngles.y, 2);
	}

	[Fact]
	public void RideScrollsTheRoadLoopsTilesTurnsWheelsAndCountsDistance()
	{
		Ride();
		// At y 10 the bike's box can't meet the boxes at y 0 (10 * 2 = 20, more than 1.5 + 1.5),
		// so no car or coin gets in the way.
		Lift();
		// Levels builds the three tiles 30 apart, at z -18, 12 and 42.
		float[] start = { -18, 12, 42 };
		Levels.Frames(100);
		// score reads like "123M", so the M is trimmed before parsing.
		int distance = int.Parse(Text("score").TrimEnd('M'));
		Levels.Frames(200);
		Assert.True(int.Parse(Text("score").TrimEnd('M')) > distance);
		Assert.True(Data.GetRoadSpeed() < -27);
		float[] z = Enumerable.Range(1, 3).Select(i => GameObject.Find("Road" + i).transform.position.z).ToArray();
		Assert.True(z[0] > start[0]);
		// After 300 frames no tile is behind -33 and the sorted tiles stay about 30 apart, so each
		// passed tile has been moved ahead.
		Assert.All(z, v => Assert.True(v >= -33));
		float[] sorted = z.OrderBy(v => v).ToArray();
		Assert.InRange(sorted[1] - sorted[0], 29, 31);
		Assert.InRange(sorted[2] - sorted[1], 29, 31);
		Assert.NotEqual(0, GameObject.Find("FrontWheel").transform.localEulerAngles.x);
	}

	[Fact]
	public void SteeringByArrowsAndKeyboardIsHeldToTheLaneLimits()
	{
		Ride();
		Levels.Frames(200);
		AudioSource engine = GameObject.Find("IdleSound").GetComponent<AudioSource>();
		Assert.True(engine.pitch > 1.95f);
		Assert.True(Levels.Mouse("rightArrow", MouseEvent.MOUSE_DOWN));
		Levels.Frames(100);
		// The limits asserted are 6.8 on the right and -6 on the left.
		Assert.Equal(6.8f, Player.position.x);
		// Angles read back in [0, 360), so a lean of about -15 degrees shows as about 345.
		Assert.InRange(GameObject.Find("BodyModel").transform.localEulerAngles.z, 344, 346);
		Assert.Equal(1.5f, engine.pitch, 3);
		Assert.InRange(GameObject.Find("Main Camera").transform.position.x, 6.7f, 6.8f);

		// A second Ride resets the engine, which sets the Horizontal axis back to 0 before this
		// test sets it to -1.
		Ride(0, false);
		Input.SetAxis("Horizontal", -1);
		Levels.Frames(100);
		Assert.Equal(-6f, Player.position.x);
		Assert.InRange(GameObject.Find("BodyModel").transform.localEulerAngles.z, 14, 16);
	}

	[Fact]
	public void TrafficComesPlaysItsDriveByAndIsRemovedBehind()
	{
		Ride();
		Lift();
		HashSet<NPCarBehavior> seen = new HashSet<NPCarBehavior>();
		for (int i = 0; i < 800; i++)
		{
			Engine.Frame();
			seen.UnionWith(Engine.FindAll<NPCarBehavior>());
		}
		List<NPCarBehavior> now = Engine.FindAll<NPCarBehavior>();
		// More cars seen than present means some were removed; at least one must still be on the
		// road.
		Assert.True(seen.Count > now.Count && now.Count > 0);
		Assert.All(now, car => Assert.True(car.transform.position.z >= -40));
		Assert.True(GameObject.FindWithTag("DriveSound").audio.isPlaying);
	}

	[Fact]
	public void CrashSparksSlidesTheCarShakesTheBikePansTheCameraAndCostsHealthAndSpeed()
	{
		Ride();
		// The car is 0.5 to the right of the bike and 10 ahead of it, at z -15 against -25; the
		// loop runs until the life bar drops, at most 30 frames.
		NPCarBehavior car = Car(0.5f, -15);
		for (int i = 0; i < 30 && Levels.Clip("LifeBar").scaleX == 1; i++) Engine.Frame();
		Assert.Equal(0.7f, Levels.Clip("LifeBar").scaleX, 4);
		Assert.Equal("crashLeft", car.MyState);
		GameObject sparks = GameObject.FindWithTag("SFX1");
		Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
		// Engine.Hit puts the contact point halfway between the bike at x 0 and the car at x 0.5.
		Assert.Equal(0.25f, sparks.transform.position.x, 3);
		Assert.True(Data.GetRoadSpeed() > -12.1f);
		Levels.Frames(15);
		Assert.True(car.transform.position.x > 0.5f);
		Assert.InRange(GameObject.Find("BodyModel").transform.eulerAngles.y, 5, 30);
		Assert.True(GameObject.Find("Main Camera").transform.position.z > -32.5f);
	}

	[Fact]
	public void CoinsComeDownTheMiddleLaneAndPickUpsAddToTheTotal()
	{
		Ride(10);
		Levels.Frames(350);
		Assert.Equal(4, Data.GetCoinSingleRound());
		Assert.Equal("$14", Text("coinTxt"));
	}

	[Fact]
	public void FourthHitEndsTheRoundSavesAndShowsThePayoffAndNextGoesHome()
	{
		Ride(5);
		// A saved best of 3 is expected to be beaten, so the best record shows this round's score.
		PlayerPrefs.SetInt("PlayerDistance", 3);
		// The cars come after the four coins of the middle lane.
		foreach (float z in new float[] { 60, 70, 80, 90 }) Car(0.5f, z);
		// Runs until the round is lost, at most 600 frames.
		for (int i = 0; i < 600 && !Data.CheckIfGameFail(); i++) Engine.Frame();
		Assert.True(Data.CheckIfGameFail());
		Assert.Equal(0, Levels.Clip("LifeBar").scaleX);
		Assert.True(GameObject.FindWithTag("SFX2").GetComponent<ParticleSystem>().isPlaying);
		Levels.Frames(2);
		Assert.NotEqual(0, Player.eulerAngles.x);
		Assert.Contains("ad shown: type 2", output.ToString());

		Assert.Equal(Text("score"), Text("distanceTxt"));
		Assert.Equal(Text("score"), Text("bestRecordTxt"));
		Assert.Equal(Text("score"), PlayerPrefs.GetInt("PlayerDistance") + "M");
		Assert.Equal("4", Text("coinsTxt"));
		// Saved coins go from 5 to 9 with the four coins picked up in the round.
		Assert.Equal(9, PlayerPrefs.GetInt("PlayerCoin"));
		Assert.True(Levels.Clip("distanceTxt").shown);

		Click("NextBtn");
		UntilLevel(0);
		Assert.Equal("$9", Text("coinTxt"));
	}

	[Fact]
	public void PauseStopsTheWorldResumeGoesOnHomeReturnsToTheMenu()
	{
		Ride();
		Levels.Mouse("rightArrow", MouseEvent.MOUSE_DOWN);
		Levels.Frames(10);
		Click("pauseBtn");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(Takes("resumeBtn") && Takes("homeBtn"));
		Assert.False(Takes("leftArrow") || Takes("rightArrow"));
		// While paused, the volume is 0 and 50 frames must change neither the road, the bike's x
		// nor the road speed.
		float road = GameObject.Find("Road1").transform.position.z;
		float speed = Data.GetRoadSpeed(), x = Player.position.x;
		Levels.Frames(50);
		Assert.Equal(road, GameObject.Find("Road1").transform.position.z);
		Assert.Equal(x, Player.position.x);
		Assert.Equal(speed, Data.GetRoadSpeed());

		Click("resumeBtn");
		Assert.Equal(1, AudioListener.volume);
		Assert.False(Takes("resumeBtn") || Takes("homeBtn"));
		Levels.Frames(5);
		Assert.True(GameObject.Find("Road1").transform.position.z < road);

		Click("pauseBtn");
		Click("homeBtn");
		UntilLevel(0);
		// Leaving through home must put timeScale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void MuteHoldsOnBothScreensAndAcrossLevels()
	{
		Levels.Start(true);
		Levels.Frames(2);
		Click("muteBtn");
		Assert.Equal(0, AudioListener.volume);
		// The mute toggle shows frame 2 while muted and frame 1 otherwise, on both screens.
		Assert.Equal(2, ((MovieClip)Levels.Clip("toggle")).currentFrame);
		Click("RaceBtn");
		UntilLevel(1);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(2, ((MovieClip)Levels.Clip("toggle")).currentFrame);

		Click("muteBtn");
		Assert.Equal(1, AudioListener.volume);
		Click("pauseBtn");
		Click("homeBtn");
		UntilLevel(0);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(1, ((MovieClip)Levels.Clip("toggle")).currentFrame);
	}

	[Fact]
	public void RewardVideoAddsHundredCoinsOnTheMenuAndInTheRide()
	{
		Levels.Start(true);
		PlayerPrefs.SetInt("PlayerCoin", 7);
		Levels.Frames(2);
		Assert.True(Takes("videoBtn"));
		Click("videoBtn");
		Assert.Contains("ad shown: type 3", output.ToString());
		Assert.Equal("$107", Text("coinTxt"));
		Assert.Equal(107, PlayerPrefs.GetInt("PlayerCoin"));
		// The video button takes no mouse events right after the reward and takes them again one
		// frame later.
		Assert.False(Takes("videoBtn"));
		Levels.Frames(1);
		Assert.True(Takes("videoBtn"));

		Click("RaceBtn");
		UntilLevel(1);
		// The reward is called directly in level 1; 31 frames later the text must still read $207.
		GameObject.Find("GameUI").GetComponent<GameUI>().SetSendRewardCoin();
		Assert.Equal(207, PlayerPrefs.GetInt("PlayerCoin"));
		Assert.Equal("$207", Text("coinTxt"));
		Levels.Frames(31);
		Assert.Equal("$207", Text("coinTxt"));
	}

	[Fact]
	public void ArrowInputRampsResetsOnTheOtherArrowAndFallsOnRelease()
	{
		Ride();
		Levels.Mouse("rightArrow", MouseEvent.MOUSE_DOWN);
		Levels.Frames(1);
		// Each frame held adds 0.05, up to 1; one frame after release the value is 0.8; pressing
		// either arrow restarts from ±0.05.
		Assert.Equal(0.05f, Data.GetMobileInputSp(), 4);
		Levels.Frames(30);
		Assert.Equal(1f, Data.GetMobileInputSp());
		Levels.Mouse("rightArrow", MouseEvent.MOUSE_UP);
		Levels.Frames(1);
		Assert.Equal(0.8f, Data.GetMobileInputSp(), 4);
		Levels.Mouse("leftArrow", MouseEvent.MOUSE_DOWN);
		Levels.Frames(1);
		Assert.Equal(-0.05f, Data.GetMobileInputSp(), 4);
		Levels.Mouse("rightArrow", MouseEvent.MOUSE_DOWN);
		Levels.Frames(1);
		Assert.Equal(0.05f, Data.GetMobileInputSp(), 4);
	}

	[Fact]
	public void DamageToZeroEndsTheRoundAndLaterCoinsDontCount()
	{
		Ride();
		MotorControl motor = Player.GetComponent<MotorControl>();
		Data.AddCoin(1);
		// 100 damage empties the health; a coin added after that is not counted.
		motor.DoTakeDamage(100);
		Assert.Equal(0, motor.GetHealthRatio());
		Assert.True(Data.CheckIfGameFail());
		Data.AddCoin(1);
		Assert.Equal(1, Data.GetCoinSingleRound());
	}

	[Fact]
	public void RoadSpeedStaysBetweenMinus80AndMinus12()
	{
		Ride();
		Lift();
		// 1400 frames are 28 s of game time; by then the speed sits at -80, and decreases stop at
		// -12.
		Levels.Frames(1400);
		Assert.Equal(-80f, Data.GetRoadSpeed());
		Data.DoDecreaseRoadSpeed(20);
		Assert.Equal(-60f, Data.GetRoadSpeed());
		Data.DoDecreaseRoadSpeed(100);
		Assert.Equal(-12f, Data.GetRoadSpeed());
	}

	[Fact]
	public void WavesGrowPast1000And2500Metres()
	{
		Ride();
		Lift();
		HashSet<NPCarBehavior> seen = new HashSet<NPCarBehavior>();
		List<int> sizes = new List<int>();
		// 9000 frames are 180 s of game time.
		for (int i = 0; i < 9000; i++)
		{
			Engine.Frame();
			List<NPCarBehavior> fresh = Engine.FindAll<NPCarBehavior>().Where(seen.Add).ToList();
			if (fresh.Count == 0) continue;
			int distance = Data.GetDistanceSingleRound();
			// The cars new in one frame form a wave: at most 2 up to 1000 metres, 3 above that, 4
			// above 2500.
			Assert.True(fresh.Count <= (distance > 2500 ? 4 : distance > 1000 ? 3 : 2), fresh.Count + " cars at " + distance);
			sizes.Add(fresh.Count);
		}
		Assert.Equal(new[] { 2, 3, 4 }, sizes.Distinct().OrderBy(n => n));
		Assert.Equal(4, sizes.Last());
	}

	[Fact]
	public void CoinGroupComesBackOnlyWhenAllFourAreGone()
	{
		Ride();
		Lift();
		Transform coin1 = GameObject.Find("Coin1").transform, coin4 = GameObject.Find("Coin4").transform;
		// Parked at z 1000, Coin4 keeps the group from returning after Coin1 has passed; moved to
		// -60, it lets the group come back ahead, sharing an x.
		coin4.position = new Vector3(0, 0, 1000);
		Levels.Frames(360);
		Assert.False(coin1.GetComponent<CoinBehavior>().GetIsAlive());
		Assert.True(coin1.position.z < -50);

		coin4.position = new Vector3(0, 0, -60);
		Levels.Frames(180);
		Assert.True(coin1.GetComponent<CoinBehavior>().GetIsAlive());
		Assert.True(coin1.position.z > 30);
		Assert.Equal(coin1.position.x, coin4.position.x);
	}
}
