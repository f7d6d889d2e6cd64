/// <summary>
/// Advances a value past this filter's span by moving a cursor forward by the span's length and
/// returning a new value with the original source.
/// </summary>
internal class SpanAdvancer : ColorFilter {
    public override ColorValue Advance(ColorValue value) {
        Cursor cursor = new Cursor(value);
        cursor.SetPosition( cursor.GetPosition() + GetSpan().GetLength() );
        return new ColorValue(value.GetSource(), cursor.GetCurrent());
    }
    protected override ColorFilter Clone() {
        // Builds a fresh instance; this filter keeps no fields of its own to copy.
        return new SpanAdvancer();
    }
    public SpanAdvancer() {
    }
}
