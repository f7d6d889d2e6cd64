/// <summary>
/// Holds a size and version, several IntPtr fields (most followed by a uint size or length), two
/// NamedReference values, two uint style words and a callback pointer; declaration order sets the
/// default sequential layout used when marshaling.
/// </summary>
internal struct NativeBitmapHeader
{
    public uint size;
    public uint version;
    public System.IntPtr owner;
    public NamedReference caption;
    public System.IntPtr instance;
    public uint captionLength;
    public System.IntPtr reserved2;
    public uint reserved2Size;
    public System.IntPtr buffer;
    public uint bufferSize;
    public System.IntPtr data;
    public uint dataSize;
    public System.IntPtr extra;
    public uint style;
    public uint extraStyle;
    public NamedReference label;
    public System.IntPtr callback;
}
