/*
 * Matches only when the rule's length in points exactly equals the box's outer width, with no
 * tolerance.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

internal class OuterWidthRule : DimensionRule, ICondition {
	public OuterWidthRule(CssToken feature, CssToken value) : base(feature, value) { }

	public override bool IsCompatibleWith(LayoutBox box) {
		return GetLength().ToPoints() == box.OuterSize.Width;
	}
}
