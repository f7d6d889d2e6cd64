/*
 * Renders a ChartSpec through a DmlWriter that the caller supplies.
 */
using System.Drawing.Drawing2D;

internal interface IDmlRenderable {
    void Render(ChartSpec chart, DmlWriter writer);
}
