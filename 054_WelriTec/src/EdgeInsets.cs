/// <summary>
/// Stores four float distances, one per side. IsEmpty is true only when all four compare equal to
/// zero, so any tiny or negative nonzero value counts as non-empty.
/// </summary>
internal struct EdgeInsets
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
    public EdgeInsets(float left, float top, float right, float bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
    public bool IsEmpty
    {
        get
        {
            return Left == 0f && Top == 0f && Right == 0f && Bottom == 0f;
        }
    }
}
