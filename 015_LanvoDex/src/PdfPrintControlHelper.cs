using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.IO;

// The 015 copy of the PDF boolean object (Enabled = value). The file parser builds PdfBoolean, so every
// `as PdfActionState` on a loaded dictionary would be null; the name is joined to PdfBoolean (RenamedTypes.PdfCore.cs)
// and this copy stays out of the build.
#if LANVODEX_015_BOOLEAN_COPY
internal class PdfActionState : IEnabledState
{
    private bool enabled;
    private PrimitiveStatus status;
    private bool flag;
    private int index;

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public PrimitiveStatus Status
    {
        get { return status; }
        set { status = value; }
    }

    public bool Flag
    {
        get { return flag; }
        set { flag = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    internal PdfActionState()
    {
    }

    internal PdfActionState(bool enabled)
    {
        this.enabled = enabled;
    }

    private string GetName(bool enabled)
    {
        if (!enabled)
            return "MenuComment";
        return "MenuExport";
    }

    public void ApplyTo(IStreamSource source)
    {
        source.Write(GetName(enabled));
    }
}
#endif

internal partial class Transform2 : ICloneable, IDisposable
{
    private const double DegreesToRadians = 0.017453292519943295;
    private const double RadiansToDegrees = 57.29577951308232;

    private Matrix matrix;

    public float OffsetX
    {
        get { return matrix.OffsetX; }
    }

    public float OffsetY
    {
        get { return matrix.OffsetY; }
    }

    protected internal Matrix NativeMatrix
    {
        get { return matrix; }
    }

    protected internal void SetNativeMatrix(Matrix value)
    {
        if (matrix == value)
            return;
        matrix = value;
    }

    public Transform2()
    {
        matrix = new Matrix();
    }

    public void Translate(SizeF offset)
    {
        Translate(offset.Width, offset.Height);
    }

    public void Translate(float offsetX, float offsetY)
    {
        matrix.Translate(offsetX, offsetY);
    }

    public void Scale(SizeF scales)
    {
        Scale(scales.Width, scales.Height);
    }

    public void Scale(float scaleX, float scaleY)
    {
        matrix.Scale(scaleX, scaleY);
    }

    public void Rotate(float angle)
    {
        matrix.Rotate(angle);
    }

    public void Shear(SizeF angles)
    {
        Skew(angles.Width, angles.Height);
    }

    public void Skew(float angleX, float angleY)
    {
        float tanX = (float)Math.Tan(ToRadians(angleX));
        float tanY = (float)Math.Tan(ToRadians(angleY));
        Matrix skew = new Matrix(1, tanX, tanY, 1, 0, 0);
        matrix.Multiply(skew);
    }

    public void Shear(float shearX, float shearY)
    {
        matrix.Shear(shearX, shearY);
    }

    public void RotateAt(float angle, PointF point)
    {
        matrix.RotateAt(angle, point);
    }

    public override string ToString()
    {
        StringBuilder builder;
        char separator;
        int i, count;
        builder = new StringBuilder();
        separator = ' ';
        i = 0;
        count = matrix.Elements.Length;
        while (i < count)
        {
            builder.Append(PdfNumber.FormatFloat(matrix.Elements[i]));
            builder.Append(separator);
            i++;
        }
        return builder.ToString();
    }

    protected internal void Multiply(Transform2 transform)
    {
        matrix.Multiply(transform.NativeMatrix);
    }

    public static double ToRadians(float degrees)
    {
        return 0.017453292519943295 * degrees;
    }

    public static double ToDegrees(float radians)
    {
        return 57.29577951308232 * radians;
    }

    internal Transform2 Copy()
    {
        Transform2 copy = MemberwiseClone() as Transform2;
        copy.matrix = matrix.Clone();
        return copy;
    }

    object ICloneable.Clone()
    {
        return this.Copy();
    }

    public void Dispose()
    {
        matrix.Dispose();
        matrix = null;
    }
}

internal partial class ElementEventArgs : EventArgs
{
    private PdfStreamWriter element;

    internal ElementEventArgs(PdfStreamWriter element)
    {
        if (element == null)
            throw new ArgumentNullException("page");
        this.element = element;
    }

    internal PdfStreamWriter Element
    {
        get { return element; }
    }
}
