/*
 * Defines alignment-adjust as a typed style property. It is built from a token and a token list,
 * or from a ready AlignmentAdjustValue, and TypedValue turns the token list into that value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type alignment-adjust.
/// </summary>
internal class AlignmentAdjustProperty : TypedStyleProperty<AlignmentAdjustValue>
{
	internal AlignmentAdjustProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.AlignmentAdjust, token, list)
	{
	}

	internal AlignmentAdjustProperty(AlignmentAdjustValue value)
		: base(PropertyType.AlignmentAdjust, value)
	{
	}

	private AlignmentAdjustProperty()
	{
	}

	/// <summary>
	/// GetToken and the list are combined into one TokenSequence, and whatever ReadValue yields is
	/// wrapped unchanged. This method makes no count check of its own, so an empty list goes
	/// straight to the sequence.
	/// </summary>
	internal override AlignmentAdjustValue TypedValue(IList<TokenReader> list)
	{
		TokenSequence seq = new TokenSequence(GetToken(), list);
		return new AlignmentAdjustValue(seq.ReadValue());
	}

	protected override TypedStyleProperty<AlignmentAdjustValue> CreateInstance()
	{
		return new AlignmentAdjustProperty();
	}

	[SpecialName]
	public static AlignmentAdjustProperty DefaultValue()
	{
		return new AlignmentAdjustProperty(AlignmentAdjustValue.CreateDefault());
	}
}
