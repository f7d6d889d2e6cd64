/*
 * Converts an output target name held in the inherited string_0 field to a byte code 0–4 and back.
 * "none" at code 0 absorbs unknown names and codes above 4. After construction, only FromCode
 * assigns string_0 in this class.
 */
using WelriTec.Fields;

internal class OutputTarget : EnumAttributeBase
{
    internal OutputTarget()
	{
		this.string_0 = "none";
	}

	internal override byte ToCode()
	{
		string text = this.string_0;
		if (!(text == "none"))
		{
			if (!(text == "email"))
			{
				if (!(text == "hqprint"))
				{
					if (!(text == "print"))
					{
						// Null or unmatched text reaches code 0, so a FromCode of the result
						// yields "none".
						if (!(text == "screen"))
						{
							return 0;
						}
						return 4;
					}
					else
					{
						return 3;
					}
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
				this.string_0 = "email";
				break;
			case 2:
				this.string_0 = "hqprint";
				break;
			case 3:
				this.string_0 = "print";
				break;
			case 4:
				this.string_0 = "screen";
				break;
		}
	}
}
