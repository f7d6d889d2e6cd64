/*
 * Holds a 5x5 float matrix for recoloring, where rows 0–3 weight red, green, blue and alpha and
 * row 4 adds an offset scaled by 255. Matrices are built as identity, copied from a jagged array
 * or left empty, then combined with Multiply. TransformColor applies a matrix to one color by
 * treating it as the row vector [R, G, B, A, 255] times the matrix.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class ColorMatrix3
{

    public const int Size = 5;


    /// <summary>
    /// Starts as the identity, so TransformColor with this matrix returns each input component
    /// unchanged.
    /// </summary>
    public ColorMatrix3()
        : this(true)
    {
    }

    /// <summary>
    /// Backing store indexed [row, column]; because the field is readonly, every constructor fills
    /// it in place rather than replacing it.
    /// </summary>
    readonly float[,] values = new float[5, 5];
    /// <summary>
    /// Copies the first five entries of the first five rows. A shorter source throws
    /// IndexOutOfRangeException, and any extra rows or entries are ignored.
    /// </summary>
    public ColorMatrix3(float[][] source)
    {
        for (var row = 0; row < 5; row++)
        {
            for (var column = 0; column < 5; column++)
            {
                values[row, column] = source[row][column];
            }
        }
    }

    /// <summary>
    /// With identity false the matrix stays all zeros, which Multiply relies on as its starting
    /// sum.
    /// </summary>
    private ColorMatrix3(bool identity)
    {
        if (identity)
        {
            for (var i = 0; i < 5; i++)
            {
                values[i, i] = 1.0f;
            }
        }
    }


    /// <summary>
    /// Uses exact float comparison, so a diagonal value of 0.9999999 already makes the matrix
    /// non-identity.
    /// </summary>
    public bool IsIdentity
    {
        get
        {
            for (var row = 0; row < 5; row++)
            {
                for (var column = 0; column < 5; column++)
                {
                    var value = values[row, column];
                    if (row == column)
                    {
                        if (value != 1.0f)
                            return false;
                    }
                    else
                    {
                        if (value != 0.0f)
                            return false;
                    }
                }
            }
            return true;
        }
    }


    public float this[int row, int column]
    {
        get
        {
            return values[row, column];
        }
        set
        {
            // Rejects row or column indices above 4 before anything is stored.
            if (row > 4)
                throw new IndexOutOfRangeException(PdfNamedAction.b("92e2e0a93c018777cef9883f542bc015bfb6696d083637b140172ad8cb4a5b1b", 11));
            if (column > 4)
                throw new IndexOutOfRangeException(PdfNamedAction.b("92e2e0a93c018777cef9883f542bc015bfb6696d083637b140172ad8cb4a5b1b", 11));

            values[row, column] = value;
        }
    }

    // SetValue(row, column, value): the method form 062 SolidColorFill calls (= the indexer setter).
    public void SetValue(int row, int column, float value) { this[row, column] = value; }

    /// <summary>
    /// Row-by-column product: product[i, j] is the sum over k of left[i, k] * right[k, j]. Because
    /// colors are row vectors, TransformColor(c, Multiply(A, B)) applies A first and then B, apart
    /// from truncation between steps.
    /// </summary>
    public static ColorMatrix3 Multiply(ColorMatrix3 left, ColorMatrix3 right)
    {
        if (left == null)
            throw new ArgumentNullException(PdfNamedAction.b("1b3aa2a215f3806a77d15d4219ac8245dd5de0d776b74153c64559db03c86640", 18));
        if (right == null)
            throw new ArgumentNullException(PdfNamedAction.b("d950e0bcc5518f7ef678af59a4a851ee60ab8c55e387c6044dd3bcf30405bc1b", 18));

        var product = new ColorMatrix3(false);
        for (var i = 0; i < 5; i++)
        {
            for (var j = 0; j < 5; j++)
            {
                for (var k = 0; k < 5; k++)
                {
                    product[i, j] = product[i, j] + left[i, k] * right[k, j];
                }
            }
        }
        return product;
    }

    /// <summary>
    /// Each output channel is the dot product of [R, G, B, A, 255] with one column, passed through
    /// MathUtil.TruncateToInt. Example: the identity with matrix[4, 0] = 0.2 turns red 100 into 100
    /// + 51 = 151 and leaves the other channels unchanged.
    /// </summary>
    public static ArgbColor TransformColor(ArgbColor color, ColorMatrix3 matrix)
    {
        int red = MathUtil.TruncateToInt(color.Red * matrix[0, 0] + color.Green * matrix[1, 0] + color.Blue * matrix[2, 0] + color.Alpha * matrix[3, 0] + 255f * matrix[4, 0]);
        int green = MathUtil.TruncateToInt(color.Red * matrix[0, 1] + color.Green * matrix[1, 1] + color.Blue * matrix[2, 1] + color.Alpha * matrix[3, 1] + 255f * matrix[4, 1]);
        int blue = MathUtil.TruncateToInt(color.Red * matrix[0, 2] + color.Green * matrix[1, 2] + color.Blue * matrix[2, 2] + color.Alpha * matrix[3, 2] + 255f * matrix[4, 2]);
        int alpha = MathUtil.TruncateToInt(color.Red * matrix[0, 3] + color.Green * matrix[1, 3] + color.Blue * matrix[2, 3] + color.Alpha * matrix[3, 3] + 255f * matrix[4, 3]);
        return new ArgbColor(alpha, red, green, blue);
    }
}
