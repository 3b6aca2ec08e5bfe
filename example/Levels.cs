// The engine's part that its scenes would play: level 0 (the menu) and level 1 (the ride) built from
// the game's own scripts, with their names, tags and inspector fields, and the host's moves on them
// (frames, mouse events, the status line) that the start and the tests share.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public static class Levels
{
	/// <summary>The Player's isMobileControl: touch arrows when true, the keyboard axis when false.</summary>
	public static bool isMobileControl = true;

	/// <summary>Starts the game as the program does: an empty world, the two levels, level 0 loaded.</summary>
	public static void Start(bool mobileControl)
	{
		isMobileControl = mobileControl;
		Engine.Reset();
		Engine.levels[0] = Menu;
		Engine.levels[1] = Ride;
		Engine.LoadLevel(0);
	}

	static void Menu()
	{
		Console.WriteLine("load level 0");
		// Kept across loads by its own Awake, so only the first visit makes it.
		if (GameObject.Find("GlobalData") == null) new GameObject("GlobalData").AddComponent<GlobalData>();
		Make("Main Camera", new Vector3(0, 1, -10), null).AddComponent<MovieClipOverlayCameraBehaviour>();
		GameObject ui = new GameObject("ReadyUI");
		ui.AddComponent<ReadyUI>().raceBtnSound = new AudioClip();
		ui.AddComponent<Ad_ReadyUI>();
		new GameObject("MotorBike").AddComponent<ReadyRoomMotorBehavior>();
	}

	static void Ride()
	{
		Console.WriteLine("load level 1");
		GameObject data = new GameObject("GameDataManager");
		data.tag = "GAMEDATA";
		data.AddComponent<GameData>();
		CoinManager coins = data.AddComponent<CoinManager>();
		string[] lanes = { "L", "M", "R" };
		for (int lane = 0; lane < 3; lane++)
			for (int i = 1; i <= 4; i++)
				Set(coins, "CoinSpawn" + lanes[lane] + i, Make("CoinSpawn" + lanes[lane] + i, new Vector3(3.2f * lane - 3.2f, 0, 36 + 4 * i), data.transform).transform);
		for (int i = 1; i <= 4; i++)
		{
			GameObject coin = Body("Coin" + i, new Vector3(0, 0, 36 + 4 * i), new Vector3(1, 1, 1), false);
			coin.AddComponent<CoinBehavior>().CoinSound1 = new AudioClip();
			Set(coins, "Coin" + i, coin);
		}

		NPCarManager cars = data.AddComponent<NPCarManager>();
		for (int i = 1; i <= 5; i++)
		{
			GameObject car = Body("NPCar" + i, new Vector3(), new Vector3(2.2f, 1.5f, 4.5f), false);
			car.AddComponent<NPCarBehavior>();
			Set(cars, "NPC" + i, Engine.Prefab(car));
		}
		for (int i = 1; i <= 8; i++)
			Set(cars, "Spawn" + i, Make("Spawn" + i, new Vector3(3.2f * ((i - 1) % 4) - 4.8f, 0, i <= 4 ? 90 : 105), data.transform).transform);

		GameObject player = Body("Player", new Vector3(0, 0, -25), new Vector3(1, 1.5f, 2.5f), true);
		player.tag = "Player";
		MotorControl motor = player.AddComponent<MotorControl>();
		motor.isMobileControl = isMobileControl;
		motor.BodyModel = Make("BodyModel", new Vector3(), player.transform).transform;
		Make("FrontWheel", new Vector3(0, 0.3f, 0.8f), motor.BodyModel).AddComponent<WheelRotate>();
		Make("RearWheel", new Vector3(0, 0.3f, -0.8f), motor.BodyModel).AddComponent<WheelRotate>();
		motor.idleSound1 = Make("IdleSound", new Vector3(), player.transform);
		motor.idleSound1.AddComponent<AudioSource>();
		motor.crashSound1 = new AudioClip();
		motor.crashBrakeSound = new AudioClip();

		GameObject cam = Make("Main Camera", new Vector3(0, 3, -33.52f), null);
		cam.AddComponent<Camera>();
		cam.AddComponent<CamFollow>().FollowTarget = player.transform;
		cam.AddComponent<CamCrashZoom>();
		cam.AddComponent<MovieClipOverlayCameraBehaviour>();
		motor.myCam = cam.transform;

		Road_behavior[] roads = new Road_behavior[3];
		for (int i = 0; i < 3; i++) roads[i] = Make("Road" + (i + 1), new Vector3(0, -0.4f, 30 * i - 18), null).AddComponent<Road_behavior>();
		// Each tile jumps behind the one that is furthest ahead when it passes.
		for (int i = 0; i < 3; i++) roads[i].JumpToTarget = roads[(i + 2) % 3].transform;

		foreach (string tag in new[] { "SFX1", "SFX2", "CoinSFX" })
		{
			GameObject effect = new GameObject(tag);
			effect.tag = tag;
			effect.AddComponent<ParticleSystem>();
		}
		GameObject driveBy = new GameObject("DriveBySound");
		driveBy.tag = "DriveSound";
		driveBy.AddComponent<AudioSource>();

		GameObject ui = new GameObject("GameUI");
		ui.AddComponent<AudioSource>();
		ui.AddComponent<GameUI>().nextBtnSound = new AudioClip();
		ui.AddComponent<AdGameUI>();
	}

	static GameObject Make(string name, Vector3 localPosition, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	static GameObject Body(string name, Vector3 position, Vector3 size, bool kinematic)
	{
		GameObject g = Make(name, position, null);
		g.AddComponent<Rigidbody>().isKinematic = kinematic;
		g.AddComponent<BoxCollider>().size = size;
		return g;
	}

	/// <summary>Sets an inspector field by name, as a scene does.</summary>
	static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field).SetValue(script, value);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	/// <summary>The named clip on the stage of the level in play, or null.</summary>
	public static DisplayObject Clip(string name)
	{
		return MovieClipOverlayCameraBehaviour.instance.stage.all.FirstOrDefault(d => d.name == name);
	}

	/// <summary>Sends the mouse events to the named clip; false, sending none, when it can't take them.</summary>
	public static bool Mouse(string name, params string[] types)
	{
		DisplayObject clip = Clip(name);
		if (clip == null || !clip.takesMouse) return false;
		foreach (string type in types) clip.dispatchEvent(new MouseEvent(type));
		return true;
	}

	public static string Status()
	{
		Stage stage = MovieClipOverlayCameraBehaviour.instance.stage;
		string line = "level " + Engine.loadedLevel
			+ " | " + string.Join(" ", stage.all.OfType<TextField>().Where(t => t.shown).Select(t => t.name + "=" + t.text))
			+ " | buttons: " + string.Join(" ", stage.all.Where(d => d.takesMouse && d.hasListeners).Select(d => d.name))
			+ " | volume " + Number(AudioListener.volume);
		if (Engine.loadedLevel == 1)
			line += " | hp " + Number(Clip("LifeBar").scaleX) + " | x " + Number(GameObject.Find("Player").transform.position.x)
				+ " | cars " + Engine.FindAll<NPCarBehavior>().Count;
		return line;
	}

	static string Number(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
