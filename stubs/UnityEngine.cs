// A plain stand-in for the Unity engine, which can't run here: what src/ and the example use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	internal const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	public string name;

	// Fields that point into the prefab point into the copy.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		var map = ((Component)original).gameObject.tree().SelectMany(g => g.parts.Prepend<Object>(g)).ToDictionary(o => (object)o, o => o.MemberwiseClone());
		foreach (object o in map.Values)
		{
			foreach (FieldInfo f in o.GetType().GetFields(members))
			{
				object v = f.GetValue(o);
				if (v is IList list)
				{
					v = list = (IList)(v is Array a ? a.Clone() : Activator.CreateInstance(v.GetType(), v));
					for (int i = 0; i < list.Count; i++)
					{
						list[i] = map.GetValueOrDefault(list[i], list[i]);
					}
				}
				f.SetValue(o, v == null ? v : map.GetValueOrDefault(v, v));
			}
		}
		var copy = (Component)map[original];
		// The rotation argument is ignored here, while Unity applies it to the copy.
		copy.transform.position = position;
		Engine.add(copy.gameObject);
		return copy;
	}

	/// <summary>
	/// Removes the object and its children from the scene at once, where Unity waits until the end
	/// of the frame; Unity also accepts a component, which this cast rejects.
	/// </summary>
	public static void Destroy(Object obj) => Engine.scene.RemoveAll(((GameObject)obj).tree().Contains);
	public static T[] FindObjectsOfType<T>() => Engine.scene.Where(g => g.active).SelectMany(g => g.parts.OfType<T>()).ToArray();
}

public class GameObject : Object
{
	public string tag;
	public bool active = true;
	public Transform transform;
	internal List<Component> parts = new();
	internal List<GameObject> children = new();

	public GameObject(string name, GameObject parent = null)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		transform.parent = parent?.transform;
		parent?.children.Add(this);
	}

	internal IEnumerable<GameObject> tree() => children.SelectMany(c => c.tree()).Prepend(this);
	public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.active && g.name == name);
	public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.active && g.tag == tag);
	public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

	public void SetActiveRecursively(bool state) => tree().ToList().ForEach(g => g.active = state);

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		parts.Add(c);
		return c;
	}
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public Renderer renderer => gameObject.GetComponent<Renderer>();
	public GUITexture guiTexture => gameObject.GetComponent<GUITexture>();
	public GUIText guiText => gameObject.GetComponent<GUIText>();
	public T[] GetComponentsInChildren<T>() => gameObject.tree().SelectMany(g => g.parts.OfType<T>()).ToArray();
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool started;
	public void StartCoroutine(IEnumerator routine) => Engine.step(new Engine.Routine(this, routine, null));
	public void StartCoroutine(string methodName) => Engine.step(new Engine.Routine(this, (IEnumerator)Engine.call(this, methodName), methodName));
	public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
}

public class Transform : Component
{
	public Transform parent;
	public Vector3 localPosition, eulerAngles;

	public Vector3 position
	{
		// Adds only the parent's position; Unity also applies the parent's rotation and scale.
		get => parent == null ? localPosition : parent.position + localPosition;
		set => localPosition = parent == null ? value : value - parent.position;
	}

	public void Translate(Vector3 translation) => localPosition += translation;
	// The old form, in radians.
	public void RotateAround(Vector3 axis, float angle) => eulerAngles += axis * (angle * 180 / Mathf.PI);
	public Transform Find(string name) => gameObject.children.FirstOrDefault(c => c.name == name)?.transform;
}

public class Renderer : Behaviour
{
	Material own;
	public Material material => own ??= new Material();
}

public class Collider : Behaviour
{
	public Vector3 size = new(1, 1, 1);
	public bool isTrigger;
}

public class Material : Object
{
	public Color color;
}

public class GUITexture : Behaviour
{
	public Texture texture;
}

public class GUIText : Behaviour
{
	public string text;
}

public class Texture : Object { }
public class GUISkin : Object { }
public enum KeyCode { S }
public record WaitForSeconds(float seconds);
public record struct Rect(float x, float y, float width, float height);

public enum Quaternion { identity }
public enum Color { black, white }

