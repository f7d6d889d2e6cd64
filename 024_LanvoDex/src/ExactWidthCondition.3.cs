/*
 * Matches a layout box only when its inner width equals the condition's length exactly, with no
 * tolerance.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class ExactWidthCondition : ElementWidthCondition, ICondition {
    public ExactWidthCondition(ComponentValue feature, ComponentValue value) : base(feature, value) { }
    public override bool Matches(ILayoutBox box) {
        return GetValue().GetLength() == box.GetInnerSize().Width;
    }
}
