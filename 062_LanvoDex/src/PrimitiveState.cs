/*
 * Represents a PDF value that is always written as one fixed name, and carries a status, a
 * modified flag and an index.
 */
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PrimitiveState : PdfObject
{
	private PrimitiveStatus pSt;

	private bool modified;

	private int index;

	public PrimitiveStatus GetIndex()
	{
		return pSt;
	}

	/// <summary>
	/// The public names are crossed: GetIndex returns the status and GetStatus returns the index,
	/// and the explicit interface members map back to them.
	/// </summary>
	PrimitiveStatus PdfObject.GetStatus()
	{
		return GetIndex();
	}

	public void SetStatus(PrimitiveStatus status)
	{
		pSt = status;
	}

	public bool IsModified()
	{
		return modified;
	}

	public void SetModified(bool value)
	{
		modified = value;
	}

	public int GetStatus()
	{
		return index;
	}

	int PdfObject.GetIndex()
	{
		return GetStatus();
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public PrimitiveState()
	{
	}

	public void Accept(PdfStreamWriter writer)
	{
		int key = 11;
		writer.WriteName(PdfNamedAction.DecryptString("", key));
	}
}
