/*
 * Exception for a wrong write sequence; constructors forward message, inner exception or
 * serialization data to Exception.
 */
using System;
using System.Runtime.Serialization;

internal class IncorrectWritesException : Exception {
    private const string DefaultMessage = "Incorrect writes process";
    internal IncorrectWritesException(string message) : base(message) {
    }
    internal IncorrectWritesException(string message, Exception innerException) : base(message, innerException) {
    }
    /// <summary>
    /// Rebuilds the exception from serialized data.
    /// </summary>
    internal IncorrectWritesException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
