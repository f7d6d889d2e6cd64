namespace System
{
    /// <summary>
    /// Application-level exception type; the three constructors only forward to the matching
    /// Exception constructors.
    /// </summary>
    public class ApplicationException : Exception
    {
        public ApplicationException()
        {
        }

        public ApplicationException(string message) : base(message)
        {
        }

        public ApplicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
