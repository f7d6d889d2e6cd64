/// <summary>
/// Holds one float inset per side, and IsEmpty is true only when all four are exactly zero, so tiny
/// or negative insets count as non-empty.
/// </summary>
internal struct EdgeInsets
{
    public float Left;

    public float Top;

    public float Right;

    public float Bottom;

    public EdgeInsets(float left, float top, float right, float bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    public bool IsEmpty
    {
        get
        {
            return this.Left == 0f && this.Top == 0f && this.Right == 0f && this.Bottom == 0f;
        }
    }
}
