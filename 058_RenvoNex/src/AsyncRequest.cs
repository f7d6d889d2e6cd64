/*
 * Ties a named request to a ResponseReader and forwards each call to it, passing itself so the
 * reader knows which request it serves. Two Begin/End pairs form the async path, Execute and
 * ExecuteSingle the blocking one.
 */
using System;
using System.IO;
internal class AsyncRequest
{
	private ResponseReader reader;

	private string name;

	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	internal AsyncRequest(ResponseReader reader)
	{
		this.reader = reader;
	}

	/// <summary>
	/// Starts the reader's BeginReceive; the EndReceive that returns an array is reached through
	/// EndFetch, not EndRequest.
	/// </summary>
	internal IAsyncResult BeginRequest(AsyncCallback callback, object state)
	{
		return this.reader.BeginReceive(this, callback, state);
	}

	internal IAsyncResult BeginFetch(AsyncCallback callback, object state)
	{
		return this.reader.BeginReceiveOne(this, callback, state);
	}

	public void Run()
	{
		this.reader.Reset(this);
	}

	internal ImapStatusResponse[] EndFetch(IAsyncResult result)
	{
		return this.reader.EndReceive(result);
	}

	internal ImapStatusResponse EndRequest(IAsyncResult result)
	{
		return this.reader.EndReceiveOne(result);
	}

	internal ImapStatusResponse[] Execute()
	{
		return this.reader.ReceiveResponses(this, this.name);
	}

	internal ImapStatusResponse ExecuteSingle()
	{
		return this.reader.ReceiveOne(this);
	}

	/// <summary>
	/// Hands out the reader's transport stream directly.
	/// </summary>
	internal Stream OpenStream()
	{
		return this.reader.Transport.GetBaseStream();
	}
}
