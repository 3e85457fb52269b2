using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects the game's scene would hold, built in code with the inspector values their scripts
/// and comments imply. Art and sounds are blank placeholders. Everything is built under inactive
/// roots and then activated in order, so inspector values are in place before Awake runs, as when
/// the engine loads a scene. The parts are in the Scene*.cs files.
/// </summary>
public partial class Scene
{
	private readonly List<KeyValuePair<GameObject, bool>> roots = new List<KeyValuePair<GameObject, bool>>();

	public static Scene Build()
	{
		Scene scene = new Scene();
		scene.BuildManagers();
		scene.BuildGame();
		scene.BuildMenus();
		scene.BuildStore();
		scene.BuildSocial();
		foreach (KeyValuePair<GameObject, bool> root in scene.roots)
			root.Key.SetActive(root.Value);
		return scene;
	}

	/// <summary>The game's screen stack, top first (what the screen shows).</summary>
	public Stack<GameObject> ScreenStack
	{
		get
		{
			FieldInfo stackField = typeof(GameFlowController).GetField("screenStack", BindingFlags.Instance | BindingFlags.NonPublic);
			return (Stack<GameObject>)stackField.GetValue(GameFlowController.GetInstance());
		}
	}

	// *** Building blocks ***

	/// <summary>A root object, activated (when active is true) once the whole scene is built.</summary>
	protected GameObject Root(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		roots.Add(new KeyValuePair<GameObject, bool>(go, active));
		return go;
	}

	protected static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	protected static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Child(parent, name, active).AddComponent<T>();
	}

	/// <summary>An asset object: it takes part in the scene only once instantiated.</summary>
	protected static GameObject Prefab(string name)
	{
		return Engine.CreatePrefab(name);
	}

	protected static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Child<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>A clickable object with its collider and a caption; the caller adds its script.</summary>
	protected static GameObject Button(GameObject parent, string name, string caption = null)
	{
		GameObject button = Child(parent, name);
		button.AddComponent<BoxCollider>();
		if (caption != null)
			Label(button, "Label", caption);
		return button;
	}

	protected static T Button<T>(GameObject parent, string name, string caption = null) where T : Component
	{
		return Button(parent, name, caption).AddComponent<T>();
	}

	protected static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	protected static Texture2D Texture(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}

	protected static Material Material(string name)
	{
		return new Material((Shader)null) { name = name };
	}

	protected static AnimationClip AnimClip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}
}
