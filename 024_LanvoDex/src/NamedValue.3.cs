using System;

internal class NamedValue : PdfPrimitive
{
	#region Constructors

	public NamedValue()
	{
	}
	#endregion

	#region Type properties

	private string text;

	public string Value
	{
		get { return text; }
		set { text = value; }
	}

	#endregion
}
