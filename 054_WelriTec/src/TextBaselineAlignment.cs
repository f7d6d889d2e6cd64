/// <summary>
/// Keeps a baseline name in the inherited string_0, starting as "auto". SetBaselineName accepts
/// only auto, b, base, ctr or t and ignores anything else. GetBaselineCode numbers those names 0 to
/// 4 in that order, and ApplyBaselineCode reverses the mapping. Any code above 4 falls back to
/// "auto", so a byte of 7 yields "auto", which then reads back as 0.
/// </summary>
internal class TextBaselineAlignment : EnumAttributeBase
{
	internal TextBaselineAlignment()
	{
		string_0 = "auto";
	}

	internal void SetBaselineName(string value)
	{
		if ("auto" == value || "b" == value || "base" == value || "ctr" == value || "t" == value)
		{
			string_0 = value;
		}
	}

	internal override byte GetBaselineCode()
	{
		string text = string_0;
		if (!(text == "auto"))
		{
			if (!(text == "b"))
			{
				if (!(text == "base"))
				{
					if (!(text == "ctr"))
					{
						if (!(text == "t"))
						{
							return 0;
						}
						return 4;
					}
					return 3;
				}
				return 2;
			}
			return 1;
		}
		return 0;
	}

	internal override void ApplyBaselineCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "auto";
			break;
		case 0:
			string_0 = "auto";
			break;
		case 1:
			string_0 = "b";
			break;
		case 2:
			string_0 = "base";
			break;
		case 3:
			string_0 = "ctr";
			break;
		case 4:
			string_0 = "t";
			break;
		}
	}
}
