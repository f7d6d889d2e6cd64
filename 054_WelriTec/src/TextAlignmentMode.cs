/// <summary>
/// Holds one of four alignment names in the inherited string_0, starting as "r". SetAlignmentName
/// ignores any other name. GetAlignmentCode maps ctr, dec, l and r to 0–3, and ApplyAlignmentCode
/// maps them back. Codes outside 0–3 become "l", not the initial "r".
/// </summary>
internal class TextAlignmentMode : EnumAttributeBase
{
	internal TextAlignmentMode()
	{
		string_0 = "r";
	}

	internal void SetAlignmentName(string value)
	{
		if (value == "ctr" || value == "dec" || value == "l" || value == "r")
		{
			string_0 = value;
		}
	}

	internal override byte GetAlignmentCode()
	{
		string text = string_0;
		if (!(text == "ctr"))
		{
			if (!(text == "dec"))
			{
				if (!(text == "l"))
				{
					if (!(text == "r"))
					{
						return 2;
					}
					return 3;
				}
				return 2;
			}
			return 1;
		}
		return 0;
	}

	internal override void ApplyAlignmentCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "l";
			break;
		case 3:
			string_0 = "r";
			break;
		case 2:
			string_0 = "l";
			break;
		case 0:
			string_0 = "ctr";
			break;
		case 1:
			string_0 = "dec";
			break;
		}
	}
}
