/*
 * Enum-valued property over LineStackingStrategy, registered under
 * PropertyType.LineStackingStrategy. It is built from parsed tokens or a member, and
 * CreateInlineLineHeight gives one holding InlineLineHeight.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineHeightItem : EnumPropertyBase<LineStackingStrategy>
{
	internal LineHeightItem(ComponentValue value, IList<ComponentValue> tokens) : base(PropertyType.LineStackingStrategy, value, tokens)
	{
	}

	internal LineHeightItem(LineStackingStrategy value) : base(PropertyType.LineStackingStrategy, value)
	{
	}

	private LineHeightItem()
	{
	}

	/// <summary>
	/// Blank copies keep this concrete type.
	/// </summary>
	protected override PropertyBase<EnumValue<LineStackingStrategy>> CreateEmpty()
	{
		return new LineHeightItem();
	}

	public static LineHeightItem CreateInlineLineHeight()
	{
		return new LineHeightItem(LineStackingStrategy.InlineLineHeight);
	}
}
