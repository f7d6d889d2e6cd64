/*
 * Declares an exception type carrying no data of its own; every constructor passes its arguments
 * unchanged to the matching Exception constructor.
 */
using System;

class CorruptFileException : Exception {
    public CorruptFileException() { }
    public CorruptFileException(string message) : base(message) { }
    public CorruptFileException(string message, Exception innerException) : base(message, innerException) { }
    public CorruptFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
