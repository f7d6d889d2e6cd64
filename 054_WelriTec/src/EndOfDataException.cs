/*
 * Exception raised when a stream yields fewer bytes than a read needs; each constructor forwards
 * its arguments to Exception.
 */
using System;
using System.Runtime.Serialization;

internal class EndOfDataException : Exception {
    private const string DefaultMessage = "Was unable to read sufficient bytes from the stream";
    /// <summary>
    /// Without arguments, the fixed default message is used.
    /// </summary>
    internal EndOfDataException() : base(DefaultMessage) {
    }
    internal EndOfDataException(string message) : base(message) {
    }
    internal EndOfDataException(string message, Exception innerException) : base(message, innerException) {
    }
    internal EndOfDataException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
