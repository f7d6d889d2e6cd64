/*
 * An exception that carries a StatusCode along with its message and optional inner exception;
 * GetContext returns the code.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal class CriteriaException : ApplicationException
{
	private StatusCode statusCode;

	public StatusCode GetContext()
	{
		return statusCode;
	}

	internal CriteriaException(StatusCode code, string message)
		: base(message)
	{
		statusCode = code;
	}

	internal CriteriaException(StatusCode code, string message, Exception innerException)
		: base(message, innerException)
	{
		statusCode = code;
	}

	/// <summary>
	/// Adds the status code and then the message to the serialization info, each under a key
	/// produced by the shared string helper.
	/// </summary>
	internal virtual new void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		int num = 5;
		info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠᩒṔ儶夸岺Ě开ᙂ᭄\u2005ᡇ౉䉋㕍ɏ㹑ӓ\u0557䁕গܙഛ塝⍟⩡㭣ך\u0ed9\udffb墝ꡟ㣡䵣␥ㅧ襩䁫啭改峯", num), statusCode);
		info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠᩒṔ儶夸岺Ě开ᙂ᭄\u2005ᡇ౉䉋㕍ɏ㹑ӓ\u0557䁕গܙഛ塝⍟⩡㭣ך\u0ed9\udffb墝ꡟ㣡䵣␥ㅧ襩䁫啭改峯", num), Message);
	}
}
