/// <summary>
/// Box with width, height and depth that lays itself out onto a PaintTarget.
/// </summary>
internal interface ILayoutBox
{
    double Width();

    double Height();

    double Depth();

    void Layout(LayoutBase2 A_0, PaintTarget A_1);

    void Width(double A_0);

    void Height(double A_0);
}
