/// <summary>
/// Wraps a ServerResponseReader so one command can run synchronously or through Begin/End pairs.
/// Every member delegates to the reader and passes this command so the reader can track it.
/// </summary>
internal class QueryCommand
{
	private ServerResponseReader reader;

	private string commandName;

	internal string CommandName
	{
		get
		{
			return commandName;
		}
		set
		{
			commandName = value;
		}
	}

	/// <summary>
	/// Reads from the reader on each access rather than caching.
	/// </summary>
	internal ServerResponse[] Results
	{
		get
		{
			return reader.GetResponses();
		}
	}

	internal QueryCommand(ServerResponseReader reader)
	{
		this.reader = reader;
	}

	internal System.IAsyncResult BeginExecute(System.AsyncCallback callback, object state)
	{
		return reader.BeginCommand(this, callback, state);
	}

	/// <summary>
	/// Uses the reader's skipping variant and pairs with EndFetch. BeginExecute pairs with
	/// EndExecute.
	/// </summary>
	internal System.IAsyncResult BeginFetch(System.AsyncCallback callback, object state)
	{
		return reader.BeginCommandSkipping(this, callback, state);
	}

	/// <summary>
	/// Ends the command by marking it complete on the reader.
	/// </summary>
	public void Cancel()
	{
		reader.CompleteCommand(this);
	}

	internal ServerResponse[] EndFetch(System.IAsyncResult result)
	{
		return reader.EndCommand(result);
	}

	internal ServerResponse EndExecute(System.IAsyncResult result)
	{
		return reader.EndGetResponse(result);
	}

	internal ServerResponse[] Execute()
	{
		return reader.ReadResponses(this, commandName);
	}

	internal ServerResponse Fetch()
	{
		return reader.ReadResponse(this);
	}
}
