/*
 * CSS transform-origin property that either builds its TransformOriginValue from tokens or wraps a
 * ready value, always under PropertyType.TransformOrigin.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransformOriginProperty : CssPropertyBase<TransformOriginValue>
{
	#region Constructors

	internal TransformOriginProperty(CssToken2 A_0, IList<CssToken2> A_1) : base(PropertyType.TransformOrigin, A_0, A_1)
	{
	}

	internal TransformOriginProperty(TransformOriginValue A_0) : base(PropertyType.TransformOrigin, A_0)
	{
	}

	/// <summary>
	/// Called within this class only by CreateEmpty, which hands the base class a blank instance of
	/// this type.
	/// </summary>
	private TransformOriginProperty()
	{
	}
	#endregion

	#region Public methods

	internal override TransformOriginValue CreateValue(IList<CssToken2> A_0)
	{
		return new TransformOriginValue(A_0);
	}

	protected override CssPropertyBase<TransformOriginValue> CreateEmpty()
	{
		return new TransformOriginProperty();
	}
	#endregion

	#region Public static properties

	/// <summary>
	/// Builds a new property on each call around TransformOriginValue.Initial().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static TransformOriginProperty Default()
	{
		return new TransformOriginProperty(TransformOriginValue.Initial());
	}
	#endregion
}
