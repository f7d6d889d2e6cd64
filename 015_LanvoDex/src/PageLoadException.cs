/*
 * Derives from PageCacheException, so any handler that catches PageCacheException also catches
 * this one; its constructors just forward to the base.
 */
using System;
using System.Runtime.Serialization;

internal class PageLoadException : PageCacheException
{
    public PageLoadException()
    {
    }
    public PageLoadException(string A_0) : base(A_0)
    {
    }
    public PageLoadException(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }
    public PageLoadException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
