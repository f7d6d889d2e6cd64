/*
 * Stores an axis choice ("none", "x", "y", "xy") in the inherited string_0 field and maps it to
 * byte codes 0–3 and back. Unknown strings and codes above 3 both resolve to "none" (code 0).
 */
using WelriTec.Fields;

internal class AxisSelection : EnumAttributeBase
{
    internal AxisSelection()
	{
		this.string_0 = "none";
	}

	internal override void FromCode(byte code)
	{

		switch (code)
		{
			default:
				this.string_0 = "none";
				break;
			case 0:
				this.string_0 = "none";
				break;
			case 1:
				this.string_0 = "x";
				break;
			case 2:
				this.string_0 = "y";
				break;
			case 3:
				this.string_0 = "xy";
				break;
		}
	}

	internal override byte ToCode()
	{
		string text = this.string_0;
		// A null or unrecognized string fails every comparison and ends at code 0, the same as
		// "none".
		if (!(text == "none"))
		{
			if (!(text == "x"))
			{
				if (!(text == "y"))
				{
					if (!(text == "xy"))
					{
						return 0;
					}
					return 3;
				}
				else
				{
					return 2;
				}
			}
			else
			{
				return 1;
			}
		}
		return 0;
	}
}
