/// <summary>
/// Start, end and current offsets. IsComplete is true only when all three are zero.
/// </summary>
struct ReadCursor2
{
    public int StartOffset, EndOffset, Position;

    public bool IsComplete
    {
        get { return StartOffset == EndOffset && EndOffset == Position && Position == 0; }
    }
}
