/*
 * Exposes the five border-image properties of a computed style as typed values. Each getter calls
 * the inherited ivd with its property type and a freshly built initial instance of that property's
 * class, then returns what ilo yields. Nothing is cached here, so every call builds a new initial
 * instance before the lookup.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageProperties : ComputedStyleAccessor
{
	internal BorderImageProperties(StyleContext context)
		: base(context)
	{
	}

	[SpecialName]
	public ImageSliceValue ImageSlice()
	{
		// A new initial slice property is created on every call, even when the style declares its
		// own value.
		return this.ivd<BorderImageSliceProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, BorderImageSliceProperty.CreateInitial()).ilo();
	}

	[SpecialName]
	public spr1662 ImageWidth()
	{
		// The width uses RepeatLayer and its iny instance; the types follow the code rather than
		// the member names.
		return this.ivd<RepeatLayer>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, RepeatLayer.iny()).ilo();
	}

	[SpecialName]
	public CueValue ImageSource()
	{
		return this.ivd<NoneLayer>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, NoneLayer.aoca()).ilo();
	}

	[SpecialName]
	public BorderRepeatValue ImageRepeat()
	{
		// The repeat is the only getter here whose instance comes from a CreateDefault factory
		// rather than an initial one.
		return this.ivd<BorderImageRepeatProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, BorderImageRepeatProperty.CreateDefault()).ilo();
	}

	[SpecialName]
	public spr2190 ImageOutset()
	{
		return this.ivd<ImageLayer>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset, ImageLayer.nqh()).ilo();
	}
}
