/*
 * Declares a set of internal exception types that add no members of their own; each one only
 * passes its four constructors (none, a message, a message with an inner exception, or
 * serialization data) to its base. StorageException, PdfProcessingException and PdfParseException
 * derive from ParseAbortException. UnsupportedFontException extends StorageException, and
 * PdfSyntaxException then ConfigurationParseException extend PdfParseException, while
 * CorruptedPdfException derives from InvalidPdfException. A catch for a base type also catches
 * every type below it, so catch blocks must list the deeper types first.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// A handler for StorageException also receives UnsupportedFontException, since that type derives
/// from this one.
/// </summary>
internal class StorageException : ParseAbortException
{
    public StorageException()
    {
    }

    public StorageException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Pass the original failure as innerException when wrapping it, so the cause is kept with the
    /// new exception.
    /// </summary>
    public StorageException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Used to rebuild the exception from serialized data; both arguments go to the base type
    /// unchanged.
    /// </summary>
    public StorageException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

internal class UnsupportedFontException : StorageException
{
    public UnsupportedFontException()
    {
    }

    public UnsupportedFontException(string message)
        : base(message)
    {
    }

    public UnsupportedFontException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public UnsupportedFontException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

/// <summary>
/// This type derives from InvalidPdfException rather than ParseAbortException, so handlers written
/// for the ParseAbortException branch are not its direct catch path.
/// </summary>
internal class CorruptedPdfException : InvalidPdfException
{
    public CorruptedPdfException()
    {
    }

    public CorruptedPdfException(string message)
        : base(message)
    {
    }

    public CorruptedPdfException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public CorruptedPdfException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

internal class PdfProcessingException : ParseAbortException
{
    public PdfProcessingException()
    {
    }

    public PdfProcessingException(string message)
        : base(message)
    {
    }

    public PdfProcessingException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public PdfProcessingException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

internal class PdfParseException : ParseAbortException
{
    /// <summary>
    /// With no message given, the message comes from whatever default the base type supplies.
    /// </summary>
    public PdfParseException()
    {
    }

    public PdfParseException(string message)
        : base(message)
    {
    }

    public PdfParseException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public PdfParseException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

internal class PdfSyntaxException : PdfParseException
{
    public PdfSyntaxException()
    {
    }

    public PdfSyntaxException(string message)
        : base(message)
    {
    }

    public PdfSyntaxException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public PdfSyntaxException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

/// <summary>
/// This type sits three levels below ParseAbortException, so a handler for PdfSyntaxException or
/// PdfParseException also receives it.
/// </summary>
internal class ConfigurationParseException : PdfSyntaxException
{
    public ConfigurationParseException()
    {
    }

    public ConfigurationParseException(string message)
        : base(message)
    {
    }

    public ConfigurationParseException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    public ConfigurationParseException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
