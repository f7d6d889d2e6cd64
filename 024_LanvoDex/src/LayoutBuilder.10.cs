/*
 * Lays out content by building a DefaultLayoutEngine from hga() and hfy, then passing it the size
 * and A_1.aanp().
 */
using System.Drawing;

internal class LayoutBuilder : LayoutBase
{
    public LayoutBuilder(LayoutSettings A_0, LayoutOptions A_1) : base(A_0, A_1)
    {
    }

    protected override RenderResult3 PerformLayout(SizeF A_0, RenderContext4 A_1)
    {
        LayoutEngine layoutEngine = new DefaultLayoutEngine(hga(), hfy);
        return layoutEngine.heg(A_0, A_1.aanp());
    }
}
