/// <summary>
/// Holds a packet's marker character, declared length and payload bytes in mutable fields with get
/// and set methods. Nothing ties the length to the payload's size.
/// </summary>
internal class PacketHeader
{
    private char marker;
    private int length;
    private byte[] payload;

    /// <summary>
    /// Leaves marker as '\0', length 0 and payload null until the setters run.
    /// </summary>
    public PacketHeader()
    {
    }

    public PacketHeader(char marker, int length, byte[] payload)
    {
        this.marker = marker;
        this.length = length;
        // Stores the caller's array by reference, so later changes to it show through here.
        this.payload = payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public char GetMarker()
    {
        return this.marker;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarker(char marker)
    {
        this.marker = marker;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetLength()
    {
        return this.length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLength(int length)
    {
        this.length = length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetPayload()
    {
        // Returns the held array itself, so callers can edit the stored payload.
        return this.payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPayload(byte[] payload)
    {
        this.payload = payload;
    }
}
