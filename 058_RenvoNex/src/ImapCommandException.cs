/*
 * Exception type that can carry an array of ImapResponse items, which are set and read through
 * internal methods rather than through constructors.
 */
using System;
using System.Runtime.Serialization;

class ImapCommandException:Exception
{
    /// <summary>
    /// No constructor assigns this, so it stays null until SetErrorItems is called.
    /// </summary>
    private ImapResponse[] errorItems;

    internal ImapResponse[] GetErrorItems()
    {
        // Returns the stored array reference, so callers share the same instance.
        return this.errorItems;
    }

    internal void SetErrorItems(ImapResponse[] value)
    {
        this.errorItems = value;
    }

    public ImapCommandException()
    {
    }

    public ImapCommandException(string message) :
        base(message)
    {
    }

    public ImapCommandException(string message, Exception innerException) :
        base(message, innerException)
    {

    }

    /// <summary>
    /// Only base exception state comes from info, so errorItems stays null here.
    /// </summary>
    public ImapCommandException(SerializationInfo info, StreamingContext context) :
        base(info, context)
    {

    }
}
