/*
 * Holds a status, an enabled flag and a number, each with a getter and setter. Save writes one
 * fixed decoded string and ignores all three fields.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PrimitiveOptions : PdfObject
{
	private PrimitiveStatus status;

	private bool enabled;

	private int number;

	public PrimitiveStatus Status()
	{
		return status;
	}

	public void SetStatus(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public int Number()
	{
		return number;
	}

	public void SetNumber(int value)
	{
		number = value;
	}

	public PrimitiveOptions()
	{
	}

	public void Save(IDocumentStream writer)
	{
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("/3\0_", 11));
	}
}
