/*
 * Holds the sixteen numbers of a CSS matrix3d() transform function as an immutable value tagged
 * FunctionType.MATRIX3D. The constructor stores its arguments in the order m11 to m14, then m21 to
 * m24, and so on, and each accessor returns one of them. ToString writes the numbers back in that
 * same order through a format string, with CssLength.Culture as the provider.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class Matrix3DFunction : CssFunction
{
    private readonly float m11;
    private readonly float m12;
    private readonly float m13;
    private readonly float m14;
    private readonly float m21;
    private readonly float m22;
    private readonly float m23;
    private readonly float m24;
    private readonly float m31;
    private readonly float m32;
    private readonly float m33;
    private readonly float m34;
    private readonly float m41;
    private readonly float m42;
    private readonly float m43;
    private readonly float m44;

    public Matrix3DFunction(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
        float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        : base(FunctionType.MATRIX3D)
    {
        this.m11 = m11; this.m12 = m12; this.m13 = m13; this.m14 = m14;
        this.m21 = m21; this.m22 = m22; this.m23 = m23; this.m24 = m24;
        this.m31 = m31; this.m32 = m32; this.m33 = m33; this.m34 = m34;
        this.m41 = m41; this.m42 = m42; this.m43 = m43; this.m44 = m44;
    }

    public float M11() { return m11; }
    public float M12() { return m12; }
    public float M13() { return m13; }
    public float M14() { return m14; }
    public float M21() { return m21; }
    public float M22() { return m22; }
    public float M23() { return m23; }
    public float M24() { return m24; }
    public float M31() { return m31; }
    public float M32() { return m32; }
    public float M33() { return m33; }
    public float M34() { return m34; }
    public float M41() { return m41; }
    public float M42() { return m42; }
    public float M43() { return m43; }
    public float M44() { return m44; }

    public override string ToString()
    {
        // Argument index 0 is m11 and index 15 is m44. Mixing accessor calls and fields gives the
        // same numbers, since the fields are readonly. Passing the culture makes the number text
        // follow CssLength.Culture rather than the current thread culture.
        return string.Format((IFormatProvider)CssLength.Culture, PdfNamedAction.DecryptString("", 2),
            new object[] { M11(), M12(), m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44 });
    }
}
