using System.Drawing.Drawing2D;

// The names the 062 callers (PdfCanvas, the brushes) use on Transform2, forwarding to the members
// of the chosen copy (015) that do the work.
internal partial class Transform2
{
    protected internal Matrix Matrix
    {
        get { return NativeMatrix; }
        set { SetNativeMatrix(value); }
    }

    internal Transform2 Duplicate()
    {
        return Copy();
    }

    internal Matrix ysp()
    {
        return NativeMatrix;
    }
}
