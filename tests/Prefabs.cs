using System;
using System.IO;
using System.Security;
using UnityEngine;

/// <summary>The prefabs that the editor would have authored, registered with the engine stand-in under their
/// Resources paths: only the components that the game's code reads from them.</summary>
public static class Prefabs
{
	public const string GAME_SCENE = "Prefabs/GameScene/";

	/// <summary>An ingredient of the catalogue: a draggable IngredientObject (or the given subclass).</summary>
	public static GameObject Ingredient(string name, Type type = null)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<TouchableObject>();
		prefab.AddComponent(type ?? typeof(IngredientObject));
		prefab.transform.localScale = new Vector3(90f, 90f, 1f);
		prefab.GetComponent<IngredientObject>().m_TouchableObject = prefab.GetComponent<TouchableObject>();
		Engine.RegisterPrefab(GAME_SCENE + name, prefab);
		return prefab;
	}

	/// <summary>Each step view of the flow file: the view's class and its Next button (id 100).</summary>
	public static void RegisterStepViews()
	{
		Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
		parser.LoadXml(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "XML/Flow.xml")));
		foreach (SecurityElement view in parser.ToXml().Children)
		{
			Type type = view.Attribute("class") == null ? null : typeof(FlowManager).Assembly.GetType(view.Attribute("class"));
			if (type != null && type.GetField("m_NextButton") != null)
			{
				Engine.RegisterPrefab("Views/" + type.Name, StepView(type));
			}
		}
	}

	/// <summary>A step view's prefab, not registered: the view's class and its Next button (id 100) at the
	/// bottom right.</summary>
	public static GameObject StepView(Type type)
	{
		GameObject prefab = new GameObject(type.Name);
		prefab.SetActive(false);
		prefab.AddComponent(type);
		type.GetField("m_NextButton").SetValue(prefab.GetComponent<View>(), Button("Next", prefab, 450f, -330f, 100));
		return prefab;
	}

	/// <summary>The pause panel, its button at the top left, and the pause menu with its resume, back and quit
	/// buttons (ids 0 to 2) in a row.</summary>
	public static void RegisterPauseMenu()
	{
		GameObject panel = new GameObject("PausePanelController");
		panel.SetActive(false);
		panel.AddComponent<PausePanelController>().m_PauseButton = Button("Pause", panel, -450f, 330f, 0);
		Engine.RegisterPrefab("Managers/PausePanelController", panel);
		GameObject menu = new GameObject("PauseMenu");
		menu.SetActive(false);
		menu.AddComponent<PauseMenu>();
		for (int id = 0; id < 3; ++id)
		{
			Button("Button" + id, menu, -200f + id * 200f, 0f, id);
		}
		Engine.RegisterPrefab("Views/PauseMenu", menu);
	}

	private static UIButton Button(string name, GameObject parent, float x, float y, int id)
	{
		GameObject button = new GameObject(name, typeof(BoxCollider), typeof(UIButton));
		button.transform.parent = parent.transform;
		button.transform.position = new Vector3(x, y, 0f);
		button.transform.localScale = new Vector3(90f, 90f, 1f);
		button.GetComponent<UIButton>().m_UIButtonID = id;
		return button.GetComponent<UIButton>();
	}

	/// <summary>Every ingredient of the catalogue, as a plain IngredientObject.</summary>
	public static void RegisterIngredients()
	{
		Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
		parser.LoadXml(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "XML/Recipes/Ingredients.xml")));
		foreach (SecurityElement ingredient in parser.ToXml().Children)
		{
			Ingredient(ingredient.Attribute("name"));
		}
	}
}
