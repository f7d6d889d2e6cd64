/*
 * Holds the bottom property value, built from its name token and value tokens or from a ready
 * value. Initial returns a new instance holding the default value on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class BottomProperty : PropertyBase<BottomValue>
{

	internal BottomProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.Bottom, nameToken, tokens)
	{
	}

	internal BottomProperty(BottomValue value) : base(PropertyType.Bottom, value)
	{
	}

	private BottomProperty()
	{
	}

	protected override PropertyBase<BottomValue> CreateInstance()
	{
		return new BottomProperty();
	}

	public static BottomProperty Initial
	{
		get
		{
			return new BottomProperty(BottomValue.CreateDefault());
		}
	}
}
