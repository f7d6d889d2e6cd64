/*
 * Wraps a TransformMatrix behind ITransformMatrix, forwarding multiplication, translation and
 * reset to the inner object and reading its six elements through the getters. Point mapping,
 * inverse mapping and ToString are computed here from those getter values, so they follow whatever
 * the inner matrix holds at the time. SetElements, Assign and SetInner swap in a different inner
 * object rather than changing the current one.
 */
using System;

using System.Drawing.Drawing2D;

internal class TransformMatrix3 : ITransformMatrix, IDisposable
{
    private TransformMatrix matrix;

    public TransformMatrix3()
    {
        this.matrix = new TransformMatrix();
    }

    private TransformMatrix3(TransformMatrix matrix)
    {
        this.matrix = matrix;
    }

    public TransformMatrix3(float m11, float m12,
      float m21, float m22, float dx, float dy)
    {
        this.matrix = new TransformMatrix(m11, m12, m21, m22, dx, dy);
    }

    #region Deserialize fields

    /// <summary>
    /// Get this matrix.
    /// </summary>
    public object GetInner() { return this.matrix; }

    public void SetInner(object value) { matrix = (TransformMatrix)value; }

    public float Scale() { return this.matrix.ahax(); }

    public float ShearX() { return this.matrix.ahay(); }

    public float ShearY() { return this.matrix.ahaz(); }

    public float TranslateX() { return this.matrix.ahba(); }

    public float TranslateY() { return this.matrix.ahbb(); }

    public float Rotation() { return this.matrix.ahbc(); }

    public float[] Elements()
    {
        return new float[] {
      this.Scale(), this.ShearX(),
      this.ShearY(), this.TranslateX(),
      this.TranslateY(), this.Rotation()
    };
    }

    #endregion

    /// <summary>
    /// Builds a new wrapper and copies this one's elements into it through Assign, so the result
    /// shares no inner object with this instance.
    /// </summary>
    public ITransformMatrix Inverse()
    {
        TransformMatrix3 copy = new TransformMatrix3();
        copy.Assign(this);
        return copy;
    }

    public void Reset()
    {
        this.matrix.ahbn();
    }

    public void Multiply(ITransformMatrix matrix)
    {
        // The argument's GetInner must return a TransformMatrix, otherwise the cast throws
        // InvalidCastException.
        this.matrix.ahbg((TransformMatrix)matrix.GetInner());
    }

    public void MultiplyWith(ITransformMatrix matrix, MatrixOrder order)
    {
        this.matrix.ahbe((TransformMatrix)matrix.GetInner(), order);
    }

    public void Translate(float translation1, float translation2)
    {
        this.matrix.ahbe(translation1, translation2);
    }

    public void Assign(ITransformMatrix matrix)
    {
        // The six getters are passed by position, so the copy relies on them listing elements in
        // the order SetElements takes them.
        this.SetElements(matrix.Scale(), matrix.ShearX(), matrix.ShearY(), matrix.TranslateX(), matrix.TranslateY(), matrix.Rotation());
    }

    public void SetElements(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        // A new inner object replaces the old one, so a reference obtained earlier from GetInner
        // keeps the previous values.
        this.matrix = new TransformMatrix(m11, m12, m21, m22, dx, dy);
    }

    public void TransformPoint(float translation1, float translation2, out float translatedT1, out float translatedT2)
    {
        // Example: with Scale 2, ShearX 0, ShearY 0 and TranslateX 3, the point (1,1) maps to
        // (2,3).
        translatedT1 = Scale() * translation1 + ShearY() * translation2;
        translatedT2 = ShearX() * translation1 + TranslateX() * translation2;
    }

    public void InverseTransformPoint(float scaling1, float scaling2, out float scaled1, out float scaled2)
    {

        // Solves the same 2x2 system using the determinant Scale*TranslateX - ShearY*ShearX; with
        // the values above (2,3) maps back to (1,1), and a zero determinant gives infinity or NaN.
        scaled1 = (TranslateX() * scaling1 - ShearY() * scaling2) / (Scale() * TranslateX() - ShearY() * ShearX());
        scaled2 = (Scale() * scaling2 - ShearX() * scaling1) / (Scale() * TranslateX() - ShearY() * ShearX());
    }

    public void TransformPointOffset(float translation1, float translation2, out float prepended1, out float prepended2)
    {
        // Same linear part as TransformPoint, plus TranslateY and Rotation added as offsets.
        prepended1 = Scale() * translation1 + ShearY() * translation2 + TranslateY();
        prepended2 = ShearX() * translation1 + TranslateX() * translation2 + Rotation();
    }

    public void Dispose()
    {
    }

    public override string ToString() { return String.Format("{{{0},{1},{2},{3},{4},{5}}}", Scale(), ShearX(), ShearY(), TranslateX(), TranslateY(), Rotation()); }

    internal static TransformMatrix FromMatrix(System.Drawing.Drawing2D.Matrix matrix)
    {
        var elements = matrix.Elements;

        // Matrix.Elements lists m11, m12, m21, m22, dx, dy, which are copied here by position.
        return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }
}
