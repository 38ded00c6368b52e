// Stand-in for the Unity engine, the host of the game's scripts: only the members that the scripts
// and the example call, and the engine's frames that run Start, Update and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		internal static List<GameObject> world = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			world.Add(this);
		}

		/// <summary>
		/// Unity stops an object's coroutines when it is deactivated; here they are kept and only
		/// pause, since hidden objects get no frames, and carry on once shown again.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Unlike Unity, which calls Awake as soon as a component is added to an active object,
		/// this stub never calls Awake; only Start and Update run, from the frames.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only appends to the new parent's children; Unity also removes the transform from its old
		/// parent.
		/// </summary>
		public void SetParent(Transform parent) => parent.children.Add(this);
	}

	public class MonoBehaviour : Component
	{
		class Routine
		{
			public string name;
			public IEnumerator body;
			public double due;
		}

		readonly List<Routine> routines = new List<Routine>();
		bool started;

		public void StartCoroutine(IEnumerator routine) => Resume(new Routine { body = routine });

		public void StartCoroutine(string methodName) => Resume(new Routine { name = methodName, body = (IEnumerator)Call(methodName) });

		public void StopCoroutine(string methodName) => routines.RemoveAll(routine => routine.name == methodName);

		object Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

		// Runs the coroutine up to its next yield, then waits as long as it asks.
		void Resume(Routine routine)
		{
			routines.Remove(routine);
			if (routine.body.MoveNext())
			{
				routine.due = Engine.now + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
				routines.Add(routine);
			}
		}

		internal void Frame()
		{
			if (!started)
			{
				started = true;
				Call("Start");
			}
			Call("Update");
			foreach (Routine routine in routines.ToList())
				if (routines.Contains(routine) && routine.due <= Engine.now + 1e-9)
					Resume(routine);
		}
	}

	// What the engine does around the scripts: loads a scene and runs fixed frames of 1/60 s.
	public static class Engine
	{
		internal static double now;

		public static void NewScene() => GameObject.world.Clear();

		public static void Run(float seconds)
		{
			for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
			{
				Time.deltaTime = 1 / 60f;
				now += 1 / 60.0;
				foreach (GameObject shown in GameObject.world.ToList())
					if (shown.activeSelf)
						foreach (MonoBehaviour behaviour in shown.components.OfType<MonoBehaviour>().ToList())
							behaviour.Frame();
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y) : this(x, y, 0) { }

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (float)(1 << 24);

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		// No browser here: the address is written out instead.
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	// The art is missing: a sprite is a named blank placeholder.
	public class Sprite : Object
	{
		public Sprite(string name) => this.name = name;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		float fill = 1;
		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
	}

	public class Button : Component { }

	public class GridLayoutGroup : Component { }
}
