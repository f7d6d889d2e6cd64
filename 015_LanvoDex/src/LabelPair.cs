/// <summary>
/// Stores a title and a label, both read back as empty strings rather than null; the initial color
/// is the label parsed as hex, and Clone copies both strings and the group's items.
/// </summary>
internal class LabelPair : ItemGroup
{
	private string title;

	private string label;

	public string Title
	{
		get
		{
			if (title == null)
			{
				title = string.Empty;
			}
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Label
	{
		get
		{
			if (label == null)
			{
				label = string.Empty;
			}
			return label;
		}
		set
		{
			label = value;
		}
	}

	protected override ArgbColor ComputeInitial(IThemeResolver A_0)
	{
		// An empty label gives ArgbZero instead of being passed to the hex parser.
		if (Label.Length == 0)
		{
			return ArgbColor.ArgbZero;
		}
		return HexColor.ParseHex(Label);
	}

	public override IColorScheme Clone()
	{
		LabelPair copy = new LabelPair();
		copy.Title = Title;
		copy.Label = Label;
		// Copies the items held by the base group into the new instance.
		CopyItemsTo(copy);
		return copy;
	}
}
