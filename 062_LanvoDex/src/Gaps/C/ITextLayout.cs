// The paragraph format of the basic text layout as 015 TextElement3, TextStyleAdapter and AxisEdgeLayout name it: alignment, first-line indent (Width), left and right margins (Height, Baseline), line spacing (Outline), space after (Underline), space before (Background).
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextLayout
{
    TextAlignment Alignment();

    double Width();

    double Height();

    double Baseline();

    TransformBase2 Outline();

    TransformBase2 Underline();

    TransformBase2 Background();
}
