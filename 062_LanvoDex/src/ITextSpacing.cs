// A laid-out line of a basic-layout paragraph as 015 ParagraphLayout arranges it (015 ParagraphLayout2 implements it): its x (Top: ParagraphLayout adds the margins and first-line indent to it), whether it holds no spans, its drawn element and its alignment; as 015 FlowBox places it: its extent, its x and y (baseline), and whether it overflowed the column (IsLayoutDone).
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextSpacing
{
    double Top();

    void Top(double value);

    bool IsEmpty();

    PathElement2 Style();

    void Alignment(TextAlignment alignment);

    Dimension2 WidthCache();

    void LineX(double value);

    void LineY(double value);

    bool IsLayoutDone();

    void IsLayoutDone(bool value);
}
