/// <summary>
/// Builds a SpanCursor over the rectangle, adds the filter's shift value to its offset, and returns
/// a rectangle with the original start and the cursor's resulting end.
/// </summary>
internal class SpanShifter : FilterBase
{
    public override Rectangle Shift(Rectangle rectangle)
    {
        SpanCursor cursor = new SpanCursor(rectangle);
        cursor.SetOffset(cursor.GetOffset() + GetShift().GetValue());
        return new Rectangle(rectangle.GetStart(), cursor.GetEnd());
    }

    protected override FilterBase CreateCopy()
    {
        // Returns a fresh instance, because this class declares no fields of its own to copy.
        return new SpanShifter();
    }
}
