/// <summary>
/// Holds enabled, status, locked and position values behind plain get/set properties with no checks
/// between them. The parameterless constructor leaves enabled false, while the other sets it.
/// WriteLabel writes only the enabled flag, as lowercase "true" or "false" text, to the handle it
/// is given.
/// </summary>
internal class PrimitiveState : PdfObject2
{
	private bool enabled;
	private LanvoDex.IO.PrimitiveStatus status;
	private bool locked;
	private int position;

	public bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public LanvoDex.IO.PrimitiveStatus Status
	{
		get { return status; }
		set { status = value; }
	}

	public bool Locked
	{
		get { return locked; }
		set { locked = value; }
	}

	public int Position
	{
		get { return position; }
		set { position = value; }
	}


	internal PrimitiveState()
	{ }

	internal PrimitiveState(bool enabled)
	{
		this.enabled = enabled;
	}

	private string ToBoolString(bool flag)
	{
		if (flag)
		{
			return "true";
		}
		else
		{
			return "false";
		}

	}

	public void WriteLabel(IDocumentHandle str)
	{
		str.Write(ToBoolString(enabled));
		return;
	}
}
