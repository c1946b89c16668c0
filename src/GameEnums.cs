/// <summary>
/// Name conversions shared by the game's screens.
/// </summary>
public static class GameEnums
{
	/// <summary>
	/// The UPPER_SNAKE enum name of a CamelCase asset name, as BakingEnums.AssetNameToEnum gives it.
	/// </summary>
	public static string AssetNameToEnum(string assetName)
	{
		return BakingEnums.AssetNameToEnum(assetName);
	}
}
