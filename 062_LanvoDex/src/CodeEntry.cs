/// <summary>
/// Holds one character with an integer width and a byte array, each readable and writable through
/// properties; the array is stored by reference as given.
/// </summary>
internal class CodeEntry
{
    private char character;
    private int width;
    private byte[] data;
    public CodeEntry() { }
    public CodeEntry(char character, int width, byte[] data)
    {
        this.character = character;
        this.width = width;
        this.data = data;
    }
    public char Character
    {
        get { return this.character; }
        set { this.character = value; }
    }
    public int Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    public byte[] Data
    {
        get { return this.data; }
        set { this.data = value; }
    }
}
