using System; 
using System.Text; 
internal class Base64LineEncoder
{
    /// <summary>
    /// Maximum number of characters for each line.
    /// </summary>
    private const int MaxLineWidth = 76;

    /// <summary>
    /// Base64 text of the input data.
    /// </summary>
    private readonly string binaryText;

    /// <summary>
    /// Array index of the next character to translate.
    /// </summary>
    private int textPosition;

    /// <summary>
    /// Constructs a new Base64LineEncoder object.
    /// </summary>
    /// <param name="data">The binary data to encode.</param>
    /// <param name="offset">The starting position within 'data'.</param>
    /// <param name="length">The number of bytes to encode.</param>
    public Base64LineEncoder(byte[] data, int offset, int length)
    {
        //Let the built-in Convert.ToBase64String() method do the dirty 
        // 6/8-bit conversion for us:
        binaryText = Convert.ToBase64String(data, offset, length);
    }

    /// <summary>
    /// Gets a value indicating whether the end of the output has been reached.
    /// </summary>
    /// <value>
    ///	<c>true</c> if no more data can be retrieved; otherwise, <c>false</c>.
    /// </value>
    public bool IsAtEnd
    {
        get { return textPosition >= binaryText.Length; }
    }

    /// <summary>
    /// Gets the next line of data from the output stream.
    /// </summary>
    /// <returns>The next line of Base64 data.</returns>
    public string NextLine()
    {
        int count = System.Math.Min(MaxLineWidth, binaryText.Length - textPosition);
        string result = binaryText.Substring(textPosition, count);

        textPosition += count;

        return result;
    }

    public static string Encode(byte[] input, string carriageReturn)
    {
        Base64LineEncoder text = new Base64LineEncoder(input, 0, input.Length);

        StringBuilder builder = new StringBuilder();

        builder.Append(text.NextLine());
        while (!text.IsAtEnd)
        {
            builder.Append(carriageReturn);
            builder.Append(text.NextLine());
        }
        builder.Append(carriageReturn);
        return builder.ToString();
    }
}
