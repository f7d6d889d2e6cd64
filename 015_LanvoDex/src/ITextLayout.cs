/*
 * Contract for text layout: font size, leading with its setter, an alignment setter and a style
 * IDrawable.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextLayout
{
    double FontSize();

    double Leading();

    void SetLeading(double value);

    void SetAlignment(TextAlignment alignment);

    IDrawable GetTextStyle();
}
