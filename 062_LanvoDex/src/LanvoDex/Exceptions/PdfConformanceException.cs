// Written from its callers (the annotations, actions and security throw it for PDF/A and PDF/X documents).
using System;
using System.Runtime.Serialization;

namespace LanvoDex.Exceptions
{
    /// <summary>
    /// Raised when the document breaks its conformance level (PDF/A, PDF/X).
    /// </summary>
    [Serializable]
    public class PdfConformanceException : PdfException
    {
        public PdfConformanceException()
        {
        }

        public PdfConformanceException(string message)
            : base(message)
        {
        }

        public PdfConformanceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PdfConformanceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
