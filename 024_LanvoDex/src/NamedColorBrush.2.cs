/// <summary>
/// Brush that finds its color by name: the title and name getters turn a null field into an empty
/// string and store it. Resolve returns ColorValue.Empty for an empty name and otherwise asks
/// NamedColors.Lookup. Clone copies title and name, then the base properties through
/// CopyPropertiesTo.
/// </summary>
internal class NamedColorBrush : ColorBrush
{
	private string title;

	private string name;

	public NamedColorBrush()
	{
	}

	public string GetTitle()
	{
		if (title == null)
		{
			title = string.Empty;
		}
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetName()
	{
		if (name == null)
		{
			name = string.Empty;
		}
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	protected override ColorValue Resolve(ColorConversion conversion)
	{
		if (GetName().Length == 0)
		{
			return ColorValue.Empty;
		}
		return NamedColors.Lookup(GetName());
	}

	public override Brush Clone()
	{
		NamedColorBrush brush = new NamedColorBrush();
		brush.SetTitle(GetTitle());
		brush.SetName(GetName());
		CopyPropertiesTo(brush);
		return brush;
	}
}
