using UnityEngine;

/// <summary>
/// Gives the game's cameras: the scene camera that shows the recipe (the GameObject "Main Camera" of the
/// first scene) and the camera of the interface ("GUI Camera" when the scene has one, else the main camera).
/// Each is found on first use and found again once it was destroyed.
/// </summary>
public class CameraManager : SingletonBehaviour<CameraManager>
{
	private const string MAIN_CAMERA_NAME = "Main Camera";
	private const string GUI_CAMERA_NAME = "GUI Camera";

	private Camera m_MainCamera = null;
	private Camera m_GUICamera = null;

	#region member variables accessors
	/// <summary>
	/// The scene camera: the camera on "Main Camera", else the scene's first enabled camera (Camera.main);
	/// null when the scene has no camera.
	/// </summary>
	public Camera MainCamera
	{
		get
		{
			if (m_MainCamera == null)
			{
				m_MainCamera = FindCamera(MAIN_CAMERA_NAME);
				if (m_MainCamera == null)
				{
					m_MainCamera = Camera.main;
				}
			}
			return m_MainCamera;
		}
	}

	/// <summary>
	/// The interface camera: the camera on "GUI Camera", else the main camera.
	/// </summary>
	public Camera GUICamera
	{
		get
		{
			if (m_GUICamera == null)
			{
				m_GUICamera = FindCamera(GUI_CAMERA_NAME);
			}
			return m_GUICamera != null ? m_GUICamera : MainCamera;
		}
	}
	#endregion

	#region private methods
	private static Camera FindCamera(string objectName)
	{
		GameObject cameraObject = GameObject.Find(objectName);
		return cameraObject != null ? cameraObject.GetComponent<Camera>() : null;
	}
	#endregion
}
