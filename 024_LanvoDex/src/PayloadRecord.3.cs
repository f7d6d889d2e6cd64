/// <summary>
/// Holds a char marker, an int size and a byte array, set through either constructor or the
/// properties, with nothing tying size to the array's length.
/// </summary>
internal class PayloadRecord
{
    private char marker;

    private int size;

    private byte[] payload;

    /// <summary>
    /// Leaves marker as '\0', size as 0 and payload null.
    /// </summary>
    public PayloadRecord()
    {
    }

    public PayloadRecord(char marker, int size, byte[] payload)
    {
        this.marker = marker;
        this.size = size;
        // Stores the caller's array reference, so later changes to that array show through
        // Payload.
        this.payload = payload;
    }

    public char Marker
    {
        get
        {
            return this.marker;
        }
        set
        {
            this.marker = value;
        }
    }

    public int Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    public byte[] Payload
    {
        get
        {
            return this.payload;
        }
        set
        {
            this.payload = value;
        }
    }
}
