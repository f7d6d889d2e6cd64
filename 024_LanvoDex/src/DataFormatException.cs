/*
 * Signals malformed input data; it derives from IOException, so IOException handlers also catch
 * it.
 */
using System.IO;

internal class DataFormatException : IOException
{
    public DataFormatException()
    {
    }

    public DataFormatException(string message)
        : base(message)
    {
    }
}
