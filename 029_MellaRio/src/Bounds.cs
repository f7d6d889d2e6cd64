/// <summary>
/// Holds a mutable rectangle of four integer edges, and converts a 1-based column number into
/// spreadsheet-style letters.
/// </summary>
internal class Bounds
{
    /// <summary>
    /// The parameters come in left, top, bottom, right order, which differs from the field
    /// declaration order, and Create uses the same order.
    /// </summary>
    public Bounds(int left, int top, int bottom, int right)
    {
        this.left = left;
        this.bottom = bottom;
        this.top = top;
        this.right = right;
    }

    public int Bottom
    {
        get
        {
            return this.bottom;
        }
        set
        {
            this.bottom = value;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    public int Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }

    public int Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public static Bounds Create(int left, int top, int bottom, int right)
    {
        return new Bounds(left, top, bottom, right);
    }

    public static string ToColumnName(int column)
    {
        char[] array = new char[10];
        int num = 0;
        // Works in bijective base 26, where decrementing first maps 1 to A and 26 to Z. For 28, 27
        // gives B and leaves 1, then 0 gives A, and reversing gives AB. Zero or negative input
        // returns an empty string, and at most nine letters are produced.
        while (column > 0 && num < 9)
        {
            column--;
            array[num] = (char)(column % 26 + 65);
            column /= 26;
            num++;
        }
        char[] array2 = new char[num];
        for (int j = 0; j < num; j++)
        {
            array2[num - j - 1] = array[j];
        }
        return new string(array2);
    }

    private int left;

    private int top;

    private int right;

    private int bottom;
}
