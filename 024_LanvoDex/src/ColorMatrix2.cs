/// <summary>
/// A 5×5 float matrix for color transforms. The public parameterless constructor yields the
/// identity, and the jagged-array constructor copies the top-left 5×5 values. TransformColor treats
/// a color as the row vector (R, G, B, A, 255) and multiplies it by the matrix. Row 4 therefore
/// acts as an offset scaled by 255, and column c gives output channel c in R, G, B, A order.
/// Multiply forms left × right, so transforming with the product equals transforming by left and
/// then by right. Example: with the identity and [4,0] = 0.2, red gains 255 × 0.2 = 51 and the
/// other channels are unchanged.
/// </summary>
internal class ColorMatrix2
{
    public const int Size = 5;

    public ColorMatrix2() : this(true)
    {
    }

    private readonly float[,] matrix = new float[ColorMatrix2.Size, ColorMatrix2.Size];

    public ColorMatrix2(float[][] values)
    {
        for (int i = 0; i < ColorMatrix2.Size; i++)
        {
            for (int j = 0; j < ColorMatrix2.Size; j++)
                this.matrix[i, j] = values[i][j];
        }
    }

    private ColorMatrix2(bool identity)
    {
        if (identity)
        {
            for (int i = 0; i < ColorMatrix2.Size; i++)
                this.matrix[i, i] = 1;
        }
    }

    public bool IsIdentity
    {
        get
        {
            for (int i = 0; i < ColorMatrix2.Size; i++)
            {
                for (int j = 0; j < ColorMatrix2.Size; j++)
                {
                    float value = this.matrix[i, j];
                    if ((i == j && value != 1f) ||
                        (i != j && value != 0f))
                        return false;
                }
            }
            return true;
        }
    }

    public float this[int row, int column]
    {
        get
        {
            return matrix[row, column];
        }
        set
        {
            if (row > 4 || column > 4)
                throw new System.IndexOutOfRangeException("");
            matrix[row, column] = value;
        }
    }

    public static ColorMatrix2 Multiply(ColorMatrix2 left, ColorMatrix2 right)
    {
        ColorMatrix2 result = null;
        if (left == null)
            throw new System.ArgumentNullException("");
        if (right != null)
        {
            result = new ColorMatrix2(false);
            for (int i = 0; i < ColorMatrix2.Size; i++)
            {
                for (int j = 0; j < ColorMatrix2.Size; j++)
                {
                    for (int k = 0; k < ColorMatrix2.Size; k++)
                        result[i, j] = result[i, j] + left[i, k] * right[k, j];
                }
            }
        }
        else throw new System.ArgumentNullException("");
        return result;
    }

    public static ArgbColor TransformColor(ArgbColor color, ColorMatrix2 colorMatrix)
    {
        int red = MathUtil2.Round((double)(color.Red * colorMatrix[0, 0] + color.Green * colorMatrix[1, 0] + color.Blue * colorMatrix[2, 0] + color.Alpha * colorMatrix[3, 0] + 255 * colorMatrix[4, 0]));
        int green = MathUtil2.Round((double)(color.Red * colorMatrix[0, 1] + color.Green * colorMatrix[1, 1] + color.Blue * colorMatrix[2, 1] + color.Alpha * colorMatrix[3, 1] + 255 * colorMatrix[4, 1]));
        int blue = MathUtil2.Round((double)(color.Red * colorMatrix[0, 2] + color.Green * colorMatrix[1, 2] + color.Blue * colorMatrix[2, 2] + color.Alpha * colorMatrix[3, 2] + 255 * colorMatrix[4, 2]));
        int alpha = MathUtil2.Round((double)(color.Red * colorMatrix[0, 3] + color.Green * colorMatrix[1, 3] + color.Blue * colorMatrix[2, 3] + color.Alpha * colorMatrix[3, 3] + 255 * colorMatrix[4, 3]));
        return new ArgbColor(alpha, red, green, blue);
    }
}
