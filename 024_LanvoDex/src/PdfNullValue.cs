/*
 * Holds a status, a modified flag and an index for IStatusHolder, with each explicit interface
 * member forwarding to a public method of the same class. Writing it emits one decoded string to
 * the given writer and nothing from its fields.
 */
using LanvoDex.IO;

internal class PdfNullValue : IStatusHolder
{
	private PrimitiveStatus status;

	private bool isFlagged;

	private int priority;

	/// <summary>
	/// Returns the status, while the Priority(int) overload sets the index instead.
	/// </summary>
	public PrimitiveStatus Priority()
	{
		return this.status;
	}

	PrimitiveStatus IStatusHolder.GetStatus()
	{
		return this.Priority();
	}

	public void Status(PrimitiveStatus value)
	{
		this.status = value;
	}

	public bool IsFlagged()
	{
		return this.isFlagged;
	}

	/// <summary>
	/// Sets the flag that IStatusHolder reports through IsModified, whatever the parameter name
	/// suggests.
	/// </summary>
	public void IsFlagged(bool isEmpty)
	{
		this.isFlagged = isEmpty;
	}

	public int IntValue()
	{
		return this.priority;
	}

	int IStatusHolder.GetIndex()
	{
		return this.IntValue();
	}

	public void Priority(int value)
	{
		this.priority = value;
	}

	public PdfNullValue()
	{
	}

	void IStatusHolder.SetStatus(PrimitiveStatus value)
	{
		this.Status(value);
	}

	bool IStatusHolder.IsModified()
	{
		return this.IsFlagged();
	}

	void IStatusHolder.SetModified(bool value)
	{
		this.IsFlagged(value);
	}

	void IStatusHolder.SetIndex(int value)
	{
		this.Priority(value);
	}

	void IStatusHolder.Accept(IPdfWriter writer)
	{
		this.Attach(writer);
	}

	public void Attach(IPdfWriter stream)
	{
		int key = 19;
		stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
	}
}
