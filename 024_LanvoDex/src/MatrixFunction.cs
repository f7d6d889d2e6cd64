/*
 * Holds the six numbers of a CSS matrix() transform. The constructor stores them, one getter per
 * value reads them back, and ToString writes them out again as matrix() text; the values never
 * change after construction.
 */
using LanvoDex.General.Paper.Css.Model.Functions;
using System;

/// <summary>
/// 变换矩阵：matrix(a b c d e f)
/// </summary>
internal class MatrixFunction : FunctionBase
{
    /// <summary>
    /// Values are stored exactly as given in a-to-f order, with no range or NaN checks.
    /// </summary>
    public MatrixFunction(float a, float b, float c, float d, float e, float f) : base(FunctionType.MATRIX)
    {
        this.matrixA = a;
        this.matrixB = b;
        this.matrixC = c;
        this.matrixD = d;
        this.matrixE = e;
        this.matrixF = f;
    }

    public float MatrixF()
    {
        return matrixF;
    }

    public float MatrixE()
    {
        return matrixE;
    }

    public float MatrixD()
    {
        return matrixD;
    }

    public float MatrixC()
    {
        return matrixC;
    }

    public float MatrixB()
    {
        return matrixB;
    }

    public float MatrixA()
    {
        return matrixA;
    }

    public override string ToString()
    {
        // Output keeps a-to-f order and separates values with spaces rather than commas; the
        // number text comes from formatting with CssLength.jjn.
        return System.String.Format(CssLength.jjn, "matrix({0} {1} {2} {3} {4} {5})", MatrixA(), MatrixB(), MatrixC(), MatrixD(), MatrixE(), MatrixF());
    }

    private float matrixA;
    private float matrixB;
    private float matrixC;
    private float matrixD;
    private float matrixE;
    private float matrixF;
}
