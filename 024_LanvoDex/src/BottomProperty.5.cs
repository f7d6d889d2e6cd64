/*
 * Declares the bottom property, created from a name with its terms, from a ready BottomValue, or
 * as a default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssProperty3<BottomValue>
{
	internal BottomProperty(CssTerm name, IList<CssTerm> values) : base(PropertyType.Bottom, name, values)
	{
	}

	internal BottomProperty(BottomValue value) : base(PropertyType.Bottom, value)
	{
	}

	private BottomProperty()
	{
	}

	/// <summary>
	/// Returns a blank instance made through the private constructor.
	/// </summary>
	protected override CssProperty3<BottomValue> CreateInstance()
	{
		return new BottomProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BottomProperty CreateDefault()
	{
		return new BottomProperty(BottomValue.CreateDefault());
	}
}
