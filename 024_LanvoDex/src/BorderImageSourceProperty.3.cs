/*
 * Represents the border-image-source property as an ImageSourceValue. Parsing moves a
 * ComponentValueReader over the source term and term list once. It then stores the reader's
 * IsInitial result on the property through SetInitial and wraps the current term.
 * CreateBorderImageSource builds one from the default image source.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BorderImageSourceProperty : PropertyBase<ImageSourceValue>
{
	private BorderImageSourceProperty()
	{
	}

	internal BorderImageSourceProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BorderImageSource, term, terms)
	{
	}

	internal BorderImageSourceProperty(ImageSourceValue value) : base(PropertyType.BorderImageSource, value)
	{
	}

	internal override ImageSourceValue ParseValue(IList<CssTerm> terms)
	{
		ComponentValueReader reader = new ComponentValueReader(this.GetSourceTerm(), terms);
		// ReadNext runs before IsInitial and GetCurrent, so both of them see the term the reader
		// has moved to.
		reader.ReadNext();
		this.SetInitial(reader.IsInitial());
		return new ImageSourceValue(reader.GetCurrent());
	}

	protected override PropertyBase<ImageSourceValue> CreateEmpty()
	{
		return new BorderImageSourceProperty();
	}

	[SpecialName]
	public static BorderImageSourceProperty CreateBorderImageSource()
	{
		return new BorderImageSourceProperty(ImageSourceValue.CreateDefault());
	}
}
