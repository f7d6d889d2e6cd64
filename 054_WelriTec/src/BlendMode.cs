/*
 * Keeps a blend mode name in the inherited string_0 field and maps the five names, in alphabetical
 * order, to codes 0–4. "screen" (code 4) is the fallback for unknown names and out-of-range codes,
 * so SetMode's round trip replaces any unrecognized string with "screen".
 */
using WelriTec.Fields;

internal class BlendMode : EnumAttributeBase
{
    internal BlendMode()
	{
		this.string_0 = "screen";
	}

	internal BlendMode SetMode(string value)
	{
		this.string_0 = value;
		this.FromCode(this.ToCode());
		return this;
	}

	internal override void FromCode(byte code)
	{

		switch (code)
		{
			default:
				this.string_0 = "screen";
				break;
			case 0:
				this.string_0 = "darken";
				break;
			case 1:
				this.string_0 = "lighten";
				break;
			case 2:
				this.string_0 = "mult";
				break;
			case 3:
				this.string_0 = "over";
				break;
			case 4:
				this.string_0 = "screen";
				break;
		}
	}

	internal override byte ToCode()
	{
		string text = this.string_0;
		if (!(text == "darken"))
		{
			if (!(text == "lighten"))
			{
				if (!(text == "mult"))
				{
					if (!(text == "over"))
					{
						// Unrecognized or null text gets code 4, the same code as "screen".
						if (!(text == "screen"))
						{
							return 4;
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
}
