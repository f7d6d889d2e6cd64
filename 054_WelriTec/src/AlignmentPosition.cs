/*
 * Holds an alignment token in the inherited string_0 field and converts it to and from a byte code
 * 0–8, ordered alphabetically. "tl" (code 7) is the fallback in both directions.
 */
using WelriTec.Fields;

internal class AlignmentPosition : EnumAttributeBase
{
    internal AlignmentPosition()
	{
		this.string_0 = "tl";
	}

	internal override void FromCode(byte code)
	{

		switch (code)
		{
			// Codes 9–255 become "tl", the same value as code 7.
			default:
				this.string_0 = "tl";
				break;
			case 0:
				this.string_0 = "b";
				break;
			case 1:
				this.string_0 = "bl";
				break;
			case 2:
				this.string_0 = "br";
				break;
			case 3:
				this.string_0 = "ctr";
				break;
			case 4:
				this.string_0 = "l";
				break;
			case 5:
				this.string_0 = "r";
				break;
			case 6:
				this.string_0 = "t";
				break;
			case 7:
				this.string_0 = "tl";
				break;
			case 8:
				this.string_0 = "tr";
				break;
		}
	}

	internal override byte ToCode()
	{
		switch (this.string_0)
		{
			case "b":
				return 0;
			case "bl":
				return 1;
			case "br":
				return 2;
			case "ctr":
				return 3;
			case "l":
				return 4;
			case "r":
				return 5;
			case "t":
				return 6;
			case "tl":
				return 7;
			case "tr":
				return 8;
			default:
				return 7;
		}
	}

	internal AlignmentPosition SetAlignment(string value)
	{
		this.string_0 = value;
		// The round trip snaps unknown input to the default. For example, "ctr" gives 3 and stays
		// "ctr", but null or "middle" gives 7 and becomes "tl".
		this.FromCode(this.ToCode());
		return this;
	}
}
