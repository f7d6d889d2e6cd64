/*
 * Defines an exception derived from belsarel93 whose parameterless, message and serialization
 * constructors each pass straight to the base.
 */
using System.Runtime.Serialization;

internal class RenderingException : belsarel93
{
    public RenderingException()
	{
	}

    public RenderingException(string message) : base(message)
	{
	}

    protected RenderingException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
