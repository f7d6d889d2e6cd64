/*
 * A serializable exception that carries a caller-supplied message for compound file parsing
 * failures.
 */
using System;

[Serializable]
internal class CompoundFileException : Exception
{
    private const string DefaultMessage = "Unable to parse compound file. Wrong file format.";
    public CompoundFileException(string message) : base(message)
    {
    }
}
