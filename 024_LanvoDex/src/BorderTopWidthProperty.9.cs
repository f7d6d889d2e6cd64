/*
 * Wraps a border width value as the top border width property, built either from CSS tokens or
 * from a ready value. Each read of Initial builds a new instance from the default width.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class BorderTopWidthProperty : PropertyBase<BorderWidthValue>
{

	internal BorderTopWidthProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.BorderTopWidth, nameToken, tokens)
	{
	}

	internal BorderTopWidthProperty(BorderWidthValue value) : base(PropertyType.BorderTopWidth, value)
	{
	}

	private BorderTopWidthProperty()
	{
	}

	protected override PropertyBase<BorderWidthValue> CreateInstance()
	{
		return new BorderTopWidthProperty();
	}

	public static BorderTopWidthProperty Initial
	{
		get
		{
			return new BorderTopWidthProperty(BorderWidthValue.CreateDefault());
		}
	}
}
