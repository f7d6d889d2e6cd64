/// <summary>
/// Holds descriptive and layout values for an element as plain settable properties, with no logic
/// of its own.
/// </summary>
internal class ElementInfo
{
	public ElementInfo()
	{
		// Only Header is created here; Footer, the strings and the arrays stay null until
		// assigned, and IsVisible and IsEnabled start false.
		Header = new ItemCollection2();
	}

	public ItemCollection2 Header { get; set; }

	public ItemCollection2 Footer { get; set; }

	public string Title { get; set; }

	public string Author { get; set; }

	public string Subject { get; set; }

	public int PageCount { get; set; }

	public double[] XValues { get; set; }

	public double[] YValues { get; set; }

	public double[] Weights { get; set; }

	public double[] Offsets { get; set; }

	public double Scale { get; set; }

	public int Offset { get; set; }

	public int Level { get; set; }

	public string Label { get; set; }

	public string Caption { get; set; }

	public string Comment { get; set; }

	public string Notes { get; set; }

	public bool IsVisible { get; set; }

	public int Priority { get; set; }

	public int Index { get; set; }

	public int Depth { get; set; }

	public string Key { get; set; }

	public bool IsEnabled { get; set; }
}
