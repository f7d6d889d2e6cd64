/*
 * Matches a layout box whose outer width is no greater than the condition's length, equality
 * included.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MinOuterWidthCondition : OuterWidthCondition {
    public MinOuterWidthCondition(ComponentValue feature, ComponentValue value) : base(feature, value) { }
    public override bool Matches(ILayoutBox box) { return GetValue().GetLength() >= box.GetOuterSize().Width; }
}
