/*
 * Holds a shape kind ("circle", "rect", "shape") in the inherited string_0 field as codes 0–2,
 * with "circle" as the fallback in both directions. SetShape assigns the value, then round-trips
 * it through ToCode and FromCode, so an unknown value becomes "circle".
 */
using WelriTec.Fields;

internal class ShapeKind : EnumAttributeBase
{
    internal ShapeKind()
	{
		this.string_0 = "circle";
	}

	internal ShapeKind SetShape(string value)
	{
		this.string_0 = value;
		this.FromCode(this.ToCode());
		return this;
	}

	internal override byte ToCode()
	{
		string text = this.string_0;
		if (!(text == "circle"))
		{
			if (!(text == "rect"))
			{
				// Unmatched or null text returns 0, identical to "circle".
				if (!(text == "shape"))
				{
					return 0;
				}
				return 2;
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
				this.string_0 = "circle";
				break;
			case 0:
				this.string_0 = "circle";
				break;
			case 1:
				this.string_0 = "rect";
				break;
			case 2:
				this.string_0 = "shape";
				break;
		}
	}
}
