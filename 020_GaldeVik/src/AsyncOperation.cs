/*
 * Defines a response handler that writes the codes carried by an event, and an abstract
 * asynchronous operation whose request methods throw NotImplementedException here. AsyncOperation
 * keeps a multicast state-changed delegate updated without locks, a closed flag, and an async
 * result that is released at most once through the dispose pattern, either from Dispose or from
 * the finalizer.
 */
using System;
using System.Threading;

internal class DefaultHandler2 : HandlerBase, IHandler
{
	public override void Handle(object sender, ResponseEventArgs e)
	{
		// Only the event arguments are used; their codes go straight to BarcodeWriter2.WriteCodes
		// and sender is ignored.
		BarcodeWriter2.WriteCodes(e.GetCodes());
	}

	public void Register(ElementNode node)
	{
		// The node receives a new DefaultHandler2 instance, not this one.
		node.Dispatch(new DefaultHandler2());
	}
}

internal abstract class AsyncOperationBase : IDisposable
{
	internal abstract IAsyncResult BeginRequest(RequestContext request, AsyncCallback callback, object state);
	internal abstract void EndRequest(IAsyncResult result);
	internal abstract void Invoke(RequestContext request);
	internal abstract AsyncOperationBase Clone();
	abstract public void Dispose();
}

internal abstract class AsyncOperation : AsyncOperationBase, IDisposable
{
	private bool closed;
	private AsyncResult asyncResult;
	private bool disposed;
	private EventHandler stateChanged;
	private object syncRoot = new object();

	internal AsyncOperation()
	{
	}

	internal override IAsyncResult BeginRequest(RequestContext request, AsyncCallback callback, object state)
	{
		throw new NotImplementedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ᱼ쵲᭰\uf5ceᙪ㎨㵦㱤㉢㖠경\uddde塜?캔匒㐐翎㕌㰊ᙈ聆뽄⩂攀섾㉼\uf2baὸ扶䡴淲化ぬ㵪䥨㹦㭤⅂㮠㩞ⱜ⭚㲘⍖⨔㷒⵰⭎⿌㐊熈祆漄㹂牀㈾㠼⁺⁸₶₴⍲⽰㍮㙬截捨敦椤㐢㌠㴞㵜㙚㐘⽖⡔⍒ⱐᱎ㱌", 0));
	}

	internal override void EndRequest(IAsyncResult result)
	{
		throw new NotImplementedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ᱼ쵲᭰\uf5ceᙪ㎨㵦㱤㉢㖠경\uddde塜?캔匒㐐翎㕌㰊ᙈ聆뽄⩂攀섾㉼\uf2baὸ扶䡴淲化ぬ㵪䥨㹦㭤⅂㮠㩞ⱜ⭚㲘⍖⨔㷒⵰⭎⿌㐊熈祆漄㹂牀㈾㠼⁺⁸₶₴⍲⽰㍮㙬截捨敦椤㐢㌠㴞㵜㙚㐘⽖⡔⍒ⱐᱎ㱌", 9));
	}

	internal override void Invoke(RequestContext request)
	{
		throw new NotImplementedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ᱼ쵲᭰\uf5ceᙪ㎨㵦㱤㉢㖠경\uddde塜?캔匒㐐翎㕌㰊ᙈ聆뽄⩂攀섾㉼\uf2baὸ扶䡴淲化ぬ㵪䥨㹦㭤⅂㮠㩞ⱜ⭚㲘⍖⨔㷒⵰⭎⿌㐊熈祆漄㹂牀㈾㠼⁺⁸₶₴⍲⽰㍮㙬截捨敦椤㐢㌠㴞㵜㙚㐘⽖⡔⍒ⱐᱎ㱌", 19));
	}

	internal void AddStateChanged(EventHandler handler)
	{
		// Lock-free add: combine with the value last read and publish it with CompareExchange only
		// if no other thread changed the field in between; otherwise retry with the value
		// CompareExchange returned.
		EventHandler current = stateChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	internal void RemoveStateChanged(EventHandler handler)
	{
		EventHandler current = stateChanged;
		EventHandler previous;
		do
		{
			previous = current;
			// Same retry loop as AddStateChanged; Delegate.Remove yields null once the last
			// handler is gone.
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, remaining, previous);
		}
		while ((object)current != (object)previous);
	}

	internal virtual void Close()
	{
		closed = true;
	}

	internal virtual void PrepareAsync(RequestContext request, AsyncCallback callback, object state)
	{
	}

	internal virtual void Reset()
	{
	}

	public override void Dispose()
	{
		ReleaseResources(true);
		// Cleanup runs first, then the finalizer is suppressed so ReleaseResources(false) does not
		// run again later.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	internal virtual void ReleaseResources(bool disposing)
	{
		// The lock and the disposed flag make cleanup run once even if two threads race.
		// asyncResult is disposed only when disposing is true, because on the finalizer path it
		// may already have been finalized.
		lock (syncRoot)
		{
			if (disposed)
			{
				return;
			}

			if (disposing && asyncResult != null)
			{
				asyncResult.Dispose();
			}

			asyncResult = null;
			disposed = true;
		}
	}

	~AsyncOperation()
	{
		ReleaseResources(false);
	}

	internal bool IsClosed()
	{
		return closed;
	}
}
