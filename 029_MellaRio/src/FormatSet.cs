/// <summary>
/// Holds a CellAddress2, a display mode and an alignment, with the enums defaulting to 25 and 5 in
/// the constructor. GetFormat creates the CellAddress2 on first call. CopyFrom builds a separate
/// CellAddress2 only when the source has one; otherwise the current format is left as it is. Both
/// enums are always copied.
/// </summary>
internal class FormatSet
{
	internal FormatSet()
	{
		this.alignment = (Alignment2)5;
		this.displayMode = (PageOrientation)25;
	}

	internal CellAddress2 GetFormat()
	{
		if (null == this.format)
		{
			this.format = new CellAddress2();
		}
		return this.format;
	}

	internal void SetFormat(CellAddress2 value)
	{
		this.format = value;
	}

	internal PageOrientation GetDisplayMode()
	{
		return this.displayMode;
	}

	internal void SetDisplayMode(PageOrientation value)
	{
		this.displayMode = value;
	}

	internal Alignment2 GetAlignment()
	{
		return this.alignment;
	}

	internal void SetAlignment(Alignment2 value)
	{
		this.alignment = value;
	}

	internal void CopyFrom(FormatSet source)
	{
		if (null != source.format)
		{
			this.format = new CellAddress2();
			this.format.CopyFrom(source.format);
		}
		this.displayMode = source.displayMode;
		this.alignment = source.alignment;
	}

	internal CellAddress2 format;

	private PageOrientation displayMode;

	private Alignment2 alignment;
}