public record struct Vector3(float x, float y, float z)
{
	public static Vector3 zero, up = new(0, 1, 0), right = new(1, 0, 0), forward = new(0, 0, 1), back = forward * -1;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public static class Mathf
{
	public const float PI = (float)Math.PI;
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
	static System.Random generator = new();
	public static float value => generator.Next(16777217) / 16777216f;
	public static float Range(float min, float max) => min + value * (max - min);
	public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Time
{
	/// <summary>
	/// A fixed step for every frame, unlike Unity, where it follows the real frame time.
	/// </summary>
	public const float deltaTime = 0.02f;
	public static float time;
}

public static class Input
{
	public static float horizontal;
	public static KeyCode? down, up;
	public static bool GetKeyDown(KeyCode key) => down == key;
	public static bool GetKeyUp(KeyCode key) => up == key;
	/// <summary>
	/// The axis name is ignored, so every axis reads the same value, unlike Unity.
	/// </summary>
	public static float GetAxis(string axisName) => horizontal;
}

public static class GUI
{
	public static GUISkin skin;
	public static Vector3? click;
	public static bool Button(Rect position, string text) => click is Vector3 c && c.x >= position.x && c.x < position.x + position.width && c.y >= position.y && c.y < position.y + position.height;
}

public static class PlayerPrefs
{
	/// <summary>
	/// Kept in memory only and lost when the program exits, unlike Unity, which saves them.
	/// </summary>
	static Dictionary<string, float> floats = new();
	public static float GetFloat(string key, float defaultValue) => floats.GetValueOrDefault(key, defaultValue);
	public static void SetFloat(string key, float value) => floats[key] = value;
}

public static class Engine
{
	internal record Routine(MonoBehaviour owner, IEnumerator body, string name, float due = 0);

	internal static List<GameObject> scene = new();
	internal static List<Routine> routines = new();
	static HashSet<(Collider, Collider)> touching = new();
	static int frames;

	public static void load(params GameObject[] roots)
	{
		scene.Clear();
		add(roots);
	}

	internal static void add(params GameObject[] roots)
	{
		var loaded = roots.SelectMany(g => g.tree()).ToList();
		scene.AddRange(loaded);
		loaded.Where(g => g.active).SelectMany(g => g.parts.OfType<MonoBehaviour>()).ToList().ForEach(b => call(b, "Awake"));
	}

	internal static object call(MonoBehaviour b, string method) => b.GetType().GetMethod(method, Object.members)?.Invoke(b, null);

	internal static void step(Routine r)
	{
		routines.Remove(r);
		if (r.body.MoveNext())
		{
			// Every yielded value is cast to WaitForSeconds, unlike Unity, which also accepts null
			// and other yield instructions.
			routines.Add(r with { due = Time.time + ((WaitForSeconds)r.body.Current).seconds });
		}
	}

	static void send(IEnumerable<GameObject> objects, string message)
	{
		foreach (MonoBehaviour b in objects.ToList().SelectMany(g => g.parts.OfType<MonoBehaviour>()))
		{
			if (b.enabled && b.gameObject.active && scene.Contains(b.gameObject))
			{
				if (!b.started)
				{
					b.started = true;
					call(b, "Start");
				}
				call(b, message);
			}
		}
	}

	static bool overlap(Collider a, Collider b)
	{
		Vector3 d = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
		return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
	}

	public static void frame()
	{
		Time.time = ++frames * Time.deltaTime;
		send(scene, "Update");
		routines.RemoveAll(r => !scene.Contains(r.owner.gameObject));
		foreach (Routine r in routines.ToList())
		{
			if (routines.Contains(r) && r.due <= Time.time)
			{
				step(r);
			}
		}
		send(scene, "LateUpdate");
		var on = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		var now = on.SelectMany(a => on.Where(b => !a.isTrigger && b.isTrigger && overlap(a, b)).Select(b => (a, b))).ToHashSet();
		foreach ((Collider a, Collider b) in now.Except(touching))
		{
			// Only the non-trigger collider's object gets the message here, where Unity sends it
			// to both objects.
			send(new[] { a.gameObject }, "OnTriggerEnter");
		}
		touching = now;
		send(scene, "OnGUI");
		GUI.click = null;
		Input.down = Input.up = null;
	}
}
