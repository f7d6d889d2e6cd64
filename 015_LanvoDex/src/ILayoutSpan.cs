using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// One span along a layout axis; Extent can be read and written, Length and Offset are read-only.
/// </summary>
internal interface ILayoutSpan
{
    [System.Runtime.CompilerServices.SpecialName]
    double Extent();

    [System.Runtime.CompilerServices.SpecialName]
    void Extent(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double Length();

    BasicLayoutSpanType SpanType { get; }

    [System.Runtime.CompilerServices.SpecialName]
    Dimension2 Owner();

    [System.Runtime.CompilerServices.SpecialName]
    double Offset();

    /// <summary>
    /// Total is write-only on this interface.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void Total(double value);

    /// <summary>
    /// The span's drawn elements, shifted along x by Extent (null for a line break).
    /// </summary>
    ChartSeriesElement CreatePath();
}
