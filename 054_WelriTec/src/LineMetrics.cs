/// <summary>
/// Records a line's text, measured width and line type.
/// </summary>
internal struct LineMetrics
{
    public string Text;
    public float Width;
    public Spire.Layouting.TextLineType LineType;
}
