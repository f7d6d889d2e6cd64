/*
 * Holds transition-delay as an AnimationDelayValue built from the first value token. The default
 * comes from AnimationDelayValue.sxu().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represent property 'transition-delay' used to describe a time offset from
/// the time a property is changed.
/// </summary>
internal class TransitionDelayProperty: CssPropertyBase<AnimationDelayValue> {
	internal TransitionDelayProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.TransitionDelay, token, values) {
	}

	private TransitionDelayProperty() {
	}

	/// <summary>
	/// Used by CreateDefault to wrap a ready-made value without parsing.
	/// </summary>
	internal TransitionDelayProperty(AnimationDelayValue value): base(PropertyType.TransitionDelay, value) {
	}

	/// <summary>
	/// Only values[0] becomes the delay, and later tokens are not read. An empty list makes the
	/// indexer throw rather than raise a CssSyntaxException.
	/// </summary>
	internal override AnimationDelayValue ParseValue(IList<CssToken2> values) {
		return new AnimationDelayValue(values[0]);
	}

	protected override CssPropertyBase<AnimationDelayValue> CreateEmpty() {
		return new TransitionDelayProperty();
	}
	#region Static Members

	[System.Runtime.CompilerServices.SpecialName]
	static public TransitionDelayProperty CreateDefault() {
		return new TransitionDelayProperty(AnimationDelayValue.sxu());
	}
	#endregion
}
