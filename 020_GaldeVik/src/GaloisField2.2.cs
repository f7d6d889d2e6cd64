/// <summary>
/// Implements arithmetic in a binary Galois field whose element count is Size, using exponent and
/// logarithm tables built once by the constructor. Multiplication and inversion go through these
/// tables, while addition and subtraction are both XOR. Tracing Size 8 with primitive 11 gives
/// ExpTable 1,2,4,3,6,7,5,1.
/// </summary>
internal class GaloisField2
{
    private int[] expTable;

    private int[] logTable;

    private int size;

    public int[] ExpTable
    {
        get
        {
            return this.expTable;
        }
        protected set
        {
            this.expTable = value;
        }
    }

    public int[] LogTable
    {
        get
        {
            return this.logTable;
        }
        protected set
        {
            this.logTable = value;
        }
    }

    public int Size
    {
        get
        {
            return this.size;
        }
        protected set
        {
            this.size = value;
        }
    }

    internal GaloisField2()
    {
    }

    internal GaloisField2(int primitive, int size)
    {
        this.Size = size;
        this.ExpTable = new int[this.Size];
        this.LogTable = new int[this.Size];
        int a = 1;
        for (int b = 0; b < this.Size; b++)
        {
            this.ExpTable[b] = a;
            // The final entry is skipped because the cycle can return to 1 there, as in the Size 8
            // trace, which would overwrite LogTable[1] = 0.
            if (b + 1 < this.Size)
            {
                this.LogTable[this.ExpTable[b]] = b;
            }
            a <<= 1;
            // Once the doubled value reaches Size, XOR with the primitive folds it back into
            // range.
            if (a >= this.Size)
            {
                a ^= primitive;
            }
        }
    }

    internal int Invert(int value)
    {
        // The inverse's exponent is (Size - 1) minus the value's logarithm.
        return this.ExpTable[this.Size - 1 - this.LogTable[value]];
    }

    internal int Multiply(int left, int right)
    {
        if (left == 0 || right == 0)
        {
            return 0;
        }
        // Logarithms add modulo Size - 1. For example, with Size 8, 6 * 7 gives log 4 + 5 = 9,
        // which wraps to 2 and yields 4.
        int a = this.LogTable[left] + this.LogTable[right];
        if (a >= this.Size - 1)
        {
            a -= this.Size - 1;
        }
        return this.ExpTable[a];
    }

    internal virtual int Add(int left, int right)
    {
        return left ^ right;
    }

    internal virtual int Subtract(int left, int right)
    {
        return left ^ right;
    }
}
