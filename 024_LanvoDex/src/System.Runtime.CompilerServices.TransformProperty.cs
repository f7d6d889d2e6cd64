/*
 * Binds the transform property type to TransformValue: CreateValue builds a TransformValue from a
 * token list, CreateEmpty10 returns a blank instance, and CreateDefault wraps
 * TransformValue.pcu().
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the transformational keyword of one or more steps used in the transform property.
/// </summary>
internal class TransformProperty : TypedCssProperty<TransformValue>
{
	#region Ctors

	internal TransformProperty(CssTokenReader token, System.Collections.Generic.IList<CssTokenReader> tokens)
		: base(PropertyType.Transform, token, tokens)
	{
	}

	internal TransformProperty(TransformValue value)
		: base(PropertyType.Transform, value)
	{
	}

	/// <summary>
	/// Reached only through CreateEmpty10.
	/// </summary>
	private TransformProperty()
	{
	}

	#endregion

	#region Abstracts

	internal override TransformValue CreateValue(System.Collections.Generic.IList<CssTokenReader> tokens)
	{
		return new TransformValue(tokens);
	}

	#endregion

	#region Overrides

	protected override TypedCssProperty<TransformValue> CreateEmpty10()
	{
		return new TransformProperty();
	}

	#endregion

	#region Statics

	public static TransformProperty CreateDefault()
	{
		return new TransformProperty(TransformValue.pcu());
	}

	#endregion
}
