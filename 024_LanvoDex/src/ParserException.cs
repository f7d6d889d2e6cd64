/*
 * Exception deriving from FontException with the four usual constructors, including the
 * serialization one, each passing its arguments unchanged to the base.
 */
using System;
using System.Runtime.Serialization;



internal class ParserException : FontException
	{
		

		public ParserException()
		{
		}

		public ParserException(string message)
			: base(message)
		{
		}

		public ParserException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ParserException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
