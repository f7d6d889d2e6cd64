using System;

/// <summary>
/// Exception thrown if Compound File format is not correct.
/// </summary>
[Serializable]
internal partial class CompoundFileFormatException : Exception
{
    private const string DefaultMessage = "Unable to parse compound file. Wrong file format.";

    public CompoundFileFormatException(string message)
        : base(message)
    {
    }
}
