/// <summary>
/// Holds outline options and a fill theme plus a warning listener whose getter substitutes
/// NullWarningListener.Instance whenever the field is null.
/// </summary>
internal class StyledShape : ReaderContext
{
	private IWarningListener style;

	private ConversionOptions outline;

	private Theme fill;

	public ConversionOptions Outline
	{
		get { return outline; }
		set { outline = value; }
	}

	public Theme Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	public IWarningListener Style
	{
		get
		{
			if (style == null)
			{
				style = NullWarningListener.Instance;
			}
			return style;
		}
		set { style = value; }
	}
}
