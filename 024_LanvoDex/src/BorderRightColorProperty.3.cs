/*
 * Represents the right border colour as a ColorValue2. It is built from parsed terms, from a
 * System.Drawing.Color, or from a BorderColorValue. Values built in code pair the colour with
 * CssTerm.ForNone() rather than with a parsed term. Parsing reads one term and converts it with
 * CssColorParser into a BorderColorValue.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class BorderRightColorProperty : PropertyBase<ColorValue2>
{
	internal BorderRightColorProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BorderRightColor, term, terms)
	{
	}

	internal BorderRightColorProperty(Color color) : base(PropertyType.BorderRightColor, new ColorValue2(CssTerm.ForNone(), color))
	{
	}

	internal BorderRightColorProperty(BorderColorValue color) : base(PropertyType.BorderRightColor, new ColorValue2(CssTerm.ForNone(), color))
	{
	}

	private BorderRightColorProperty()
	{
	}

	internal override ColorValue2 ParseValue(IList<CssTerm> terms)
	{
		ComponentValueReader reader = new ComponentValueReader(this.GetSourceTerm(), terms);
		reader.ReadNext();
		CssTerm term = reader.GetCurrent();
		BorderColorValue color;
		// If the colour parser rejects the term, UnexpectedTokenException is thrown before
		// SetInitial runs, so a failed parse leaves the initial flag as it was.
		if (!new CssColorParser().TryParse(term, out color))
		{
			throw new UnexpectedTokenException(term);
		}
		this.SetInitial(reader.IsInitial());
		// Keeps the parsed term together with the converted colour in the resulting value.
		return new ColorValue2(term, color);
	}

	protected override PropertyBase<ColorValue2> CreateEmpty()
	{
		return new BorderRightColorProperty();
	}

	[SpecialName]
	internal static BorderRightColorProperty CreateBorderRightColor()
	{
		// The default is a BorderColorValue from its parameterless constructor, passed through the
		// BorderColorValue overload.
		return new BorderRightColorProperty(new BorderColorValue());
	}
}
