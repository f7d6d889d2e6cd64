/*
 * Adapts a System.Drawing affine Matrix to the TransformMatrix interface, using its six elements
 * in the order m11, m12, m21, m22, offsetX, offsetY. Each component getter reads one slot of that
 * array. Each setter reads the current elements and passes them to SetElements with one value
 * replaced, and SetElements builds a fresh Matrix instead of changing the old one. Multiplication
 * casts the other operand's NativeMatrix to Matrix, so both sides must wrap GDI+ matrices. Point,
 * vector and inverse mapping are computed by hand from the elements.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
#pragma warning disable 1591

internal class MatrixWrapper : TransformMatrix, IDisposable
{
    /// <summary>
    /// The wrapped matrix. SetElements and the NativeMatrix setter replace it as a whole, and
    /// Dispose releases it.
    /// </summary>
    private Matrix matrix;
    public MatrixWrapper()
    {
        matrix = new Matrix();
        return;
    }
    
    /// <summary>
    /// Keeps the given matrix itself rather than a copy, so disposing this wrapper also disposes
    /// the caller's matrix.
    /// </summary>
    internal MatrixWrapper(Matrix nativeMatrix)
    {
        matrix = nativeMatrix;
        return;
    }
    
    public MatrixWrapper(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
    {
        matrix = new Matrix(m11, m12, m21, m22, offsetX, offsetY);
        return;
    }
    
    public object NativeMatrix
    {
        get
        {
            return matrix;
        }
        set
        {
            // A value that is not a Matrix throws InvalidCastException here.
            matrix = (Matrix)value;
        }
    }
    
    public float M11
    {
        get
        {
            return matrix.Elements[0];
        }
        set
        {
            float[] elements = matrix.Elements;
            // Example: for elements [2,0,0,3,5,7], setting M11 to 4 rebuilds the matrix as
            // [4,0,0,3,5,7].
            SetElements(value, elements[1], elements[2], elements[3], elements[4], elements[5]);
        }
    }
    
    public float M12
    {
        get
        {
            return matrix.Elements[1];
        }
        set
        {
            float[] elements = matrix.Elements;
            SetElements(elements[0], value, elements[2], elements[3], elements[4], elements[5]);
        }
    }
    
    public float M21
    {
        get
        {
            return matrix.Elements[2];
        }
        set
        {
            float[] elements = matrix.Elements;
            SetElements(elements[0], elements[1], value, elements[3], elements[4], elements[5]);
        }
    }
    
    public float M22
    {
        get
        {
            return matrix.Elements[3];
        }
        set
        {
            float[] elements = matrix.Elements;
            SetElements(elements[0], elements[1], elements[2], value, elements[4], elements[5]);
        }
    }
    
    public float OffsetX
    {
        get
        {
            return matrix.Elements[4];
        }
        set
        {
            float[] elements = matrix.Elements;
            SetElements(elements[0], elements[1], elements[2], elements[3], value, elements[5]);
        }
    }
    
    public float OffsetY
    {
        get
        {
            return matrix.Elements[5];
        }
        set
        {
            float[] elements = matrix.Elements;
            SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], value);
        }
    }
    
    public float[] Elements
    {
        get
        {
            return matrix.Elements;
        }
    }
    
    public TransformMatrix Clone()
    {
        MatrixWrapper clone = new MatrixWrapper();
        // Copies the values into a new Matrix, so later changes to the clone leave this matrix
        // untouched.
        clone.SetElements(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
        return clone;
    }
    
    public void Reset()
    {
        matrix.Reset();
        return;
    }
    
    public void MultiplyBy(TransformMatrix other)
    {
        // The single-argument GDI+ overload uses MatrixOrder.Prepend.
        matrix.Multiply((Matrix)other.NativeMatrix);
        return;
    }
    
    public void MultiplyByWithOrder(TransformMatrix other, MatrixOrder order)
    {
        matrix.Multiply((Matrix)other.NativeMatrix, order);
        return;
    }
    
    public void Translate(float offsetX, float offsetY)
    {
        matrix.Translate(offsetX, offsetY);
        return;
    }
    
    public void CopyFrom(TransformMatrix other)
    {
        // Reads the source through its properties, so this works with any TransformMatrix
        // implementation.
        SetElements(other.M11, other.M12, other.M21, other.M22, other.OffsetX, other.OffsetY);
        return;
    }
    
    public void SetElements(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
    {
        matrix = new Matrix(m11, m12, m21, m22, offsetX, offsetY);
        return;
    }
    
    void TransformMatrix.TransformVector(float x, float y, out float resultX, out float resultY)
    {
        // Offsets are left out, so only scale, rotation and shear apply. With [2,0,0,3,5,7], (1,1)
        // maps to (2,3).
        resultX = matrix.Elements[0] * x + matrix.Elements[2] * y;
        resultY = matrix.Elements[1] * x + matrix.Elements[3] * y;
        return;
    }
    
    public void InverseTransformPoint(float x, float y, out float resultX, out float resultY)
    {
        // Inverts only the 2x2 linear part, using its determinant, and does not subtract the
        // offsets. A zero determinant gives infinity or NaN.
        resultX = (M22 * x - M21 * y) / (M11 * M22 - M21 * M12);
        resultY = (M11 * y - M12 * x) / (M11 * M22 - M21 * M12);
        return;
    }
    
    public void TransformPoint(float x, float y, out float resultX, out float resultY)
    {
        // With [2,0,0,3,5,7], the point (1,1) maps to (2+5, 3+7) = (7,10).
        resultX = matrix.Elements[0] * x + matrix.Elements[2] * y + matrix.Elements[4];
        resultY = matrix.Elements[1] * x + matrix.Elements[3] * y + matrix.Elements[5];
        return;
    }
    
    public void Dispose()
    {
        // Skips disposal when the field was set to null through the internal constructor or
        // NativeMatrix.
        if (matrix != null)
        {
            matrix.Dispose();
        }
        return;
    }
    
    public override string ToString()
    {
        int num = 4;
        // The six components fill the format placeholders in the order M11, M12, M21, M22,
        // OffsetX, OffsetY.
        return string.Format(PdfNamedAction.b("ᜋᜌᜍᜎᜏᜐᜑᜐᜑᜒᜓ᜔ᜐᜑᜒ᜔᜕᜖ᜑ᜕ᜐ᜗ᜐ᜘᜕᜙᜙᜚ᜌᜩ᜕᜙ᜌᜪᜐᜌᜫᜬᜭᜮᜯᜰᜬᜌᜮᜭ᜴᜵᜶᜷ᜑᜐᜯᜌᜭ᜴᜵", num), M11, M12, M21, M22, OffsetX, OffsetY);
    }
}
#pragma warning restore 1591
