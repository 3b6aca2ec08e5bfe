// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts
// call, plus the host's part (class Engine) with which the example and the tests play the engine:
// levels, frames, prefabs and the keyboard axis. Nothing is drawn or heard; there are no forces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public enum Space { World, Self }

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>An int from min up to max, max excluded.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	/// <summary>One frame is 0.02 s of game time, scaled by timeScale.</summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get { return 0.02f * timeScale; } }
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>The host's part: where the keyboard holds the axis, -1 to 1.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>Ints kept in PlayerPrefs.txt in the current folder: read on first use, written on each SetInt.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> ints;

		static Dictionary<string, int> Ints
		{
			get
			{
				if (ints == null)
				{
					ints = new Dictionary<string, int>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							string[] pair = line.Split('=');
							ints[pair[0]] = int.Parse(pair[1]);
						}
				}
				return ints;
			}
		}

		public static int GetInt(string key)
		{
			int value;
			return Ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Ints[key] = value;
			File.WriteAllLines(file, Ints.Select(p => p.Key + "=" + p.Value));
		}

		internal static void Reload() { ints = null; }
	}

	public static class Application
	{
		/// <summary>Loads the level at the end of this frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}

	public class Object
	{
		public string name;

		/// <summary>Copies the object with its children and components, places it and wakes the copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			List<GameObject> copies = new List<GameObject>();
			GameObject copy = Copy((GameObject)original, null, copies);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			Engine.Wake(copies);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, List<GameObject> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			copies.Add(copy);
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				n.gameObject = copy;
				copy.components.Add(n);
			}
			foreach (Transform child in original.transform.children.ToList())
				Copy(child.gameObject, copy.transform, copies);
			return copy;
		}

		/// <summary>Removes the object and its children at the end of this frame.</summary>
		public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }

		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		/// <summary>A new object is in the level at once; Engine.Prefab takes it out.</summary>
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name) { return Engine.scene.Find(g => g.name == name); }
		public static GameObject FindWithTag(string tag) { return Engine.scene.Find(g => g.tag == tag); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	}

	/// <summary>
	/// Position and Euler angles are kept local to the parent; the world ones add the parent's.
	/// Angles read back in [0, 360).
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		Vector3 localAngles;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>Setting the parent keeps the local position and angles.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 localEulerAngles
		{
			get { return localAngles; }
			set { localAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		public Vector3 eulerAngles
		{
			get { return parent == null ? localAngles : Wrapped(parent.eulerAngles + localAngles); }
			set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
		}

		/// <summary>Rotating about right, up or forward adds the angle to that local angle.</summary>
		public void Rotate(Vector3 axis, float angle) { localEulerAngles = localAngles + axis * angle; }

		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Rotate(axis, angle); }

		public void Translate(Vector3 translation) { localPosition = localPosition + translation; }

		static Vector3 Wrapped(Vector3 v) { return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z)); }

		static float Wrap(float angle)
		{
			angle %= 360f;
			if (angle < 0) angle += 360f;
			return angle >= 360f ? 0f : angle;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>Awake, Start, FixedUpdate, Update, LateUpdate and OnCollisionEnter are found by name.</summary>
	public class MonoBehaviour : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	/// <summary>A box centred on its object, not turned with it.</summary>
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Transform transform;
		public ContactPoint[] contacts;
	}

	/// <summary>
	/// The host's part, not Unity's scripting API: the level builders, the level in play, prefabs and
	/// the frame loop.
	/// </summary>
	public static class Engine
	{
		public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		public static int loadedLevel;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static int? pendingLevel;

		static readonly HashSet<MonoBehaviour> awake = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Empties the world, as at the start of the program; PlayerPrefs are read again.</summary>
		public static void Reset()
		{
			Drop(g => true);
			doomed.Clear();
			pendingLevel = null;
			Time.timeScale = 1f;
			Input.SetAxis("Horizontal", 0f);
			PlayerPrefs.Reload();
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds level n and wakes it.</summary>
		public static void LoadLevel(int n)
		{
			Drop(g => !g.transform.root.gameObject.kept);
			loadedLevel = n;
			levels[n]();
			Wake(scene);
		}

		/// <summary>Takes the object and its children out of the level, for Instantiate to copy.</summary>
		public static GameObject Prefab(GameObject prefab)
		{
			foreach (GameObject g in Tree(prefab)) scene.Remove(g);
			return prefab;
		}

		public static List<T> FindAll<T>()
		{
			return scene.SelectMany(g => g.components).OfType<T>().ToList();
		}

		/// <summary>
		/// One frame: Start of new scripts; while time runs, FixedUpdate and the collision check;
		/// Update; LateUpdate (these of enabled scripts only); the Destroys asked for; last, a level asked for.
		/// </summary>
		public static void Frame()
		{
			Wake(scene);
			foreach (MonoBehaviour b in FindAll<MonoBehaviour>())
				if (started.Add(b)) Send(b, "Start");
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
				Collide();
			}
			Each("Update");
			Each("LateUpdate");
			HashSet<GameObject> gone = new HashSet<GameObject>(doomed.SelectMany(Tree));
			doomed.Clear();
			Drop(gone.Contains);
			if (pendingLevel.HasValue)
			{
				int n = pendingLevel.Value;
				pendingLevel = null;
				LoadLevel(n);
			}
		}

		internal static void Wake(IEnumerable<GameObject> objects)
		{
			foreach (MonoBehaviour b in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
				if (awake.Add(b)) Send(b, "Awake");
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			return new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));
		}

		static void Drop(Predicate<GameObject> gone)
		{
			scene.RemoveAll(gone);
			awake.RemoveWhere(b => gone(b.gameObject));
			started.RemoveWhere(b => gone(b.gameObject));
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in FindAll<MonoBehaviour>())
				if (started.Contains(b) && b.enabled) Send(b, message);
		}

		static void Send(Component c, string message, params object[] args)
		{
			MethodInfo method;
			if (!messages.TryGetValue((c.GetType(), message), out method))
				messages[(c.GetType(), message)] = method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(c, args);
		}

		/// <summary>
		/// Boxes on different roots, one of them with a Rigidbody that is not kinematic, that begin to
		/// overlap send OnCollisionEnter to the scripts of both objects.
		/// </summary>
		static void Collide()
		{
			List<BoxCollider> boxes = FindAll<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (a.transform.root == b.transform.root || !(Moving(a) || Moving(b)) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Hit(a, b);
					Hit(b, a);
				}
			touching = now;
		}

		static bool Moving(BoxCollider c)
		{
			Rigidbody body = c.rigidbody;
			return body != null && !body.isKinematic;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 d = a.transform.position - b.transform.position;
			return Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y && Math.Abs(d.z) * 2 < a.size.z + b.size.z;
		}

		static void Hit(BoxCollider self, BoxCollider other)
		{
			Collision collision = new Collision();
			collision.transform = other.transform;
			collision.contacts = new[] { new ContactPoint { point = (self.transform.position + other.transform.position) * 0.5f } };
			foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(b, "OnCollisionEnter", collision);
		}
	}
}
