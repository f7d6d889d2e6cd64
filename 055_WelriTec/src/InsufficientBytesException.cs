/*
 * Carries a message, and optionally an inner exception or serialization data, straight to the base
 * Exception, and keeps no state of its own.
 */
using System;
using System.Runtime.Serialization;

internal class InsufficientBytesException: Exception {
    private const string DefaultMessage = "Was unable to read sufficient bytes from the stream";

    internal InsufficientBytesException(string message) : base(message) {
    }

    internal InsufficientBytesException(string message, Exception innerException) : base(message, innerException) {
    }

    internal InsufficientBytesException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
