/*
 * Expands a line-stacking shorthand into LineHeight, RubyOption and Shifts longhands. Each token
 * is classed by type and added at once as its own single-value property. CreateDefaults gives one
 * default per longhand, and CreateEmpty a bare instance for the base class.
 */
using System.Collections.Generic;

internal class LineStackingProperty : ListPropertyParser
{
	internal LineStackingProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, value, s)
	{ }

	private LineStackingProperty()
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking)
	{ }

	protected override ValueList ParseValue(IList<ValueDescriptor> values, ValueList cmd)
	{
		if (values.Count == 0)
		{
			throw new RuleException(ikz());
		}
		else
		{
			// Output follows input order with one property per token. For example,
			// KeywordMaxHeight followed by KeywordGridHeight yields two LineHeightProperty
			// entries.
			foreach (var curr in values)
			{
				// Unlisted token types match no case and add nothing, with no error. A list made
				// only of such tokens therefore returns cmd unchanged.
				switch (curr.wgm())
				{
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
						cmd.Add(new LineHeightProperty(ikz(), new[] { curr }));
						break;
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
						cmd.Add(new RubyOptionProperty(ikz(), new[] { curr }));
						break;
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
					case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
						cmd.Add(new ShiftsProperty(ikz(), new[] { curr }));
						break;
				}
			}
		}
		return cmd;
	}

	protected override ValueList CreateDefaults()
	{
		var cmd = new ValueList();
		cmd.Add(LineHeightProperty.whr());
		cmd.Add(RubyOptionProperty.ahfd());
		cmd.Add(ShiftsProperty.aiwl());
		return cmd;
	}

	protected override Property<AnimationValue> CreateEmpty()
	{
		return new LineStackingProperty();
	}
}
