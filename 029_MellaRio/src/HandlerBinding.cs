using System.Drawing.Printing;

internal class HandlerBinding
{
	private IRangeFormatter handler;

	private bool isBound;

	public bool IsEnabledFor(FormulaCell cell)
	{
		return isBound;
	}

	public IRangeFormatter Handler()
	{
		return handler;
	}

	internal void SetHandler(IRangeFormatter value)
	{
		handler = value;
	}

	public void Bind(FormulaCell cell, IRangeFormatter formatter)
	{
		isBound = true;
		handler = formatter;
	}
}
