/// <summary>
/// Holds "clip", "ellipsis" or "overflow" in string_0, starting as "clip", and ignores other names
/// when set. The get and apply methods map these to codes 0, 1 and 2, and any other code, such as
/// 5, becomes "clip".
/// </summary>
internal class TextOverflowMode : EnumAttributeBase
{
	internal TextOverflowMode()
	{
		string_0 = "clip";
	}

	internal void SetOverflowName(string value)
	{
		if ("clip" == value || "ellipsis" == value || "overflow" == value)
		{
			string_0 = value;
		}
	}

	internal override byte GetOverflowCode()
	{
		string text = string_0;
		if (!(text == "clip"))
		{
			if (!(text == "ellipsis"))
			{
				if (!(text == "overflow"))
				{
					return 0;
				}
				return 2;
			}
			return 1;
		}
		return 0;
	}

	internal override void ApplyOverflowCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "clip";
			break;
		case 2:
			string_0 = "overflow";
			break;
		case 1:
			string_0 = "ellipsis";
			break;
		}
	}
}
