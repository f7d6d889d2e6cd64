/*
 * Matches only when the rule's length in points exactly equals the box's inner width, with no
 * tolerance.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

internal class InnerWidthRule : DimensionRule, ICondition {
	public InnerWidthRule(CssToken feature, CssToken value) : base(feature, value) { }

	public override bool IsCompatibleWith(LayoutBox box) {
		return GetLength().ToPoints() == box.InnerSize.Width;
	}
}
