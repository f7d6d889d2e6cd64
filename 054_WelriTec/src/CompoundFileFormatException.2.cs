/*
 * Exception raised when a compound file cannot be parsed; the caller supplies the message.
 */
using System;

[Serializable]
class CompoundFileFormatException : System.Exception
{
    private const string WrongFormatMessage = "Unable to parse compound file. Wrong file format.";

    public CompoundFileFormatException(string message) : base(message) { }
}
