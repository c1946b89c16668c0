using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Takes pictures: renders a camera into a texture of the asked size, and writes textures to disk as PNG files.
/// </summary>
public static class ImageManager
{
	#region Declarations
	private const int DEPTH_BUFFER_BITS = 24;
	#endregion

	#region public methods
	/// <summary>
	/// Renders the camera into the render texture, or into a temporary one of the size destroyed afterwards, and reads
	/// the picture back into a new texture of the size, applied when asked. Without a camera the picture is blank.
	/// </summary>
	public static Texture2D RenderToTexture(Camera camera, int width, int height, TextureFormat format, RenderTextureFormat renderTextureFormat,
											RenderTexture renderTexture, bool mipmap, bool apply)
	{
		RenderTexture target = renderTexture != null ? renderTexture : new RenderTexture(width, height, DEPTH_BUFFER_BITS, renderTextureFormat);
		if (camera != null)
		{
			camera.targetTexture = target;
			camera.Render();
			camera.targetTexture = null;
		}

		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = target;
		Texture2D texture = new Texture2D(width, height, format, mipmap);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		if (apply)
		{
			texture.Apply();
		}
		RenderTexture.active = previous;

		if (renderTexture == null)
		{
			Object.Destroy(target);
		}
		return texture;
	}

	/// <summary>
	/// Writes the texture as a PNG file in the directory, creating it when missing; an existing file is replaced.
	/// </summary>
	public static void SaveTextureToDisk(string directory, string fileName, Texture2D texture)
	{
		string path = Path.Combine(directory, fileName);
		try
		{
			Directory.CreateDirectory(directory);
			File.WriteAllBytes(path, texture.EncodeToPNG());
		}
		catch (Exception e)
		{
			Debug.LogError("ImageManager: cannot write " + path + ": " + e.Message);
		}
	}
	#endregion
}
