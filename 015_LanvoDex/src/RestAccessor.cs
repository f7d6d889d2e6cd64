/*
 * Reads the computed rest-after and rest-before properties for a style context through ivd with a
 * default instance, returning the ilo() values typed as FontWeightProperty.
 */
using LanvoDex.General.Paper.Css.Model;

class RestAccessor : ComputedStyleAccessor
{
	internal RestAccessor(StyleContext context)
		: base(context)
	{
	}

	public FontWeightProperty RestAfter
	{
		get
		{
			return this.ivd<CssRestEnd>(PropertyType.RestAfter, CssRestEnd.ahes()).ilo();
		}
	}

	public FontWeightProperty RestBefore
	{
		get
		{
			return this.ivd<CssRestStart>(PropertyType.RestBefore, CssRestStart.ilv()).ilo();
		}
	}
}
