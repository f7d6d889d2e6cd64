/*
 * Runs a tagged command on a connection either through a Begin/End pair or synchronously with an
 * optional time limit. On the Begin path, the connection is flushed and then the command's replies
 * are fetched, with both steps sharing one AsyncCommandState. That state carries the caller's
 * callback and receives either the reply array or an exception. BeginCommand finishes any step
 * that completes synchronously, and the static callbacks finish the rest. The timed path runs the
 * flush and then the fetch, each on its own thread, and takes the time the flush used out of the
 * fetch's budget.
 */
using System;
using System.Threading;

internal partial class ImapAsyncCommands
{
	/// <summary>
	/// Both delegates are created once in the static constructor, so each BeginCommand reuses them
	/// instead of allocating new ones.
	/// </summary>
	private static AsyncCallback fetchCallback;

	private static AsyncCallback flushCallback;

	internal ImapAsyncCommands()
	{
	}

	internal static IAsyncResult BeginCommand(MailConnection connection, string command, AsyncCallback callback, object asyncState)
	{
		AsyncCommandState state = new AsyncCommandState(connection, callback, asyncState);
		state.ilf();
		// Each Begin call is preceded by state.ilf(), and each completion path calls state.ilg()
		// or records an error with ilh, keeping the calls on the state paired.
		IAsyncResult flushResult = connection.BeginFlush(flushCallback, state);
		if (flushResult.CompletedSynchronously)
		{
			connection.EndFlush(flushResult);
			state.ilg();
		}
		MessageFetcher fetcher = connection.GetTransport2().CreateCommand(command);
		state.ilf();
		IAsyncResult fetchResult = fetcher.BeginFetch(fetchCallback, state);
		if (fetchResult.CompletedSynchronously)
		{
			ImapResponse[] responses = connection.GetTransport2().CurrentCommand().EndFetchAll(fetchResult);
			// Replies are stored only when the state does not already hold an exception, so an
			// earlier failure is not overwritten by a later success.
			if (!(state.apj() is Exception))
			{
				state.apk(responses);
			}
			state.ilg();
		}
		state.ilj();
		return state;
	}

	internal static ImapResponse[] EndCommand(IAsyncResult asyncResult)
	{
		object obj = AsyncCommandState.ilh(asyncResult);
		if (obj is Exception)
		{
			throw (Exception)obj;
		}
		return (ImapResponse[])obj;
	}

	private static void OnFetchCompleted(IAsyncResult asyncResult)
	{
		// Synchronous completions are skipped here because BeginCommand already ended them on the
		// calling thread; ending them twice would repeat EndFetchAll.
		if (!asyncResult.CompletedSynchronously)
		{
			AsyncCommandState state = (AsyncCommandState)asyncResult.AsyncState;
			try
			{
				MailConnection connection = (MailConnection)state.ile();
				ImapResponse[] responses = connection.GetTransport2().CurrentCommand().EndFetchAll(asyncResult);
				if (!(state.apj() is Exception))
				{
					state.apk(responses);
				}
				state.ilg();
			}
			catch (Exception ex)
			{
				// The failure is stored in the state rather than thrown, because an exception
				// thrown here would escape on the callback's thread where no caller catches it.
				state.ilh(ex);
			}
			catch
			{
				// A throw of a non-Exception object is wrapped in a plain Exception, so
				// EndCommand's check for an Exception still applies.
				state.ilh(new Exception("A non-CLS Compliant Exception."));
			}
		}
	}

	private static void OnFlushCompleted(IAsyncResult asyncResult)
	{
		if (!asyncResult.CompletedSynchronously)
		{
			AsyncCommandState state = (AsyncCommandState)asyncResult.AsyncState;
			try
			{
				MailConnection connection = (MailConnection)state.ile();
				connection.EndFlush(asyncResult);
				state.ilg();
				return;
			}
			catch (Exception ex)
			{
				state.ilh(ex);
				return;
			}
			catch
			{
				state.ilh(new Exception("A non-CLS Compliant Exception."));
				return;
			}
		}
	}

	static ImapAsyncCommands()
	{
		fetchCallback = OnFetchCompleted;
		flushCallback = OnFlushCompleted;
	}

	internal ImapResponse[] FetchResponses(MailConnection connection, string command)
	{
		return connection.GetTransport2().CreateCommand(command).Fetch();
	}

	/// <summary>
	/// When timeout is above zero, both the flush and the fetch run on worker threads that are
	/// joined for the remaining budget. When timeout is zero or less, both steps run on the calling
	/// thread with no limit.
	/// </summary>
	internal ImapResponse[] FetchResponsesWithTimeout(MailConnection connection, string command, int timeout)
	{
		DateTime utcNow = DateTime.UtcNow;
		ThreadStart start = null;
		CommandWorker worker = new CommandWorker();
		string text = $"An imap command couldn't be processed within {timeout} ms";
		Thread thread;
		if (timeout > 0)
		{
			Exception flushError = null;
			thread = new Thread(() =>
			{
				try
				{
					connection.Flush();
				}
				catch (Exception e)
				{
					flushError = e;
				}
			});
			thread.Start();
			if (thread.Join(timeout))
			{
				if (flushError != null)
				{
					throw flushError;
				}
				int num = timeout;
				TimeSpan timeSpan = DateTime.UtcNow - utcNow;
				// For example, with a 5000 ms limit and a flush that takes 1200 ms, the fetch gets
				// 3800 ms; if the flush used the whole budget, the command is not sent.
				timeout = num - (int)timeSpan.TotalMilliseconds;
				if (timeout <= 0)
				{
					throw new ImapCommandException(text);
				}
			}
			else
			{
				thread.Abort();
				throw new ImapCommandException(text);
			}
		}
		else
		{
			connection.Flush();
		}
		worker.Command = connection.GetTransport2().CreateCommand(command);
		// This branch is reached only when the caller passed zero or less, because a positive
		// budget that runs out during the flush has already thrown.
		if (timeout <= 0)
		{
			return worker.Command.Fetch();
		}
		if (start == null)
		{
			start = worker.Run;
		}
		Thread thread2 = new Thread(start);
		thread2.Start();
		if (thread2.Join(timeout))
		{
			if (worker.Error != null)
			{
				throw worker.Error;
			}
			// Run discards Fetch's return value, so the replies are read back from the fetcher's
			// Messages.
			return worker.Command.Messages;
		}
		thread2.Abort();
		// Waits a bounded time for the aborted thread to stop, so the replies attached to the
		// exception are the ones collected up to that point.
		bool stopped = thread2.Join(timeout);
		// In the worst case the caller waits about twice the remaining budget; with 3800 ms left,
		// that is up to 7600 ms before this exception.
		ImapCommandException ex = new ImapCommandException(text);
		if (stopped)
		{
			ex.SetErrorItems(worker.Command.Messages);
		}
		throw ex;
	}

	/// <summary>
	/// Holds the fetcher and any exception it throws, so the starting thread can read both after
	/// Join and rethrow the error on its own thread.
	/// </summary>
	private sealed class CommandWorker
	{
		public MessageFetcher Command;

		public Exception Error;

		public void Run()
		{
			try
			{
				Command.Fetch();
			}
			catch (Exception e)
			{
				Error = e;
			}
		}
	}
}
