internal partial class ElementFactory
{
    /// <summary>
    /// Only ViewKind.Chart yields a ChartView; every other kind, including unlisted values, gets a
    /// PagePreview.
    /// </summary>
    public static IRecordReader Create(ViewKind kind, System.Drawing.Font font, System.Drawing.Color color)
    {
        if (kind == ViewKind.Chart)
        {
            return new ChartView(font, color);
        }
        return new PagePreview(font, color);
    }
}
