using System;
using System.Runtime.Serialization;
/// <summary>
/// Represent a general document exception
/// </summary>
internal class DocumentException : PdfException {
/// <summary>
/// Create new exception instance
/// </summary>
public DocumentException() { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
public DocumentException(string A_0) : base(A_0) { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
/// <param name="innerException">Inner exception</param>
public DocumentException(string A_0, Exception A_1) : base(A_0, A_1) { }

/// <summary>
/// Create new exception instance
/// </summary>
public DocumentException(SerializationInfo A_0,StreamingContext A_1) : base(A_0, A_1) { }
}
