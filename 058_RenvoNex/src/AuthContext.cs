using RenvoNex.Implementation.IO.Html;
using RenvoNex.Implementation.IO.Plain;
using RenvoNex.Implementation.Smtp;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;



/// <summary>
/// Async result that can capture the caller's ExecutionContext and run the final completion inside
/// it. The flags field is updated without a lock or Interlocked.
/// </summary>
internal class AuthContext : AsyncResultBase
{
	[Flags]
	private enum StateFlags
	{
		None = 0,
		CaptureIdentity = 1,
		CaptureContext = 2,
		ThreadSafeContextCopy = 4,
		PostBlockStarted = 8,
		PostBlockFinished = 0x10
	}

	private volatile ExecutionContext capturedContext;

	private object postBlockLock;

	private StateFlags flags;

	internal AuthContext(object owner, object state, AsyncCallback callback)
		: this(false, false, owner, state, callback)
	{
	}

	internal AuthContext(bool captureIdentity, bool forceCaptureContext, object owner, object state, AsyncCallback callback)
		: this(captureIdentity, forceCaptureContext, false, owner, state, callback)
	{
	}

	internal AuthContext(bool captureIdentity, bool forceCaptureContext, bool threadSafeContextCopy, object owner, object state, AsyncCallback callback)
		: base(owner, state, callback)
	{
		if (forceCaptureContext)
		{
			flags = StateFlags.CaptureContext;
		}
		if (captureIdentity)
		{
			flags |= StateFlags.CaptureIdentity;
		}
		if (threadSafeContextCopy)
		{
			flags |= StateFlags.ThreadSafeContextCopy;
		}
	}

	[SpecialName]
	internal ExecutionContext CapturedContextCopy()
	{
		if (adi())
		{
			throw new InvalidOperationException("Invalid operation on a completed asynchronous.");
		}
		ExecutionContext context = capturedContext;
		if (context != null)
		{
			return context.CreateCopy();
		}
		// Before the post block finishes, entering and leaving this lock waits for whoever holds
		// postBlockLock. This ensures that a context stored during that block is read afterwards.
		if ((flags & StateFlags.PostBlockFinished) == 0)
		{
			lock (postBlockLock)
			{
			}
		}
		// Checked again because the operation may have completed during the wait.
		if (adi())
		{
			throw new InvalidOperationException("Invalid operation on a completed asynchronous.");
		}
		context = capturedContext;
		return (context == null) ? null : context.CreateCopy();
	}

	internal object CreatePostBlockLock()
	{
		return StartPostBlock(true);
	}

	internal object StartPostBlock(bool lockCapture)
	{
		// With lockCapture false, no lock object is made and null is returned.
		postBlockLock = ((!lockCapture) ? null : new object());
		flags |= StateFlags.PostBlockStarted;
		return postBlockLock;
	}

	internal bool FinishPostBlock()
	{
		// Runs only once, and only after StartPostBlock. A repeated or early call returns false
		// and changes nothing.
		if ((flags & (StateFlags.PostBlockStarted | StateFlags.PostBlockFinished)) != StateFlags.PostBlockStarted)
		{
			return false;
		}
		flags |= StateFlags.PostBlockFinished;
		ExecutionContext cachedContext = null;
		return CaptureOrComplete(ref cachedContext, false);
	}

	internal bool TryCompletePostBlock(ref ContextHolder holder)
	{
		if ((flags & (StateFlags.PostBlockStarted | StateFlags.PostBlockFinished)) != StateFlags.PostBlockStarted)
		{
			return false;
		}
		flags |= StateFlags.PostBlockFinished;
		// If the holder fails its check against adh(), it is dropped and a context is captured
		// fresh. If it passes, it supplies the value for adf and the cached context.
		ContextHolder current = holder;
		ExecutionContext cachedContext;
		if (current == null)
		{
			cachedContext = null;
		}
		else if (!current.hpv(adh()))
		{
			holder = null;
			cachedContext = null;
		}
		else
		{
			adf(current.hpw());
			cachedContext = current.hpv();
		}
		bool completed = CaptureOrComplete(ref cachedContext, true);
		// A new holder is built only when none could be reused, adh() is set, and
		// CaptureOrComplete handed a context back.
		if (holder == null && adh() != null && cachedContext != null)
		{
			holder = new ContextHolder(cachedContext, adh());
		}
		return completed;
	}

	protected override void ReleaseResources()
	{
		base.ReleaseResources();
	}

