// Stand-in for the device's sharing services (SharingController, global namespace): the social network post, the
// e-mail composer and the photo library. Nothing leaves the machine: a post and an e-mail are written to the log, the
// e-mail's attachment and the photo-library picture are written as PNG files under Application.persistentDataPath,
// and each call reports its result at once through ResultCallback, as the device's plugin reports to the game.
// The stand-in device has a mail account and lets the game into its photo library. Written from the game's calls, not
// from an original library.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Shares a picture; each call ends by handing its result to <see cref="ResultCallback"/>.
/// </summary>
public static class SharingController
{
	private const string PHOTO_LIBRARY_FOLDER = "PhotoLibrary";
	private const string SENT = "SENT";
	private const string DISCARDED = "DISCARDED";

	/// <summary>
	/// Receives each call's result: whether it succeeded, and its description: SENT (the post or e-mail went out),
	/// DISCARDED (the picture left the app for the photo library) or PHOTOS_RESTRICTED (the library is closed to the app).
	/// </summary>
	public static Action<bool, string> ResultCallback;

	/// <summary>Whether the device can send e-mail: it has a mail account.</summary>
	public static bool CanSendEmail()
	{
		return true;
	}

	/// <summary>Posts the picture with the text and link named by the localization keys.</summary>
	public static void PostOnFacebook(Texture2D photo, string attachmentName, string textKey, string urlKey)
	{
		Debug.Log("Sharing: posted " + attachmentName + " (" + photo.width + "x" + photo.height + ") with " + textKey + " and " + urlKey);
		Report(true, SENT);
	}

	/// <summary>Writes the picture as the attachment file (attachmentPath/attachmentName) and sends the e-mail made of the keys' texts.</summary>
	public static void SendEmail(Texture2D photo, string attachmentPath, string attachmentName, string attachmentNameKey, string subjectKey, string bodyPart1Key, string bodyPart2Key, string urlKey)
	{
		string file = WritePng(Path.Combine(Application.persistentDataPath, attachmentPath), attachmentName, photo);
		Debug.Log("Sharing: e-mail " + subjectKey + " (" + bodyPart1Key + ", " + bodyPart2Key + ", " + urlKey + ") sent with " + file + " as " + attachmentNameKey);
		Report(true, SENT);
	}

	/// <summary>Adds the picture to the photo library, a new file named after the key.</summary>
	public static void AddToPhotoLibrary(Texture2D photo, string attachmentNameKey)
	{
		string directory = Path.Combine(Application.persistentDataPath, PHOTO_LIBRARY_FOLDER);
		int index = Directory.Exists(directory) ? Directory.GetFiles(directory).Length : 0;
		string file = WritePng(directory, attachmentNameKey + "_" + index + ".png", photo);
		Debug.Log("Sharing: " + file + " added to the photo library");
		Report(true, DISCARDED);
	}

	private static string WritePng(string directory, string fileName, Texture2D photo)
	{
		Directory.CreateDirectory(directory);
		string file = Path.Combine(directory, fileName);
		File.WriteAllBytes(file, photo.EncodeToPNG());
		return file;
	}

	private static void Report(bool success, string description)
	{
		if (ResultCallback != null)
		{
			ResultCallback(success, description);
		}
	}
}
