using LanvoDex.IO;

internal class PdfNullValue : IStatusHolder
{
	private PrimitiveStatus status;

	private bool isFlagged;

	private int priority;

	public PrimitiveStatus Priority()
	{
		return this.status;
	}

	PrimitiveStatus IStatusHolder.IntValue()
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

	public void IsFlagged(bool isEmpty)
	{
		this.isFlagged = isEmpty;
	}

	public int IntValue()
	{
		return this.priority;
	}

	int IStatusHolder.Priority()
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

	public void Attach(BrilaLioStream stream)
	{
		int key = 19;
		stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
	}
}
