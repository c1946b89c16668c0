using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Saved values outlive the run (encrypted ones are not stored as they are), strings come from the
/// English file (a missing key shows as itself), and settings fall back to their callers' defaults.</summary>
public class ServicesTests : EngineTest
{
	[Fact]
	public void SavedValueOutlivesTheRunAndEncryptedOnesAreEncoded()
	{
		SaveManager.Instance.AddEncryptedKey("SPECIAL_ORDER_COMPLETED_Order1");
		SaveManager.Instance.Save("SPECIAL_ORDER_COMPLETED_Order1", true);
		string path = Engine.PersistentDataPath;
		Engine.Reset();
		Engine.PersistentDataPath = path;
		SaveManager.Instance.AddEncryptedKey("SPECIAL_ORDER_COMPLETED_Order1");

		Assert.True(SaveManager.Instance.Load("SPECIAL_ORDER_COMPLETED_Order1", false));
		Assert.False(SaveManager.Instance.Load("SPECIAL_ORDER_LOCKED_Order1", false));
		foreach (string file in Directory.GetFiles(path))
		{
			Assert.DoesNotContain("True", File.ReadAllText(file));
		}
	}

	[Fact]
	public void StringsAndSettingsComeFromTheirFiles()
	{
		Assert.Equal("EN", LocalizationManager.Instance.Language);
		Assert.NotEqual("INGREDIENTS_TITLE", LocalizationManager.Instance.GetLocalizedString("INGREDIENTS_TITLE"));
		Assert.Equal("NO_SUCH_KEY", LocalizationManager.Instance.GetLocalizedString("NO_SUCH_KEY"));

		Assert.Equal(3600f, ConfigurationManager.Instance.GetFloatValue("MixingCompletionAngle", 1f));
		Assert.Equal(0.8f, ConfigurationManager.Instance.GetFloatValue("completionThreshold", 0.8f));
	}
}
