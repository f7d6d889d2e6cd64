using System;
using System.Runtime.Serialization;
/// <summary>
/// Represent a document state exception
/// </summary>
internal class DocumentStateException : DocumentException {
/// <summary>
/// Create new exception instance
/// </summary>
public DocumentStateException() { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
public DocumentStateException(string A_0) : base(A_0) { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
/// <param name="innerException">Inner exception</param>
public DocumentStateException(string A_0, Exception A_1) : base(A_0, A_1) { }

/// <summary>
/// Create new exception instance
/// </summary>
public DocumentStateException(SerializationInfo A_0,StreamingContext A_1) : base(A_0, A_1) { }
}
