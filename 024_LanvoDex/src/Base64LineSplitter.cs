using System;
using System.Text;

class Base64LineSplitter
{
    private const Int32 LineSize = 0x4c;
    private readonly String text;
    private Int32 offset;

    public Base64LineSplitter(Byte[] data, Int32 offset, Int32 length)
    {
        this.text = Convert.ToBase64String(data, offset, length);
    }


    /// <summary>
    /// Gets a value indicating whether the end of the text.
    /// </summary>
    public Boolean AtEnd
    {
        get { return this.offset >= this.text.Length; }
    }

    /// <summary>
    /// Reads the next part of the base 64 text.
    /// </summary>
    /// <returns>The next line of at most 76 characters.</returns>
    public String NextLine()
    {
        Int32 width = Math.Min(LineSize, this.text.Length - this.offset);
        String sub = this.text.Substring(this.offset, width);
        this.offset += width;
        return sub;
    }


    /// <summary>
    /// Converts the byte array to its equivalent string representation that is encoded with base-64 digits
    /// and inserts the newline string at the end of every 76th character position.
    /// </summary>
    /// <param name="data">An array of 8-bit unsigned Byte.</param>
    /// <param name="newLine">The newline string to be inserted at the end of every 76th character position.</param>
    /// <returns>The base 64-string built from the lines of Base64LineSplitter.NextLine() method.</returns>
    public static String ToWrappedBase64(Byte[] data, String newLine)
    {
        Base64LineSplitter writer = new Base64LineSplitter(data, 0, data.Length);
        StringBuilder base64 = new StringBuilder();
        do
        {
            base64.Append(writer.NextLine());
            base64.Append(newLine);
        }
        while (!writer.AtEnd);
        return base64.ToString();

    }
}
