/*
 * Declares another exception type built like the first: no added fields, and its four constructors
 * only call the matching Exception constructors.
 */
using System;

class UnsupportedFormatException2 : Exception {
    public UnsupportedFormatException2() { }
    public UnsupportedFormatException2(string message) : base(message) { }
    public UnsupportedFormatException2(string message, Exception innerException) : base(message, innerException) { }
    public UnsupportedFormatException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
