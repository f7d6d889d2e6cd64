/// <summary>
/// Holds "none" (code 0) or "square" (code 1, the initial value) in string_0. Other names are
/// ignored, and any nonzero code becomes "square".
/// </summary>
internal class TextWrapping : EnumAttributeBase
{
	internal TextWrapping()
	{
		string_0 = "square";
	}

	internal void SetWrapName(string value)
	{
		if ("none" == value || "square" == value)
		{
			string_0 = value;
		}
	}

	internal override byte GetWrapCode()
	{
		if ("none" == string_0)
		{
			return 0;
		}
		return 1;
	}

	internal override void ApplyWrapCode(byte code)
	{
		if (code != 0)
		{
			string_0 = "square";
		}
		else
		{
			string_0 = "none";
		}
	}
}
