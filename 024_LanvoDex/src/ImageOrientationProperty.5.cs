/*
 * Models an image-orientation declaration whose value is a CssOrientationValue. The default comes
 * from CssOrientationValue.aark().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ImageOrientationProperty : CssPropertyBase<CssOrientationValue>
{
	internal ImageOrientationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.ImageOrientation, term, terms)
	{
	}

	internal ImageOrientationProperty(CssOrientationValue value) : base(PropertyType.ImageOrientation, value)
	{
	}

	private ImageOrientationProperty()
	{
	}

	/// <summary>
	/// A reader is built over izh() and the terms, and addu() is called on it. Only after that does
	/// adds() yield the term passed to the CssOrientationValue constructor, so the value is taken
	/// through the reader rather than by indexing terms.
	/// </summary>
	internal override CssOrientationValue ParseValue(IList<CssTerm> terms)
	{
		CssTermReader reader = new CssTermReader(izh(), terms);
		reader.addu();
		return new CssOrientationValue(reader.adds());
	}

	protected override CssPropertyBase<CssOrientationValue> CreateEmpty()
	{
		return new ImageOrientationProperty();
	}

	public static ImageOrientationProperty DefaultImageOrientation()
	{
		return new ImageOrientationProperty(CssOrientationValue.aark());
	}
}
