/*
 * Exception subclass with an empty constructor and a message constructor; it adds no state.
 */
using System;
using System.Runtime.InteropServices;

[Guid("ebc25cf6-9120-4283-b972-0e5520d0000E")]
internal class StorageException : Exception
{
    public StorageException()
    {
    }

    public StorageException(string message)
    : base(message)
    {
    }
}
