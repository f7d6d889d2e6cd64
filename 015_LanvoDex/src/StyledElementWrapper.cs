/// <summary>
/// Wraps a drawing part and applies a shared style chosen by StyleIndex; indices 1 to 48 without
/// their own entry fall back to the all-null entry at 1.
/// </summary>
internal class StyledElementWrapper 
: DrawingPart
{
    private static readonly IntKeyedTable _styles;
    static StyledElementWrapper()
    {
        _styles = new IntKeyedTable();

        _styles[1] = new StyleEntry((BrushStyle)null,(OutlineStyle)null,(ShadowStyle)null);
    }

    public
    StyledElementWrapper
    (
    RenderContext aFieldType
    )
    : base( aFieldType )
    {
    this.SetStyle(_styles[aFieldType.StyleIndex] );
    }
}
