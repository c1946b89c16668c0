using System.Text;

/// <summary>
/// The game's enums named in its data (recipe components, ingredient catalogue, step units, dessert
/// recipes) and the conversion from asset names to enum names.
/// </summary>
public static class BakingEnums
{
	#region Types
	/// <summary>
	/// The type attribute of a recipe's Component element.
	/// </summary>
	public enum eComponentTypes
	{
		BOWL,
		DESSERT,
		TOOL,
	}

	/// <summary>
	/// The Category attribute of an ingredient in the catalogue.
	/// </summary>
	public enum eIngredientCategory
	{
		OTHER,
		SOLID,
		LIQUID,
	}

	/// <summary>
	/// The unit of an ingredient quantity: UNIT counts items, any other unit is measured.
	/// </summary>
	public enum eIngredientUnit
	{
		UNIT,
		DROP,
	}

	/// <summary>
	/// The recipes, as AssetNameToEnum gives their names.
	/// </summary>
	public enum eDessertTypes
	{
		SMURFETTE_PRINCESS_CAKE,
		SMURFBERRY_POPS,
		MIVILIN_SHAKE,
		MIVILIN_HOUSE_CAKE,
		MIVILIN_HEAD_CAKE_POPS,
	}
	#endregion

	#region Methods
	/// <summary>
	/// Turns a CamelCase asset name into an UPPER_SNAKE enum name: "MivilinHeadCakePops" gives
	/// "MIVILIN_HEAD_CAKE_POPS". A name already in capitals is kept ("START"), and the last capital of
	/// a run starts a new word when a lower case letter follows it.
	/// </summary>
	public static string AssetNameToEnum(string assetName)
	{
		StringBuilder enumName = new StringBuilder(assetName.Length + 8);
		for (int i = 0; i < assetName.Length; ++i)
		{
			char current = assetName[i];
			if (i > 0 && char.IsUpper(current))
			{
				char previous = assetName[i - 1];
				bool isNextLower = i + 1 < assetName.Length && char.IsLower(assetName[i + 1]);
				if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && isNextLower))
				{
					enumName.Append('_');
				}
			}
			enumName.Append(char.ToUpperInvariant(current));
		}
		return enumName.ToString();
	}
	#endregion
}
