using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Feedback shared by the steps: the success checkmark and the popup shown when the device keeps the
/// photo library closed to the game.
/// </summary>
public class BakingCommonFunctions : SingletonBehaviour<BakingCommonFunctions>
{
	#region Constants
	private const string CHECKMARK_PREFAB_NAME = "Checkmark";
	private const string CHECKMARK_FOLDER = "Checkmark";
	private const float CHECKMARK_DURATION = 1.5f;
	private const string PHOTO_LIBRARY_POPUP_ACTION = "GO_TO_PHOTO_LIBRARY_POPUP";
	#endregion

	#region Public methods
	/// <summary>
	/// Shows the checkmark prefab ("Checkmark" + suffix, in Checkmark/) at the position for
	/// CHECKMARK_DURATION seconds, then removes it and calls onDisappeared (which may be null).
	/// </summary>
	public void ShowCheckmark(Vector3 position, Action onDisappeared, string suffix)
	{
		GameObject checkmark = RecipeAssetsLoader.LoadAssetItem(typeof(GameObject), CHECKMARK_PREFAB_NAME + suffix, CHECKMARK_FOLDER) as GameObject;
		if (checkmark != null)
		{
			checkmark.transform.position = position;
			Animation appearAnimation = checkmark.GetComponentInChildren<Animation>();
			if (appearAnimation != null)
			{
				appearAnimation.Play();
			}
		}
		StartCoroutine(HideCheckmark(checkmark, onDisappeared));
	}

	/// <summary>
	/// Opens the photo library popup over the current view; its close button returns to the view.
	/// </summary>
	public void ShowPhotosRestrictedPopup()
	{
		FlowManager.Instance.TriggerAction(PHOTO_LIBRARY_POPUP_ACTION);
	}
	#endregion

	#region Private methods
	private IEnumerator HideCheckmark(GameObject checkmark, Action onDisappeared)
	{
		yield return new WaitForSeconds(CHECKMARK_DURATION);

		if (checkmark != null)
		{
			Destroy(checkmark);
		}
		if (onDisappeared != null)
		{
			onDisappeared();
		}
	}
	#endregion
}
