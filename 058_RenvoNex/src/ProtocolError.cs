// Written from its callers: the error the SMTP classes throw for a refused or broken exchange
// (message + server response, or reply code + response) and for a host that cannot be reached.
using System;

internal class ProtocolError : Exception
{
	private ReplyCode statusCode = ReplyCode.GeneralFailure;

	internal ProtocolError(string message) : base(message)
	{
	}

	internal ProtocolError(string message, Exception innerException) : base(message, innerException)
	{
	}

	internal ProtocolError(string message, string serverResponse) : base(message + " " + serverResponse)
	{
	}

	internal ProtocolError(ReplyCode statusCode, string serverResponse, bool serverReply)
		: base(serverReply ? serverResponse : statusCode.ToString())
	{
		this.statusCode = statusCode;
	}

	internal ReplyCode StatusCode
	{
		get { return statusCode; }
		set { statusCode = value; }
	}
}
