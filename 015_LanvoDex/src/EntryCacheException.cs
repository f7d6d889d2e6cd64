/*
 * An exception type deriving from CacheException2 whose four constructors pass their arguments
 * unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

internal class EntryCacheException : CacheException2
{
    public EntryCacheException()
    {
    }
    public EntryCacheException(string A_0) : base(A_0)
    {
    }
    public EntryCacheException(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }
    /// <summary>
    /// Rebuilds the exception from serialized data by handing both arguments to the base.
    /// </summary>
    public EntryCacheException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
