/*
 * An exception type deriving from FontException2; its constructors add no state or logic and pass
 * the message, inner exception or serialization data to the base.
 */
using System;
using System.Runtime.Serialization;

internal class StoreFailureException : FontException2
{
    public StoreFailureException()
    {
    }
    public StoreFailureException(string A_0) : base(A_0)
    {
    }
    public StoreFailureException(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }
    public StoreFailureException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
