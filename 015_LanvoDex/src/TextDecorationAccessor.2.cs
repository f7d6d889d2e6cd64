/*
 * Reads computed text-decoration color, line, style and skip for a style context. DecorationColor
 * is the only getter here that checks for a missing property: without one it returns ivc().iva(),
 * otherwise it converts the declared color with ColorConverter3 against the same ivc() context.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

class TextDecorationAccessor : ComputedStyleAccessor
{
	internal TextDecorationAccessor(StyleContext context)
		: base(context)
	{
	}

	public Color DecorationColor
	{
		get
		{
			// ivd is called with no default instance here, which is why the result is checked for
			// null.
			TextDecorationColorProperty color = this.ivd<TextDecorationColorProperty>(PropertyType.TextDecorationColor);
			if (color != null)
			{
				return new ColorConverter3(color.ilo().GetColorValue(), this.ivc()).ksu();
			}
			return this.ivc().iva();
		}
	}

	public TextDecoration DecorationLine
	{
		get
		{
			return this.ivd<TextDecorationLineProperty>(TextDecorationLineProperty.CreateDefault()).ilo().ils();
		}
	}

	public TextDecorationStyle DecorationStyle
	{
		get
		{
			return this.ivd<DecorationValueItem>(DecorationValueItem.aher()).ilo().ils();
		}
	}

	public TextDecorationSkip DecorationSkip
	{
		get
		{
			return this.ivd<TextDecorationSkipProperty>(TextDecorationSkipProperty.CreateDefault()).ilo().ils();
		}
	}
}
