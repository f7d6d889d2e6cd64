/*
 * Declares the marks property over the Marks enum, with parsing inherited from EnumPropertyBase
 * and a default of Marks.None.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class MarksProperty : EnumPropertyBase<Marks>
{
	internal MarksProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Marks, token, values)
	{
	}

	internal MarksProperty(Marks value) : base(PropertyType.Marks, value)
	{
	}

	private MarksProperty()
	{
	}

	/// <summary>
	/// Blank instance from the private constructor, which passes nothing to the base.
	/// </summary>
	protected override PropertyBase<StructValueNode<Marks>> CreateInstance()
	{
		return new MarksProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MarksProperty CreateDefault()
	{
		return new MarksProperty(Marks.None);
	}
}
