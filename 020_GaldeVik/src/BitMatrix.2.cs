/// <summary>
/// Holds a rows-by-columns grid of bytes, indexed row first. Its accessor pairs all read or write
/// the same cells array, and CopyCells returns a separate snapshot.
/// </summary>
internal class ByteMatrix
{
    public int ᜂ() { return this.rows; }
    public int ᜁ() { return this.columns; }

    public byte ᜀ(int A_0, int A_1) { return this.cells[A_0, A_1]; }

    public byte GetCell(int A_0, int A_1) { return this.cells[A_0, A_1]; }
    /// <summary>
    /// The int is cast to byte, so in the default unchecked context only the low eight bits are
    /// kept: 256 becomes 0 and -1 becomes 255.
    /// </summary>
    public void SetCell(int A_0, int A_1, int value) { this.cells[A_0, A_1] = (byte)value; }
    public void ᜀ(int A_0, int A_1, int value) { this.cells[A_0, A_1] = (byte)value; }

    public const byte MaxValue = 0xff;
    public const byte MinValue = 0;
    public const byte BlankValue = 0xff;
    private byte[,] cells;
    private int rows;
    private int columns;

    public byte this[int A_0, int A_1]
    {
        get
        {
            return this.cells[A_0, A_1];
        }
        set
        {
            this.cells[A_0, A_1] = value;
        }
    }

    public byte GetValue(int A_0, int A_1)
    {
        return this.cells[A_0, A_1];
    }

    public void SetValue(int A_0, int A_1, int value)
    {
        this.cells[A_0, A_1] = (byte)value;
    }

    public int Rows()
    {
        return this.rows;
    }

    public int Columns()
    {
        return this.columns;
    }

    public ByteMatrix(int A_0, int A_1)
    {
        this.rows = A_0;
        this.columns = A_1;
        // A new byte array is zero-filled, so every cell starts at MinValue rather than
        // BlankValue.
        this.cells = new byte[this.rows, this.columns];
    }

    public byte[,] CopyCells()
    {
        // Each cell is copied into a fresh buffer, so writing into the returned array leaves this
        // matrix unchanged.
        byte[,] buffer = new byte[this.rows, this.columns];
        for (int i = 0; i < this.rows; i++)
        {
            for (int j = 0; j < this.columns; j++)
            {
                buffer[i, j] = this.cells[i, j];
            }
        }
        return buffer;
    }
}
