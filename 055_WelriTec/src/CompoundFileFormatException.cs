using System;

/// <summary>
/// Symbolic mark on error unable to parse doc file
/// </summary>
[Serializable]
internal class CompoundFileFormatException : Exception
{
    /// <summary>
    /// Error text
    /// </summary>
    private const string DefaultMessage = "Unable to parse compound file. Wrong file format.";

    /// <summary>
    /// Creates the exception with the given message.
    /// </summary>
    /// <param name="str">Error description</param>
    public CompoundFileFormatException(string str) : base(str)
    {
    }
}
