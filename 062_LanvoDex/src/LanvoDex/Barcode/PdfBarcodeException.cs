using System;


namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents barcode exception.
    /// </summary>
    public
    class PdfBarcodeException
    :ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfBarcodeException"/> class.
        /// </summary>
        public
        PdfBarcodeException()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfBarcodeException"/> class
        /// with certain message.
        /// </summary>
        /// <param name="message">Exception message</param>
        public
        PdfBarcodeException
        (
            string
            message
        )
            :
        base(message)
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfBarcodeException"/> class
        /// with a custom message and inner exception.
        /// </summary>
        /// <param name="message">Exception messages.</param>
        /// <param name="innerException">Inner exception.</param>
        public
        PdfBarcodeException
        (
        string
        message,
        Exception
        innerException
        )
            :
        base
        (
            message,
            innerException
        )
        {

        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfBarcodeException"/> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected
        PdfBarcodeException
        (
        System.Runtime.Serialization.SerializationInfo
        info,
        System.Runtime.Serialization.StreamingContext
        context
        )
            :
        base
        (
        info,
        context
        )
        {
        }
    }
}
