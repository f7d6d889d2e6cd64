internal partial class BorderFormat2
{
    private int width = 1025;
    private int optionFlags = 2560;
    private short rotation = 4095;

    /// <summary>
    /// Only width and the option flags come from the arguments; rotation keeps its initial value.
    /// </summary>
    internal BorderFormat2(ShapeKind kind, int width, int optionFlags)
    {
        this.width = width;
        this.optionFlags = optionFlags;
    }

    /// <summary>
    /// Copies rotation and option flags only, so width stays as it was.
    /// </summary>
    internal void CopyFrom(BorderFormat2 other)
    {
        rotation = other.rotation;
        optionFlags = other.optionFlags;
    }

    internal int Rotation
    {
        get { return rotation; }
        // The cast to short keeps just the low 16 bits, so a value outside the short range is not
        // kept as given.
        set { rotation = (short)value; }
    }

    internal int Width
    {
        get { return width; }
        set { width = value; }
    }

    internal int OptionFlags
    {
        get { return optionFlags; }
        set { optionFlags = value; }
    }

    internal bool Locked
    {
        get { return (optionFlags & 1) != 0; }
        set { SetFlag(1, value); }
    }

    internal bool Hidden
    {
        get { return (optionFlags & 2) != 0; }
        set { SetFlag(2, value); }
    }

    internal bool ShowBorder
    {
        get { return (optionFlags & 16) != 0; }
        set { SetFlag(16, value); }
    }

    internal bool WrapText
    {
        get { return (optionFlags & 8) != 0; }
    }

    internal bool ShrinkToFit
    {
        set { SetFlag(256, value); }
    }

    public bool Italic
    {
        get { return (optionFlags & 128) != 0; }
        set { SetFlag(128, value); }
    }

    public bool Underline
    {
        get { return (optionFlags & 64) != 0; }
        set { SetFlag(64, value); }
    }

    internal int ItemSize
    {
        get { return 8; }
    }

    /// <summary>
    /// Clears the mask bits first, then sets them only when on is true, leaving other bits
    /// untouched; for example, flags 2560 with SetFlag(1, true) give 2561.
    /// </summary>
    private void SetFlag(int mask, bool on)
    {
        optionFlags &= ~mask;
        optionFlags |= on ? mask : 0;
    }
}
