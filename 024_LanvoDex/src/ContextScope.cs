/*
 * Holds a logger, document context and DOM node together; WithScope builds a copy for another node
 * that shares the same logger and context, and Dispose clears all three.
 */
using System;
internal sealed class ContextScope : System.IDisposable
{
	 public ContextScope(DomNode scope_, Logger logger_, CssDocumentContext context_)
	{
		logger = logger_;
		context = context_;
		scope = scope_;
	}

	public TauResult ComputeTau()
	{
		return GetPrimary().tau();
	}

	public Logger GetPrimary()
	{
		return logger;
	}
    
    public CssDocumentContext GetSecondary()
	{
		return context;
	}
    
    public DomNode GetScope()
	{
		return scope;
	}

	public ContextScope WithScope(DomNode scope_)
	{
		return new ContextScope(scope_, logger, context);
	}

	public void Dispose()
	{
		// After disposal every getter returns null, so ComputeTau would throw.
		logger = null;
		context = null;
		scope = null;
	}

	Logger logger;

	CssDocumentContext context;

	DomNode scope;
}
