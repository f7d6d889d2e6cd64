/// <summary>
/// Resolves a one-based selection: zero, or a null context.alaa(), yields a new LineFormat;
/// otherwise entry SelectedIndex - 1 is fetched and has Accept called on it before it is returned.
/// </summary>
internal class ElementList : ComponentBase3
{
	private int selectedIndex;

	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			selectedIndex = value;
		}
	}

	public IChainable ResolveSelection(StyleContext context)
	{
		if (SelectedIndex != 0 && context.alaa() != null)
		{
			LineFormat format = context.alaa().__nd4735e3a265e16eee03f5971(SelectedIndex - 1);
			format.Accept(rqb());
			return format;
		}
		return new LineFormat();
	}
}
