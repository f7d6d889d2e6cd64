/*
 * Declares the bottom property as a typed property holding a BottomValue. Parsing from tokens is
 * left to the base class, CreateInstance hands it a blank instance, and CreateDefault wraps
 * BottomValue.ktf().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : PropertyBase<BottomValue>
{
	internal BottomProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.Bottom, owner, tokens)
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

	public static BottomProperty CreateDefault()
	{
		return new BottomProperty(BottomValue.ktf());
	}
}
