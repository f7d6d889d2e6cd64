/// <summary>
/// Stores a distribution name in the inherited string_0, starting as "l". SetDistributionName
/// accepts seven names and drops the rest. GetDistributionCode numbers them alphabetically: ctr 0,
/// dist 1, just 2, justLow 3, l 4, r 5, thaiDist 6. ApplyDistributionCode inverts that table, and a
/// code above 6, such as 9, becomes "l", which reads back as 4.
/// </summary>
internal class TextDistributionType : EnumAttributeBase
{
	internal TextDistributionType()
	{
		string_0 = "l";
	}

	internal void SetDistributionName(string value)
	{
		switch (value)
		{
		case "dist":
		case "thaiDist":
		case "just":
		case "justLow":
		case "l":
		case "r":
		case "ctr":
			string_0 = value;
			break;
		default:
			return;
		}
	}

	internal override byte GetDistributionCode()
	{
		string text = string_0;
		switch (text)
		{
		case "ctr":
			return 0;
		case "dist":
			return 1;
		case "just":
			return 2;
		case "justLow":
			return 3;
		case "l":
			return 4;
		case "r":
			return 5;
		case "thaiDist":
			return 6;
		default:
			return 4;
		}
	}

	internal override void ApplyDistributionCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "l";
			break;
		case 0:
			string_0 = "ctr";
			break;
		case 1:
			string_0 = "dist";
			break;
		case 2:
			string_0 = "just";
			break;
		case 3:
			string_0 = "justLow";
			break;
		case 4:
			string_0 = "l";
			break;
		case 5:
			string_0 = "r";
			break;
		case 6:
			string_0 = "thaiDist";
			break;
		}
	}
}
