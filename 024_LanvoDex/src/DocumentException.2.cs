/*
 * Declares DocumentException, a ParserException2 subtype whose four constructors pass their
 * arguments unchanged to the matching base constructors.
 */
using System;
using System.Runtime.Serialization;

internal class DocumentException : ParserException2 {
	public DocumentException() {
	}

	public DocumentException(string message) : base(message) {
	}

	public DocumentException(string message, Exception innerException) : base(message, innerException) {
	}

	public DocumentException(SerializationInfo info, StreamingContext context) : base(info, context) {
	}
}
