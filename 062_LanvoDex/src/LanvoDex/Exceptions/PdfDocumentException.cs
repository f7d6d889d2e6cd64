// Written from its callers (the library throws LanvoDex.Exceptions.PdfDocumentException, the viewers catch it).
using System;
using System.Runtime.Serialization;

namespace LanvoDex.Exceptions
{
    /// <summary>
    /// Raised when a document cannot be read or written, for example a damaged file.
    /// </summary>
    [Serializable]
    public class PdfDocumentException : PdfException
    {
        public PdfDocumentException()
        {
        }

        public PdfDocumentException(string message)
            : base(message)
        {
        }

        public PdfDocumentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PdfDocumentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
