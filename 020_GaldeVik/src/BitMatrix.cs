/// <summary> 位数字集处理类 </summary>
internal class BitMatrix
{ // 环境二进制数据
    /// <summary>
    /// Indexed [x, y]: the first dimension is the width and the second the height, and every cell
    /// starts false.
    /// </summary>
    private readonly bool[,] cells;

    /// <summary> 返回矩阵码环境宽度 </summary>
    public int Width
    {
        // GetUpperBound(0) + 1 is the length of the first dimension, so new BitMatrix(3, 5)
        // reports Width 3 and Height 5.
        get { return this.cells.GetUpperBound(0) + 1; }
    }

    /// <summary> 返回矩阵码环境高度</summary>
    public int Height
    {
        get { return this.cells.GetUpperBound(1) + 1; }
    }

    /// <summary> 指定高度。宽度设置成一样 </summary>
    /// <param name="width"> 矩阵码宽度 </param>
    public BitMatrix(int width)
    {
        cells = new bool[width, width];
    }

    /// <summary>指定宽高度</summary>
    public BitMatrix(int width, int height)
    {
        this.cells = new bool[width, height];
    }

    /// <summary> 指定的x，y设置为true </summary>
    public void Set(int x, int y)
    {
        this.cells[x, y] = true;
    }

    /// <summary> 指定的x，y设置为false </summary>
    public void Clear(int x, int y)
    {
        this.cells[x, y] = false;
    }

    /// <summary> 数组访问器 </summary>
    internal bool this[int x, int y]
    {
        get { return this.cells[x, y]; }
        set { this.cells[x, y] = value; }
    }

    /// <summary>
    /// Gives 1 for a set cell and 0 for a clear one.
    /// </summary>
    internal int GetValue(int x, int y)
    {
        if (this[x, y])
            return 1;
        return 0;
    }

    /// <summary>
    /// 比较2个矩阵数据
    /// </summary>
    internal bool ContentEquals(BitMatrix cmpBitdata)
    {
        // Sizes are compared first, so the cell loop never indexes past the other matrix, and it
        // returns false at the first differing cell; a null argument throws when its Width is
        // read.
        int x, y;
        if (this.Width != cmpBitdata.Width)
        {
            return false;
        }
        if (this.Height != cmpBitdata.Height)
        {
            return false;
        }
        for (x = 0; x < this.Width; x++)
        {
            for (y = 0; y < this.Height; y++)
            {
                if (this[x, y] == cmpBitdata[x, y])
                    continue;
                else
                    return false;
            }
        }
        return true;
    }

    // The same members under the short names some callers use.
    internal int ᜀ() { return this.Height; }
    internal int ᜁ() { return this.Width; }
    internal void ᜀ(int x, int y) { this.Set(x, y); }
    internal void ᜀ(int x, int y, bool value) { this[x, y] = value; }
    internal bool ᜁ(int x, int y) { return this[x, y]; }
    internal int ᜂ(int x, int y) { return this.GetValue(x, y); }
    internal bool ᜀ(BitMatrix other) { return this.ContentEquals(other); }
}
