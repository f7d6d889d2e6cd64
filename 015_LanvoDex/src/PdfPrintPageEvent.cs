/*
 * Event arguments carrying a ChangeValue. The constructor rejects null with an
 * ArgumentNullException.
 */
using System;

internal class PdfPrintPageEvent : EventArgs
{
	private ChangeValue item;

	public ChangeValue Item => item;

	public PdfPrintPageEvent(ChangeValue value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("prp");
		}
		item = value;
	}
}
