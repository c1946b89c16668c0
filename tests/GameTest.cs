using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using UnityEngine;

/// <summary>A test that runs the game from its start: the host's camera and start object, the intro skipped,
/// the main menu open. The log is kept; prefabs are what the editor would have authored.</summary>
public abstract class GameTest : EngineTest
{
	protected readonly StringWriter m_Log = new StringWriter();
	private readonly TextWriter m_Console = Console.Out;

	protected GameTest()
	{
		Restart();
		Console.SetOut(m_Log);
		new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 384f;
	}

	public override void Dispose()
	{
		Console.SetOut(m_Console);
		base.Dispose();
	}

	protected string Log { get { return m_Log.ToString(); } }

	/// <summary>A new run of the program: the engine's objects and the game's plain singletons are gone, the saved
	/// data stays.</summary>
	protected static void Restart()
	{
		string saved = Engine.PersistentDataPath;
		Engine.Reset();
		Engine.PersistentDataPath = saved;
		typeof(SpecialOrderManager).GetField("m_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>Starts the game and skips the intro movie: the main menu is open.</summary>
	protected void StartGame()
	{
		new GameObject("GameStart", typeof(GameStart));
		Engine.Run(0.2f, 0.1f);
		NativeMoviePlayer.Skip();
		Engine.Run(0.5f, 0.1f);
	}

	/// <summary>Starts the game with a view prefab for each step view of the flow (holding its Next button) and
	/// the catalogue's ingredients, with the test's own prefabs registered over them, and loads the recipe as the
	/// main menu does: its first step opens within the given seconds.</summary>
	protected void OpenRecipe(string recipe, Action prefabs = null, float seconds = 1f)
	{
		Prefabs.RegisterStepViews();
		Prefabs.RegisterIngredients();
		if (prefabs != null)
		{
			prefabs();
		}
		StartGame();
		RecipeManager.Instance.LoadRecipe(recipe);
		Engine.Run(seconds, 0.1f);
	}

	/// <summary>The open step's view: the view below the popups.</summary>
	protected static View StepView
	{
		get
		{
			foreach (View view in UnityEngine.Object.FindObjectsOfType(typeof(View)))
			{
				if (view.GetType().GetField("m_NextButton") != null && view.State != View.eStateId.CLOSING)
				{
					return view;
				}
			}
			return null;
		}
	}

	/// <summary>Moves on as the player does once a step is done: the Next button shows and is tapped.</summary>
	protected static void Next()
	{
		View view = StepView;
		view.GetType().GetMethod("ShowNextButton").Invoke(view, null);
		Tap((UIButton)view.GetType().GetField("m_NextButton").GetValue(view));
		Engine.Run(6f, 0.1f);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	protected static object Field(object target, string name)
	{
		return FieldInfo(target, name).GetValue(target);
	}

	/// <summary>Sets a field as the inspector would.</summary>
	protected static void Set(object target, string name, object value)
	{
		FieldInfo(target, name).SetValue(target, value);
	}

	/// <summary>The field of that name, public or not, on the target's class or one of its bases.</summary>
	private static FieldInfo FieldInfo(object target, string name)
	{
		Type type = target.GetType();
		while (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
		{
			type = type.BaseType;
		}
		return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	/// <summary>A touch, held for a frame, at a world position seen through the 1024 x 768 main camera.</summary>
	protected static void Touch(Vector3 world, bool pressed = true)
	{
		Engine.SetTouch(new Vector2(world.x + 512f, world.y + 384f), pressed);
		Engine.Step(0.1f);
	}

	protected static void Tap(Component target)
	{
		Touch(target.transform.position);
		Touch(target.transform.position, false);
	}

	/// <summary>An object with a 100 x 100 collider at a world position, holding the given components.</summary>
	protected static GameObject Touchable(string name, Transform parent, float x, float y, params Type[] components)
	{
		GameObject item = new GameObject(name, components);
		item.AddComponent<BoxCollider>();
		item.transform.parent = parent;
		item.transform.position = new Vector3(x, y, 0f);
		item.transform.localScale = new Vector3(90f, 90f, 1f);
		return item;
	}
}
