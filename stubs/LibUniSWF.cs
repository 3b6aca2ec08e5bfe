// Stand-in for LibUniSWF, which can't be had here: a display list of the clips that the game's
// scripts look up, read from the blank placeholder Resources/Art/GameUI.swf.txt, with mouse events.
// Nothing is drawn. The host's part (all, takesMouse, hasListeners, dispatchEvent) lets the example
// and the tests find a clip by name and send it mouse events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using pumpkin.events;
using pumpkin.text;

namespace pumpkin.events
{
	public class CEvent
	{
		public string type;
		public object currentTarget;

		public CEvent(string type) { this.type = type; }
	}

	public class MouseEvent : CEvent
	{
		public const string MOUSE_ENTER = "mouseEnter";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_LEAVE = "mouseLeave";
		public const string MOUSE_UP = "mouseUp";

		public MouseEvent(string type) : base(type) { }
	}

	public class EventDispatcher
	{
		readonly List<KeyValuePair<string, Action<CEvent>>> listeners = new List<KeyValuePair<string, Action<CEvent>>>();

		public void addEventListener(string type, Action<CEvent> listener)
		{
			listeners.Add(new KeyValuePair<string, Action<CEvent>>(type, listener));
		}

		public bool hasListeners { get { return listeners.Count > 0; } }

		public void dispatchEvent(CEvent e)
		{
			e.currentTarget = this;
			foreach (KeyValuePair<string, Action<CEvent>> l in listeners.ToList())
				if (l.Key == e.type) l.Value(e);
		}
	}
}

namespace pumpkin.display
{
	public class DisplayObject : EventDispatcher
	{
		public string name;
		public float x, y, width, height;
		public float scaleX = 1f, scaleY = 1f, alpha = 1f;
		public bool visible = true;
		public bool mouseEnabled = true;
		public DisplayObjectContainer parent;

		/// <summary>Visible, and every parent visible.</summary>
		public bool shown { get { return visible && (parent == null || parent.shown); } }

		/// <summary>Visible and mouseEnabled, and every parent visible and mouseChildrenEnabled.</summary>
		public bool takesMouse { get { return visible && mouseEnabled && Opens(parent); } }

		static bool Opens(DisplayObjectContainer p)
		{
			return p == null || (p.visible && p.mouseChildrenEnabled && Opens(p.parent));
		}
	}

	public class DisplayObjectContainer : DisplayObject
	{
		public bool mouseChildrenEnabled = true;
		readonly List<DisplayObject> children = new List<DisplayObject>();

		public void addChild(DisplayObject child)
		{
			child.parent = this;
			children.Add(child);
		}

		public DisplayObject getChildByName(string name)
		{
			return children.Find(c => c.name == name);
		}

		/// <summary>Every object below this one, depth first.</summary>
		public IEnumerable<DisplayObject> all
		{
			get
			{
				return children.SelectMany(c => new[] { c }.Concat(c is DisplayObjectContainer ? ((DisplayObjectContainer)c).all : new DisplayObject[0]));
			}
		}
	}

	public class Stage : DisplayObjectContainer
	{
	}

	public class MovieClip : DisplayObjectContainer
	{
		public int currentFrame = 1;

		public MovieClip()
		{
		}

		/// <summary>
		/// "file:symbol": the named objects below [symbol] in Resources/file.txt, a line each: path,
		/// MovieClip or TextField, width, height.
		/// </summary>
		public MovieClip(string linkage)
		{
			string[] parts = linkage.Split(':');
			string symbol = null;
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", parts[0] + ".txt")))
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				if (words[0].StartsWith("["))
				{
					symbol = words[0].Trim('[', ']');
					continue;
				}
				if (symbol != parts[1]) continue;
				string[] path = words[0].Split('/');
				DisplayObjectContainer parent = this;
				for (int i = 0; i < path.Length - 1; i++) parent = (DisplayObjectContainer)parent.getChildByName(path[i]);
				DisplayObject child = words[1] == "TextField" ? new TextField() : new MovieClip();
				child.name = path[path.Length - 1];
				child.width = int.Parse(words[2]);
				child.height = int.Parse(words[3]);
				parent.addChild(child);
			}
		}

		public void gotoAndStop(int frame) { currentFrame = frame; }
	}

	/// <summary>The camera script that holds the stage; the latest one woken is the instance.</summary>
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static MovieClipOverlayCameraBehaviour instance;
		public Stage stage;

		void Awake()
		{
			instance = this;
			stage = new Stage();
		}
	}
}

namespace pumpkin.text
{
	public class TextField : pumpkin.display.DisplayObject
	{
		public string text = "";
	}
}

namespace pumpkin.utils
{
}
