/*
 * Exception type derived from FontException2 whose constructors, the serialization one included,
 * only pass their arguments to the base class.
 */
using System;
using System.Runtime.Serialization;

internal class FontException3 : FontException2
{
    public FontException3()
    {
    }

    public FontException3(string message) : base(message)
    {
    }

    public FontException3(string message, Exception innerException) : base(message, innerException)
    {
    }

    public FontException3(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
