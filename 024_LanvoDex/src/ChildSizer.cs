/*
 * Measures by building a new ChildLayout on each call and passing it the available size.
 */
using System.Drawing;

internal class ChildSizer : spr᤺
{
    public ChildSizer(Bounds3 A_0, PageTextState A_1) : base(A_0, A_1)
    {
    }

    protected override ShapeGroup2 Measure(SizeF A_0, LayoutArgs A_1)
    {
        spr᳨ layout = new ChildLayout(ᜁ(), ibp);
        return layout.ᜀ(A_0, A_1.ᜅ());
    }
}
