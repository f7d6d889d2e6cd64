/// <summary>
/// Sends a caller-supplied request on a mail connection and collects the replies. The first
/// overload takes a new tag and writes it with a space. The second writes the request and a
/// reserved byte table, then wraps the responses read for that tag.
/// </summary>
class RequestWriter
{
	public RequestWriter()
	{
	}

	internal TaggedResponse WriteRequest(MailConnection connection, string request, int timeout)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteByte(tag);
		connection.GetWriteBuffer().WriteByte(32);
		return WriteRequest(connection, request, tag, timeout);
	}

	internal TaggedResponse WriteRequest(MailConnection connection, string request, string tag, int timeout)
	{
		connection.GetWriteBuffer().WriteByte(request);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes21);
		return new TaggedResponse(tag, ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout));
	}
}
