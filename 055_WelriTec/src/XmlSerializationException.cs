/*
 * An exception for XML serialization failures, derived from DLSException. Both constructors pass
 * the message, and the inner exception if given, straight to the base.
 */
using System;
using WelriTec.Documents;

#pragma warning disable 0109
internal class XmlSerializationException
   : DLSException
{
	//Fields
	private const string _msgException = "Exception during xml serialization";

	//Constructors
	public XmlSerializationException(string message)
		: base(message) { }

	public XmlSerializationException(string message, Exception innerException)
		: base(message, innerException) { }
}
