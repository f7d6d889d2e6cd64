/*
 * Exception for barcode format errors, with the three usual constructors passing a message and an
 * inner exception to ApplicationException.
 */
using System;

namespace GaldeVik
{
    public class BarCodeFormatException : ApplicationException
    {
        public BarCodeFormatException()
            : base()
        {
        }

        public BarCodeFormatException(string message)
            : base(message)
        {
        }

        public BarCodeFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
