using System;

namespace PrideNex
{
    public class PrideNexException : Exception
    {
        public PrideNexException(string message) : base(message)
        {
        }

        public PrideNexException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
