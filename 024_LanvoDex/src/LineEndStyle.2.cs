/*
 * Holds a line end's marker type and its head and tail sizes behind get/set pairs, and Clone
 * copies all three values into a new instance.
 */
using LanvoDex.General.Paper.Drawing;

internal class LineEndStyle {
    private PsLineEndSize headSize;
    private PsLineEndType endType;
    private PsLineEndSize tailSize;

    public PsLineEndSize GetHeadSize() {
        return headSize;
    }

    public void SetHeadSize(PsLineEndSize A_0) {
        headSize = A_0;
    }

    public PsLineEndSize GetTailSize() {
        return tailSize;
    }

    public void SetTailSize(PsLineEndSize A_0) {
        tailSize = A_0;
    }

    public PsLineEndType GetEndType() {
        return endType;
    }

    public void SetEndType(PsLineEndType A_0) {
        endType = A_0;
    }

    /// <summary>
    /// Each field is assigned to the new instance, so setting a field on either object afterwards
    /// leaves the other object's field unchanged.
    /// </summary>
    public LineEndStyle Clone() {
        LineEndStyle a = new LineEndStyle();
        a.SetEndType(GetEndType());
        a.SetHeadSize(GetHeadSize());
        a.SetTailSize(GetTailSize());
        return a;
    }
}