	private bool CaptureOrComplete(ref ExecutionContext cachedContext, bool returnContext)
	{
		// A context is captured when adh() is set or CaptureContext was requested, and never once
		// adi() reports completion.
		bool capture = adh() != null || (flags & StateFlags.CaptureContext) != 0;
		if (capture && !adi())
		{
			if (cachedContext == null)
			{
				cachedContext = ExecutionContext.Capture();
			}
			if (cachedContext != null)
			{
				// Without returnContext, the field takes ownership and the caller's reference is
				// cleared. With it, the field gets a copy and the caller keeps the original to
				// cache.
				if (!returnContext)
				{
					capturedContext = cachedContext;
					cachedContext = null;
				}
				else
				{
					capturedContext = cachedContext.CreateCopy();
				}
			}
		}
		else
		{
			// Clearing this stops the caller from caching a context that was not captured.
			cachedContext = null;
		}
		if (__n3fdba35f04dc8c462986c992())
		{
			base.adf(IntPtr.Zero);
			return true;
		}
		return false;
	}

	protected override void CompleteOperation(IntPtr result)
	{
		// With no post block, completion happens at once on the current context.
		if ((flags & StateFlags.PostBlockStarted) == 0)
		{
			base.adf(result);
			return;
		}
		if (__n3fdba35f04dc8c462986c992())
		{
			return;
		}
		ExecutionContext context = capturedContext;
		// A nonzero result or a missing stored context completes directly, without switching
		// context.
		if (result != IntPtr.Zero || context == null)
		{
			base.adf(result);
			return;
		}
		// Running a copy leaves the stored context itself free for CapturedContextCopy and other
		// runs.
		ExecutionContext executionContext = ((flags & StateFlags.ThreadSafeContextCopy) != 0) ? context.CreateCopy() : context;
		ExecutionContext.Run(executionContext, new ContextCallback(CompleteCallback), null);
	}

	private void CompleteCallback(object state)
	{
		base.adf(IntPtr.Zero);
	}
}
// The one-result async helper (AsyncInvoker<T0> declared in no copy): named by nothing compiled.
#if RENVONEX_ASYNC_COPY
/// <summary>
/// Delivers one result to a caller that may call BeginInvoke before or after SetResult.
/// </summary>
[DebuggerStepThrough]
internal sealed class AsyncOperation<T0>
{
	private AsyncInvoker<T0> invoker;

	private T0 result = default(T0);

	private int resultSet;

	public IAsyncResult BeginInvoke(AsyncCallback callback, object state)
	{
		// The invoker is published before the flag is read, and SetResult sets the flag before
		// reading the invoker, so at least one side delivers the result. If both overlap, nvm can
		// be called twice.
		Interlocked.Exchange(ref invoker, new AsyncInvoker<T0>(callback, state));
		if (Thread.VolatileRead(ref resultSet) != 0)
		{
			invoker.nvm(result, true);
		}
		return invoker;
	}

	public T0 EndInvoke2(IAsyncResult asyncResult)
	{
		// Throws InvalidCastException for a result not returned by BeginInvoke.
		return ((AsyncInvoker<T0>)asyncResult).EndInvoke();
	}

	public void SetResult(T0 value)
	{
		result = value;
		Thread.VolatileWrite(ref resultSet, 1);
		Thread.MemoryBarrier();
		if (invoker != null)
		{
			invoker.nvm(value, true);
		}
	}
}
#endif
// The pooled SMTP connection stream of the same ServiceClient rendering (TimeoutStream base, CachedEntry pool: declared in no copy;
// its twins TimedTransport/TimedOperation are out, the compiled clients use TimedSession over CacheEntry): named by nothing compiled.
#if RENVONEX_SMTP_SERVICECLIENT
internal class TimedSmtpOperation : TimeoutStream
{
	internal bool forceClose;

	internal TimedSmtpOperation(CachedEntry entry, TimeSpan timeout, bool owner)
		: base(entry, timeout, owner)
	{
	}
}
#endif
// The STARTTLS command of the ServiceClient/SmtpProtocol rendering (SmtpStatusCode, SmtpProtocol: declared in no copy): named by
// nothing compiled; the compiled SMTP path sends STARTTLS in DataStream (DataStream.cs; twin CertificateChecker.cs, out).
#if RENVONEX_SMTP_SERVICECLIENT
internal class SmtpCommandHandler
{
	internal SmtpCommandHandler()
	{
	}

	internal IAsyncResult BeginCommand(ServiceClient client, AsyncCallback callback, object state)
	{
		PrepareCommand(client);
		return SmtpProtocol.boo.pcd(client, callback, state);
	}

	private static void CheckResponse(SmtpStatusCode statusCode, string response)
	{
		// ServiceReady is the only accepted reply. Any other code below 400 counts as a protocol
		// violation; 400 and above carry the server's code and text.
		if (statusCode == SmtpStatusCode.ServiceReady)
		{
			return;
		}
		if ((int)statusCode < 400)
		{
			throw new EmailSendException("The server committed a protocol violation.", response);
		}
		throw new EmailSendException(statusCode, response, true);
	}

	internal void EndCommand(IAsyncResult result)
	{
		string response;
		SmtpStatusCode statusCode = (SmtpStatusCode)SmtpProtocol.boo.pcd(result, out response);
		CheckResponse(statusCode, response);
	}

