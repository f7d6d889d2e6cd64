/*
 * An exception whose Message returns the string given to its constructor, not the base message.
 */
using System;

internal class ResourceException : Exception
{
    string message;
    public ResourceException(string message)
    {
        this.message = message;
    }

    public override string Message
    {
        get
        {
            return this.message;
        }
    }
}
