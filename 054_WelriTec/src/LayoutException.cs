/*
 * Exception type for layout failures, offering message, message-with-inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal class LayoutException : ApplicationException
{
    private const string DefaultMessage = "Incorrect layouting process";

    public LayoutException(string message)
        : base(message)
    {
    }

    public LayoutException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Used when a serialized instance is rebuilt, as [Serializable] exceptions require.
    /// </summary>
    public LayoutException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
