/*
 * The transform-origin CSS property, built through the base class from tokens or from a ready
 * TransformOrigin. DoManualsParser makes a TransformOrigin straight from the whole token list,
 * DoGetLonghandParser returns an instance from the empty private constructor, and Default wraps
 * TransformOrigin.DefaultManuals in a new property object on each access.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class TransformOriginProperty:
CssPropertyBase<TransformOrigin> {

	#region Constructors

	internal TransformOriginProperty(CssTerm reader,
									IList<CssTerm> lstTokenReader):
	base(PropertyType.TransformOrigin, reader, lstTokenReader)
	{
	}

	internal TransformOriginProperty(TransformOrigin manuals):
	base(PropertyType.TransformOrigin, manuals)
	{
	}

	private TransformOriginProperty()
	{
	}

	#endregion

	#region Methods

	internal override TransformOrigin DoManualsParser(IList<CssTerm> lstTokenReader)
	{
		TransformOrigin cssManuals;
		cssManuals = new TransformOrigin(lstTokenReader);

		return cssManuals;
	}

	protected override CssPropertyBase<TransformOrigin> DoGetLonghandParser()
	{
		return new TransformOriginProperty();
	}

	#endregion

	#region Members

	public static TransformOriginProperty Default {
		get {
			return new TransformOriginProperty(TransformOrigin.DefaultManuals);
		}
	}

	#endregion
}
