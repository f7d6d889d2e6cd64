/// <summary>
/// Keeps a text direction name in the inherited string_0, starting as "horz". SetVerticalName
/// accepts eaVert, horz, mongolianVert, vert, vert270, wordArtVert and wordArtVertRtl and ignores
/// any others. GetVerticalCode numbers these 0 to 6 in that order, and ApplyVerticalCode inverts
/// the mapping. "horz" is code 1 and is also the result for an unmatched string or any code above
/// 6.
/// </summary>
internal class TextVerticalType : EnumAttributeBase
{
	internal TextVerticalType()
	{
		string_0 = "horz";
	}

	internal void SetVerticalName(string value)
	{
		if ("eaVert" == value || "horz" == value || "mongolianVert" == value || "vert" == value || "vert270" == value || "wordArtVert" == value || "wordArtVertRtl" == value)
		{
			string_0 = value;
		}
	}

	internal override byte GetVerticalCode()
	{
		string text = string_0;
		switch (text)
		{
		case "eaVert":
			return 0;
		case "horz":
			return 1;
		case "mongolianVert":
			return 2;
		case "vert":
			return 3;
		case "vert270":
			return 4;
		case "wordArtVert":
			return 5;
		case "wordArtVertRtl":
			return 6;
		default:
			return 1;
		}
	}

	internal override void ApplyVerticalCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "horz";
			break;
		case 0:
			string_0 = "eaVert";
			break;
		case 1:
			string_0 = "horz";
			break;
		case 2:
			string_0 = "mongolianVert";
			break;
		case 3:
			string_0 = "vert";
			break;
		case 4:
			string_0 = "vert270";
			break;
		case 5:
			string_0 = "wordArtVert";
			break;
		case 6:
			string_0 = "wordArtVertRtl";
			break;
		}
	}
}
