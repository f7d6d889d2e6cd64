/*
 * Exception that carries a ResponseStatus alongside its message. The message comes from a status,
 * a server response, or both. GetStatusText turns a status into fixed text. Serialization stores
 * the status as an int under "Status", and the protected constructor reads it back from that same
 * key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal class ServerResponseException : Exception, ISerializable
{
	/// <summary>
	/// Only constructors that take a ResponseStatus assign this, so the message-only constructors
	/// leave it at the enum's default value.
	/// </summary>
	private ResponseStatus status;

	/// <summary>
	/// Appends the server text to the status text. For example, Failure with "-ERR" yields "Command
	/// failure. Server response : -ERR".
	/// </summary>
	private static string GetStatusText(ResponseStatus status, string response)
	{
		return ServerResponseException.GetStatusText(status) + " " + string.Format("Server response : {0}", response);
	}

	private static string GetStatusText(ResponseStatus status)
	{
		switch (status)
		{
			case ResponseStatus.ProtocolError:
				return "Protocol error such as unreconized command or command syntax error.";
			case ResponseStatus.Success:
				return "Command Sucessed.";
			case ResponseStatus.Failure:
				return "Command failure.";
			// Any status other than the three listed gets the same text as Success.
			default:
				return "Command Sucessed.";
		}
	}

	internal ServerResponseException(ResponseStatus status) : base(ServerResponseException.GetStatusText(status))
	{
		this.status = status;
	}

	internal ServerResponseException(ResponseStatus status, string message) : base(message)
	{
		this.status = status;
	}

	/// <summary>
	/// With no arguments, the status becomes ProtocolError and the message becomes its text.
	/// </summary>
	public ServerResponseException() : this(ResponseStatus.ProtocolError)
	{
	}

	public ServerResponseException(string message) : base(message)
	{
	}

	public ServerResponseException(string message, Exception innerException) : base(message, innerException)
	{
	}

	protected ServerResponseException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		// Reads the int that GetObjectData wrote, so both places must use the same key.
		this.status = (ResponseStatus)info.GetInt32("Status");
	}

	internal ServerResponseException(ResponseStatus status, string response, bool withResponse) : base(ServerResponseException.GetStatusText(status, response))
	{
		this.status = status;
	}

	internal ServerResponseException(string message, string response) : base(message + " " + string.Format("Server response : {0}", response))
	{
	}

	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Forwards to the public override, so both serialization paths add Status after the base
		// data.
		this.GetObjectData(info, context);
	}

	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
	{
		base.GetObjectData(serializationInfo, streamingContext);
		serializationInfo.AddValue("Status", (int)this.status, typeof(int));
	}

	internal ResponseStatus Status
	{
		get
		{
			return this.status;
		}
	}

	internal void SetStatus(ResponseStatus value)
	{
		this.status = value;
	}
}
