using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The album of finished recipes, kept across runs in the folder Gallery under Application.persistentDataPath: each item
/// is its dessert photo (GalleryItem_N.png) and, when given, its recipe card (GalleryItem_N.xml, read back with
/// new CompletedRecipeData(path)).
/// </summary>
public class GalleryItemManager : SingletonBehaviour<GalleryItemManager>
{
	#region Declarations
	private const string GALLERY_FOLDER = "Gallery";
	private const string ITEM_PREFIX = "GalleryItem_";
	private const string PHOTO_EXTENSION = ".png";
	private const string RECIPE_EXTENSION = ".xml";
	/// <summary>
	/// Key of the CompletedRecipeData in the item's information.
	/// </summary>
	private const string RECIPE_KEY = "RECIPE";
	#endregion

	#region member variables accessors
	private static string GalleryDirectory
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, GALLERY_FOLDER);
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Adds an item after the last one: the photo, and the recipe card found under RECIPE in the information.
	/// </summary>
	public void AddToGallery(Texture2D texture, Dictionary<string, object> info)
	{
		int index = 0;
		while (File.Exists(Path.Combine(GalleryDirectory, ITEM_PREFIX + index + PHOTO_EXTENSION)))
		{
			index++;
		}

		ImageManager.SaveTextureToDisk(GalleryDirectory, ITEM_PREFIX + index + PHOTO_EXTENSION, texture);

		object recipe;
		if (info != null && info.TryGetValue(RECIPE_KEY, out recipe) && recipe is CompletedRecipeData)
		{
			string path = Path.Combine(GalleryDirectory, ITEM_PREFIX + index + RECIPE_EXTENSION);
			try
			{
				((CompletedRecipeData)recipe).Save(path);
			}
			catch (Exception e)
			{
				Debug.LogError("GalleryItemManager: cannot write " + path + ": " + e.Message);
			}
		}
	}
	#endregion
}
