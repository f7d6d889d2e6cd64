/*
 * Declares a PdfException subtype whose four constructors only forward their arguments to the
 * base, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;
[Serializable]
internal class PdfFormatException : PdfException
{
	public PdfFormatException() : base() {
	}

	public PdfFormatException(string message) : base(message) {
	}

	public PdfFormatException(string message, Exception innerException) : base(message, innerException) {
	}

	public PdfFormatException(SerializationInfo info, StreamingContext context) : base(info, context) {
	}
}
