using System.Drawing.Printing;

internal class HandlerBinding
{
	private IRangeFormatter handler;

	private bool isBound;

	public bool IsEnabledFor(FormulaEvaluationCell cell)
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

	public void Bind(FormulaEvaluationCell cell, IRangeFormatter formatter)
	{
		isBound = true;
		handler = formatter;
	}
}
