/*
 * Exception for failures during layout, with message, message-plus-inner-exception and
 * serialization constructors over ApplicationException.
 */
using System;

using System.Runtime.Serialization;
[Serializable]
internal class LayoutException : ApplicationException
{
    private const string DefaultMessage = "Incorrect layouting process";
    public LayoutException(string A_0) : base(A_0)
    {
    }
    public LayoutException(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }
    public LayoutException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
