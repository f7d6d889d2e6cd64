/*
 * An exception type deriving from CacheException2, alongside EntryCacheException; each constructor
 * only forwards its arguments to the base.
 */
using System;
using System.Runtime.Serialization;

internal class PageCacheException : CacheException2
{
    public PageCacheException()
    {
    }
    public PageCacheException(string A_0) : base(A_0)
    {
    }
    public PageCacheException(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }
    public PageCacheException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
