/*
 * Matches a layout box whose inner width is at least the condition's length, equality included.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class MaxWidthCondition : ExactWidthCondition {
    public MaxWidthCondition(ComponentValue feature, ComponentValue value) : base(feature, value) { }
    public override bool Matches(ILayoutBox box) { return GetValue().GetLength() <= box.GetInnerSize().Width; }
}
