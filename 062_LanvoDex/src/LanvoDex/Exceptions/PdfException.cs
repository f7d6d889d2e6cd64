// Written from its callers (the library throws LanvoDex.Exceptions.PdfException; the other errors derive from it).
using System;
using System.Runtime.Serialization;

namespace LanvoDex.Exceptions
{
    /// <summary>
    /// The base of the errors the library raises for a PDF document.
    /// </summary>
    [Serializable]
    public class PdfException : Exception
    {
        public PdfException()
        {
        }

        public PdfException(string message)
            : base(message)
        {
        }

        public PdfException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PdfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
