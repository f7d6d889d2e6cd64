using System;
using System.Runtime.Serialization;
/// <summary>
/// Represents a character map exception.
/// </summary>
internal class CmapDataException : CmapException {
/// <summary>
/// Create new exception instance
/// </summary>
public CmapDataException() { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
public CmapDataException(string A_0) : base(A_0) { }

/// <summary>
/// Create new exception instance
/// </summary>
/// <param name="message">Exception message</param>
/// <param name="innerException">Inner exception</param>
public CmapDataException(string A_0, Exception A_1) : base(A_0, A_1) { }

/// <summary>
/// Create new exception instance
/// </summary>
public CmapDataException(SerializationInfo A_0,StreamingContext A_1) : base(A_0, A_1) { }
}
