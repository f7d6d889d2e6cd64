/// <summary>
/// Immutable holder of a 32-bit code and four 16-bit values named width, height, left and top,
/// which the constructor sets once and the getters expose without setters.
/// </summary>
internal class FontDescriptor
{
    private uint code;
    /// <summary>
    /// The unsigned 16-bit fields limit each value to the range 0 through 65535.
    /// </summary>
    private ushort width;
    private ushort height;
    private ushort left;
    private ushort top;

    public uint Code
    {
        get
        {
            return code;
        }
    }

    public ushort Width
    {
        get
        {
            return width;
        }
    }

    public ushort Height
    {
        get
        {
            return height;
        }
    }

    public ushort Left
    {
        get
        {
            return left;
        }
    }

    public ushort Top
    {
        get
        {
            return top;
        }
    }

    public FontDescriptor(uint code, ushort width, ushort height, ushort left, ushort top)
    {
        this.code = code;
        this.width = width;
        this.height = height;
        this.left = left;
        this.top = top;
    }
}
