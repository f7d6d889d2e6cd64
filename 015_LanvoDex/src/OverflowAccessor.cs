/*
 * Reads computed overflow-x, overflow-y and overflow-style for a style context. Each getter calls
 * ivd with its PropertyType and a default instance; ils() converts the X and Y values to Overflow,
 * and the style value is returned as ilo() gives it.
 */
using LanvoDex.General.Paper.Css.Model;

class OverflowAccessor : ComputedStyleAccessor
{
	internal OverflowAccessor(StyleContext context)
		: base(context)
	{
	}

	public Overflow OverflowX
	{
		get
		{
			return this.ivd<OverflowXProperty2>(PropertyType.OverflowX, OverflowXProperty2.CreateDefault()).ilo().ils();
		}
	}

	public Overflow OverflowY
	{
		get
		{
			return this.ivd<OverflowYDeclaration>(PropertyType.OverflowY, OverflowYDeclaration.ktz()).ilo().ils();
		}
	}

	public OverflowStyleValue OverflowBehavior
	{
		get
		{
			return this.ivd<OverflowStyleType>(PropertyType.OverflowStyle, OverflowStyleType.kua()).ilo();
		}
	}
}
