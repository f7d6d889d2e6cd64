using System.IO;

/// <summary>
/// Represents a rectangle record.
/// </summary>
internal partial class RectangleRecord : RecordBase {
    /// <summary>
    /// Initializes a new instance of the RectangleRecord class.
    /// </summary>
    public RectangleRecord()
    {
        aibc = new ActionStreamCodec();
    }

    internal ActionStreamCodec GetCenter()
    {
        return aibc;
    }

    /// <summary>
    /// Gets the width of the rectangle.
    /// </summary>
    public long GetWidth()
    {
        return aibd;
    }

    /// <summary>
    /// Sets the width of the rectangle.
    /// </summary>
    public void SetWidth(long A_0)
    {
        aibd = A_0;
    }

    /// <summary>
    /// Gets the height of the rectangle.
    /// </summary>
    public long GetHeight()
    {
        return aibe;
    }

    /// <summary>
    /// Sets the height of the rectangle.
    /// </summary>
    public void SetHeight(long A_0)
    {
        aibe = A_0;
    }

    /// <summary>
    /// Gets the X coordinate of the rectangle.
    /// </summary>
    public long GetX()
    {
        return aibf;
    }

    /// <summary>
    /// Sets the X coordinate of the rectangle.
    /// </summary>
    public void SetX(long A_0)
    {
        aibf = A_0;
    }

    /// <summary>
    /// Gets the Y coordinate of the rectangle.
    /// </summary>
    public long GetY()
    {
        return aibg;
    }

    /// <summary>
    /// Sets the Y coordinate of the rectangle.
    /// </summary>
    public void SetY(long A_0)
    {
        aibg = A_0;
    }

    /// <summary>
    /// Gets the left edge of the rectangle.
    /// </summary>
    public long GetLeft()
    {
        return aibh;
    }

    /// <summary>
    /// Sets the left edge of the rectangle.
    /// </summary>
    public void SetLeft(long A_0)
    {
        aibh = A_0;
    }

    /// <summary>
    /// Gets the top edge of the rectangle.
    /// </summary>
    public long GetTop()
    {
        return aibi;
    }

    /// <summary>
    /// Sets the top edge of the rectangle.
    /// </summary>
    public void SetTop(long A_0)
    {
        aibi = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        GetCenter().__n5feceb66ffc86f38d952786c(A_0);
        SetWidth(BinaryHelper.idg(A_0));
        SetHeight(BinaryHelper.idg(A_0));
        SetX(BinaryHelper.idg(A_0));
        SetY(BinaryHelper.idg(A_0));
        SetLeft(BinaryHelper.idg(A_0));
        SetTop(BinaryHelper.idg(A_0));
    }

    protected override void Write(BinaryWriter A_0)
    {
        GetCenter().__n06de973bb45531d52cdbd483(A_0);
        BinaryHelper.idf(A_0, GetWidth());
        BinaryHelper.idf(A_0, GetHeight());
        BinaryHelper.idf(A_0, GetX());
        BinaryHelper.idf(A_0, GetY());
        BinaryHelper.idf(A_0, GetLeft());
        BinaryHelper.idf(A_0, GetTop());
    }
}
