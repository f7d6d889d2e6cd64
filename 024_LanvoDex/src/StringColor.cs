/*
 * Holds color text and turns it into a sprḈ on demand: empty text yields sprḈ.ទ, and any other
 * text is parsed by sprᣏ.ᜄ with the high byte forced on.
 */
using LanvoDex.General.Paper.Word.Convert;

internal class StringColor : spr᷏
{
	private string colorText;

	public StringColor()
	{
	}

	public StringColor(string A_0)
	{
		ColorText = A_0;
	}

	public string ColorText
	{
		get
		{
			// A null value, whether never set or assigned, reads back as an empty string.
			if (colorText == null)
			{
				colorText = string.Empty;
			}
			return colorText;
		}
		set
		{
			colorText = value;
		}
	}

	protected override sprḈ ᜀ(sprᮝ A_0)
	{
		if (ColorText.Length == 0)
		{
			return sprḈ.ទ;
		}
		return Parse(ColorText);
	}

	public override bi ᜇ()
	{
		StringColor clone = new StringColor();
		clone.ColorText = ColorText;
		ᜀ(clone);
		return clone;
	}

	internal static sprḈ Parse(string A_0)
	{
		// ORing with -16777216 (0xFF000000) sets the top eight bits, so 0x00336699 becomes
		// 0xFF336699.
		return new sprḈ(sprᣏ.ᜄ(A_0) | -16777216);
	}
}
