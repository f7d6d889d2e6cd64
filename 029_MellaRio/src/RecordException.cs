/*
 * Exception that carries an ErrorCode alongside its message; either constructor sets the code,
 * GetSource returns it, and GetObjectData writes the code and the message into a SerializationInfo
 * under two keys.
 */
using System;
using System.Runtime;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 0108, 0114, 0162, 0219, 0693, 1591

[System.Serializable]
internal class RecordException : System.ApplicationException {
    
    private ErrorCode errorCode;

    internal RecordException(ErrorCode code, string message)
            : base(message) {
        errorCode = code;
    }

    internal RecordException(ErrorCode code, string message, System.Exception innerException)
            : base(message, innerException) {
            errorCode = code;
    }

    /// <summary>
    /// Adds errorCode first and Message second; info must not be null, since AddValue is called on
    /// it directly.
    /// </summary>
    internal virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
        info.AddValue(RecordTableEnumerator.b("q~", 12), errorCode);
        info.AddValue(RecordTableEnumerator.b("v", 12), this.Message);
    }

    public ErrorCode GetSource() {
        return errorCode;
    }
}
