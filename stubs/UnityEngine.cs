// Stand-in for the Unity engine, which can't run here: the scene is a list of GameObjects,
// prefabs are read from Resources/ beside the program, and nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal static List<GameObject> scene = new List<GameObject> ();

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			// Also returns objects that SetActive(false) turned off, unlike Unity, whose
			// FindObjectsOfType skips inactive objects.
			return scene.ToArray ().SelectMany (go => new Object[] { go }.Concat (go.components)).OfType<T> ().ToArray ();
		}

		public static Object FindObjectOfType (Type type)
		{
			return Array.Find (FindObjectsOfType<Object> (), o => type.IsInstanceOfType (o));
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return FindObjectOfType (typeof(T)) as T;
		}

		/// <summary>
		/// Only adds new components of the same types, with default fields and position; Unity's
		/// Instantiate copies the object with all its values and children.
		/// </summary>
		public static Object Instantiate (Object original)
		{
			GameObject prefab = original as GameObject;
			GameObject copy = new GameObject (prefab.name);
			foreach (Component component in prefab.components) {
				copy.AddComponent (component.GetType ());
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
		public Rect rect;
	}

	public struct Rect
	{
		public float width;
		public float height;
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform = new Transform ();
		internal List<Component> components = new List<Component> ();
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			transform.gameObject = this;
			scene.Add (this);
		}

		public T AddComponent<T> () where T : Component
		{
			return AddComponent (typeof(T)) as T;
		}

		internal Component AddComponent (Type type)
		{
			Component component = Activator.CreateInstance (type, true) as Component;
			component.gameObject = this;
			components.Add (component);
			Call (component, "Awake");
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.Find (c => c is T) as T;
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public void SendMessage (string methodName)
		{
			foreach (Component component in components.ToArray ()) {
				Call (component, methodName);
			}
		}

		private static void Call (Component component, string methodName)
		{
			MethodInfo method = component.GetType ().GetMethod (methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null) {
				method.Invoke (component, null);
			}
		}

		public static GameObject Find (string name)
		{
			return scene.Find (go => go.name == name && go.activeSelf);
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		public Vector3 localScale;
		public Quaternion localRotation;
		private Transform _parent;
		private List<Transform> children = new List<Transform> ();

		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) {
					_parent.children.Remove (this);
				}
				_parent = value;
				if (value != null) {
					value.children.Add (this);
				}
			}
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}

	// Equals stays the field-by-field one of a struct.
#pragma warning disable 660, 661
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public static readonly Vector3 zero = new Vector3 (0, 0, 0);

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}

		public static bool operator == (Vector3 a, Vector3 b)
		{
			// Exact comparison, unlike Unity's Vector3 ==, which treats nearly equal vectors as
			// equal.
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool operator != (Vector3 a, Vector3 b)
		{
			return !(a == b);
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random ();

		public static int Range (int min, int max)
		{
			return generator.Next (min, max);
		}
	}

	public static class Mathf
	{
		public static int Min (int a, int b)
		{
			return Math.Min (a, b);
		}

		public static int FloorToInt (float f)
		{
			return (int)Math.Floor (f);
		}
	}

	public static class Resources
	{
		// kept out of the scene; a component for each section that names one
		public static Object Load (string path)
		{
			GameObject prefab = new GameObject (path);
			Object.scene.Remove (prefab);
			foreach (string line in File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".prefab"))) {
				Type type = typeof(Object).Assembly.GetType ("UnityEngine." + line.TrimEnd (':'));
				if (line.StartsWith ("  m_Name: ")) {
					prefab.name = line.Substring (10);
				} else if (type != null && type != typeof(Transform) && type.IsSubclassOf (typeof(Component))) {
					prefab.AddComponent (type);
				}
			}
			return prefab;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue)
		{
			return values.GetValueOrDefault (key, defaultValue);
		}

		public static void SetInt (string key, int value)
		{
			// Kept in memory for the run only, while Unity saves PlayerPrefs between runs.
			values [key] = value;
		}
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown }

	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public static class Application
	{
		public static event Action quitting;

		/// <summary>
		/// Only raises quitting, unlike Unity, which also shuts the player down.
		/// </summary>
		public static void Quit ()
		{
			if (quitting != null) {
				quitting ();
			}
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}
}
