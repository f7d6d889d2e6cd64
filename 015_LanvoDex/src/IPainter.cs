/*
 * Paints a text run by index, by index under an AffineMatrix, or by a ValueBase.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IPainter
{
    void Paint(ITextRun run, int index);

    void Paint(ITextRun run, int index, AffineMatrix matrix);

    void Paint(ITextRun run, ValueBase value);
}
