/*
 * Collects server responses asynchronously from the owner's stream. StartRead begins a read loop
 * that fills the owner's shared buffer and hands each chunk to ProcessBuffer. ProcessBuffer parses
 * lines with the owner's ParseLine and turns the accumulated text into a ServerResponse whenever
 * the owner's state reaches Start or Connected. Reads that finish synchronously are handled inside
 * the loop, and the static callback handles the rest and resumes the loop. EndRead waits for
 * completion and returns the collected responses.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class ServerResponseReader
{
	private class AsyncResponseReader : AsyncOperationResult
	{
		private System.Text.StringBuilder text;

		private System.Collections.ArrayList responses;

		private ServerResponseReader owner;

		/// <summary>
		/// One delegate, created in the static constructor, is shared by every instance; each read
		/// recovers its reader from AsyncState.
		/// </summary>
		private static System.AsyncCallback readCallback;

		private int bytesRead;

		/// <summary>
		/// When set, reading stops after the first complete response instead of only at Connected.
		/// </summary>
		private bool single;

		internal AsyncResponseReader(ServerResponseReader owner, System.AsyncCallback callback, object state) : base(null, state, callback)
		{
			this.owner = owner;
		}

		internal AsyncResponseReader(ServerResponseReader owner, System.AsyncCallback callback, object state, bool single) : base(null, state, callback)
		{
			this.single = single;
			this.owner = owner;
		}

		internal void StartRead(QueryCommand command)
		{
			// If the owner has moved past this command or is already Connected, the operation
			// completes at once with an empty list.
			if ((object)this.owner.currentCommand != (object)command || this.owner.state == ServerResponseReader.ResponseState.Connected)
			{
				this.responses = new System.Collections.ArrayList();
				this.Complete();
				return;
			}
			// The buffers live on the owner and are reused by later reads; chars is indexed like
			// buffer, so both need BufferSize entries.
			if (this.owner.buffer == null)
			{
				this.owner.buffer = new byte[BufferSize];
			}
			if (this.owner.chars == null)
			{
				this.owner.chars = new char[BufferSize];
			}
			this.text = new System.Text.StringBuilder();
			this.responses = new System.Collections.ArrayList();
			this.BeginReadLoop();
		}

		internal static ServerResponse[] EndRead(System.IAsyncResult asyncResult)
		{
			ServerResponseReader.AsyncResponseReader reader = (ServerResponseReader.AsyncResponseReader)asyncResult;
			reader.WaitForCompletion();
			return (ServerResponse[])reader.responses.ToArray(typeof(ServerResponse));
		}

		/// <summary>
		/// Synchronous completions loop here instead of recursing through the callback; once a read
		/// is pending, OnReadCompleted continues the work.
		/// </summary>
		private void BeginReadLoop()
		{
			do
			{
				System.IAsyncResult asyncResult = this.owner.stream.BeginRead(this.owner.buffer, 0, this.owner.buffer.Length, ServerResponseReader.AsyncResponseReader.readCallback, this);
				if (!asyncResult.CompletedSynchronously)
				{
					return;
				}
				this.bytesRead = this.owner.stream.EndRead(asyncResult);
			}
			while (this.ProcessBuffer());
		}

		private static void OnReadCompleted(System.IAsyncResult asyncResult)
		{
			// BeginReadLoop has already consumed this result.
			if (asyncResult.CompletedSynchronously)
			{
				return;
			}
			System.Exception error = null;
			ServerResponseReader.AsyncResponseReader reader = (ServerResponseReader.AsyncResponseReader)asyncResult.AsyncState;
			try
			{
				reader.bytesRead = reader.owner.stream.EndRead(asyncResult);
				if (reader.ProcessBuffer())
				{
					reader.BeginReadLoop();
				}
			}
			catch (System.Exception ex)
			{
				error = ex;
			}
			catch
			{
				error = new System.Exception("A non-CLS Compliant Exception.");
			}
			// Successful completion happens inside ProcessBuffer; only failures complete the
			// operation here.
			if (error != null)
			{
				reader.CompleteWithResult(error);
			}
		}

		private bool ProcessBuffer()
		{
			// Zero bytes means the peer closed the stream.
			if (this.bytesRead == 0)
			{
				throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
			}
			int offset = 0;
			while (offset != this.bytesRead)
			{
				long literalSize = 0L;
				int parsed = this.owner.ParseLine(this.owner.buffer, offset, this.bytesRead - offset, true, out literalSize);
				if (literalSize > 0L)
				{
					continue;
				}
				// Each byte becomes the char with the same code, stored at the same index.
				for (int index = offset; index < offset + parsed; index++)
				{
					this.owner.chars[index] = (char)this.owner.buffer[index];
				}
				this.text.Append(this.owner.chars, offset, parsed);
				offset += parsed;
				if (this.owner.state == ServerResponseReader.ResponseState.Start)
				{
					// The last two characters are dropped, so 12 accumulated characters yield a
					// 10-character response.
					this.responses.Add(new ServerResponse(this.owner.tag, this.owner.kind, this.owner.status, this.text.ToString(0, this.text.Length - 2)));
					this.text = new System.Text.StringBuilder();
					if (this.single)
					{
						// Unparsed bytes go back to the stream: with 100 bytes read and offset 40,
						// 60 bytes remain for the next reader.
						this.owner.stream.PushBack(this.owner.buffer, offset, this.bytesRead - offset);
						this.Complete();
						return false;
					}
				}
				else if (this.owner.state == ServerResponseReader.ResponseState.Connected)
				{
					// Connected ends the read even when single is false.
					this.responses.Add(new ServerResponse(this.owner.tag, this.owner.kind, this.owner.status, this.text.ToString(0, this.text.Length - 2)));
					this.owner.stream.PushBack(this.owner.buffer, offset, this.bytesRead - offset);
					this.Complete();
					return false;
				}
			}
			// True tells the caller to issue another read.
			return true;
		}

		static AsyncResponseReader()
		{
			ServerResponseReader.AsyncResponseReader.readCallback = new System.AsyncCallback(ServerResponseReader.AsyncResponseReader.OnReadCompleted);
		}
	}
}
