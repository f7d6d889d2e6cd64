// A text token of the basic text layout as 015 TextTokenizer makes it and LayoutTokenizer / LayoutSpanContainer read it (015 TextTokenBase implements it): its kind, its drawn element, its advance width and its x offset in the span; its extent (ascent, descent, line gap) as Dimension2.
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface IScalable : Dimension2
{
    TextTokenType TokenType();

    PathElement2 GetElement();

    double Offset();

    void Offset(double value);
}
