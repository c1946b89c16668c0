using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Creates the recipe's objects (bowls, desserts, tools, ingredients, trays...) from their prefabs,
/// found by name under Resources/Prefabs/GameScene/, in a sub-folder when one is given.
/// </summary>
public static class RecipeAssetsLoader
{
	private const string ASSETS_PATH = "Prefabs/GameScene/";

	#region Methods
	/// <summary>
	/// A new instance of the prefab, as its component of type T; null when the prefab lacks it.
	/// </summary>
	public static T LoadAssetItem<T>(string assetName, string path = "") where T : Component
	{
		return LoadAssetItem(typeof(T), assetName, path) as T;
	}

	/// <summary>
	/// A new instance of the prefab: the GameObject itself when the type is null or GameObject, else
	/// its component of that type; null when the prefab lacks it.
	/// </summary>
	public static object LoadAssetItem(Type type, string assetName, string path)
	{
		string assetPath = ASSETS_PATH + (string.IsNullOrEmpty(path) ? string.Empty : path + "/") + assetName;
		bool isGameObject = type == null || type == typeof(GameObject);
		Object asset = isGameObject ? Resources.Load(assetPath) : Resources.Load(assetPath, type);
		if (asset == null)
		{
			Debug.LogError("RecipeAssetsLoader: no " + (isGameObject ? "prefab" : type.Name) + " at " + assetPath);
			return null;
		}
		return Object.Instantiate(asset);
	}
	#endregion
}
