/*
 * Declares the border top width property, built either from a name with its terms or from a ready
 * BorderTopWidthValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssProperty3<BorderTopWidthValue>
{
	internal BorderTopWidthProperty(CssTerm name, IList<CssTerm> values) : base(PropertyType.BorderTopWidth, name, values)
	{
	}

	internal BorderTopWidthProperty(BorderTopWidthValue value) : base(PropertyType.BorderTopWidth, value)
	{
	}

	private BorderTopWidthProperty()
	{
	}

	protected override CssProperty3<BorderTopWidthValue> CreateInstance()
	{
		return new BorderTopWidthProperty();
	}

	/// <summary>
	/// Wraps BorderTopWidthValue.CreateDefault() through the value constructor, so no source terms
	/// are needed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static BorderTopWidthProperty CreateDefault()
	{
		return new BorderTopWidthProperty(BorderTopWidthValue.CreateDefault());
	}
}
