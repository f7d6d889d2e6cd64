/// <summary>
/// Holds "clip" (code 0, the initial value) or "overflow" (code 1) in string_0. Other names are
/// ignored when set, and every code except 1 becomes "clip".
/// </summary>
internal class TextHorizontalOverflow : EnumAttributeBase
{
	internal TextHorizontalOverflow()
	{
		string_0 = "clip";
	}

	internal void SetHorizontalOverflowName(string value)
	{
		if ("clip" == value || "overflow" == value)
		{
			string_0 = value;
		}
	}

	internal override byte GetHorizontalOverflowCode()
	{
		if ("overflow" == string_0)
		{
			return 1;
		}
		return 0;
	}

	internal override void ApplyHorizontalOverflowCode(byte code)
	{
		if (1 == code)
		{
			string_0 = "overflow";
		}
		else
		{
			string_0 = "clip";
		}
	}
}
