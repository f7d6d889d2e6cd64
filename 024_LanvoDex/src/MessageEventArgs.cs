/// <summary>
/// Event data that carries one message string, fixed at construction.
/// </summary>
internal class MessageEventArgs : System.EventArgs
{
	private string message;

	public MessageEventArgs(string message)
	{
		this.message = message;
	}

	public string Message
	{
		get
		{
			return message;
		}
	}
}