	private static void PrepareCommand(ServiceClient client)
	{
		// No command may be written while a message data stream is still open.
		if (client.fql())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		client.fqj().sag(SmtpProtocol.bpp);
		client.fqj().sag(SmtpProtocol.boy);
	}

	internal void SendCommand(ServiceClient client)
	{
		PrepareCommand(client);
		string response;
		SmtpStatusCode statusCode = SmtpProtocol.boo.pcd(client, out response);
		CheckResponse(statusCode, response);
	}
}
#endif
/// <summary>
/// Fixed set of login methods. The constructor is private, so only the static instances exist.
/// </summary>
internal sealed class SmtpAuthenticationType
{
	private Guid id;

	private static SmtpAuthenticationType none;

	private static SmtpAuthenticationType plain;

	private static SmtpAuthenticationType login;

	private static SmtpAuthenticationType digestMd5;

	private static SmtpAuthenticationType cramMd5;

	private static SmtpAuthenticationType ntlm;

	private static SmtpAuthenticationType auto;

	private static SmtpAuthenticationType xoauth2;

	static SmtpAuthenticationType()
	{
		// Equals and GetHashCode compare only these ids, so each must stay distinct.
		plain = new SmtpAuthenticationType(new Guid("{3FCCFABA-90DC-4A67-BE34-F7C805936573}"));
		login = new SmtpAuthenticationType(new Guid("{3FCCFABB-90DC-4A67-BE34-F7C805936573}"));
		cramMd5 = new SmtpAuthenticationType(new Guid("{3FCCFABC-90DC-4A67-BE34-F7C805936573}"));
		digestMd5 = new SmtpAuthenticationType(new Guid("{3FCCFABD-90DC-4A67-BE34-F7C805936573}"));
		none = new SmtpAuthenticationType(new Guid("{3FCCFABE-90DC-4A67-BE34-F7C805936573}"));
		ntlm = new SmtpAuthenticationType(new Guid("{3FCCFABF-90DC-4A67-BE34-F7C805936573}"));
		auto = new SmtpAuthenticationType(new Guid("{3FCCFAC0-90DC-4A67-BE34-F7C805936573}"));
		xoauth2 = new SmtpAuthenticationType(new Guid("{3FCCFAC1-90DC-4A67-BE34-F7C805936573}"));
	}

	private SmtpAuthenticationType(Guid value)
	{
		id = value;
	}

	public override bool Equals(object obj)
	{
		SmtpAuthenticationType other = obj as SmtpAuthenticationType;
		if (other == null)
		{
			return false;
		}
		return id == other.id;
	}

	public override int GetHashCode()
	{
		return id.GetHashCode();
	}

	public override string ToString()
	{
		// Reference checks suffice because no other instances can be made; the bracketed form is
		// only a fallback.
		if (this == cramMd5)
		{
			return "CramMD5";
		}
		if (this == digestMd5)
		{
			return "DigestMD5";
		}
		if (this == plain)
		{
			return "Plain";
		}
		if (this == login)
		{
			return "Login";
		}
		if (this == none)
		{
			return "None";
		}
		if (this == ntlm)
		{
			return "Ntlm";
		}
		if (this == auto)
		{
			return "Auto";
		}
		if (this == xoauth2)
		{
			return "XOAUTH2";
		}
		return "[SmtpAthenticationType: " + id.ToString() + "]";
	}

	[SpecialName]
	public static SmtpAuthenticationType GetCramMd5()
	{
		return cramMd5;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetDigestMd5()
	{
		return digestMd5;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetPlain()
	{
		return plain;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetLogin()
	{
		return login;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetNone()
	{
		return none;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetNtlm()
	{
		return ntlm;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetAuto()
	{
		return auto;
	}

	[SpecialName]
	public static SmtpAuthenticationType GetXOAuth2()
	{
		return xoauth2;
	}
}
// The plain-text run and HTML attribute rule of the tokenizer renderings (CharHelper, HtmlNameIndex, AttributeNameRef in no
// copy; users PlainTextTokenizer, PlainTextParser, HtmlDocumentReader are out): named by nothing compiled.
#if RENVONEX_TEXTCODEC
internal class TextRun : CharHelper
{
	[SpecialName]
	public PlainTokenId GetPlainTokenId()
	{
		// A plain cast, so any value of hsn passes without a range check.
		return (PlainTokenId)hsn;
	}
}
internal struct HtmlAttributeRule
{
	private HtmlNameIndex nameIndex;

	private ushort length;

	private AttributeNameRef attributes;

	internal HtmlAttributeRule(HtmlNameIndex nameIndex, ushort length, AttributeNameRef attributes)
	{
		this.nameIndex = nameIndex;
		this.length = length;
		this.attributes = attributes;
	}

	[SpecialName]
	internal HtmlNameIndex NameIndex()
	{
		return nameIndex;
	}

	[SpecialName]
	internal ushort Length()
	{
		return length;
	}

	[SpecialName]
	internal AttributeNameRef Attributes()
	{
		return attributes;
	}
}
#endif
