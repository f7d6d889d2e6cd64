/// <summary>
/// Holds a status, a set flag and an index through paired getter and setter methods that do no
/// checks, and writes itself as one fixed token taken from PdfNamedAction.b.
/// </summary>
internal class PageActionState : IFlagHolder {
	private LanvoDex.IO.PrimitiveStatus status;

	private bool isSet;

	private int index;

	public LanvoDex.IO.PrimitiveStatus Status()
	{
		return status;
	}

	public void Status(LanvoDex.IO.PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsSet()
	{
		return isSet;
	}

	public void IsSet(bool value)
	{
		isSet = value;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	public PageActionState()
	{
	}

	public void WriteTo(PdfWriter2 writer)
	{
		int num = 13;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
	}
}
