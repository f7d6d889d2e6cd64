/// <summary>
/// Holds one parameter's settings: enabled, visible and locked flags, a label or labels, first and
/// last indexes that start at -1, codes, and values that GetValue reads by position.
/// </summary>
internal class ParameterSet
{
	private bool isEnabled;

	private string label;

	private string[] labels;

	private bool isVisible = true;

	private bool isLocked = true;

	private int firstIndex = -1;

	private int lastIndex = -1;

	private int[] codes;

	private object[] values;


	public bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	public bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	public string Label
	{
		get { return label; }
		set { label = value; }
	}

	public string[] Labels
	{
		get { return labels; }
		set { labels = value; }
	}

	public int FirstIndex
	{
		get { return firstIndex; }
		set { firstIndex = value; }
	}

	public int LastIndex
	{
		get { return lastIndex; }
		set { lastIndex = value; }
	}

	public int[] Codes
	{
		get { return codes; }
		set { codes = value; }
	}

	public object[] Values
	{
		get { return values; }
		set { values = value; }
	}

	internal object GetValue(int index)
	{
		// Returns null when no values are set or the index is at or past the end; a negative index
		// still throws from the array access.
		if (values != null)
		{ return (index < values.Length ? values[index] : null); }
		else
			return null;
	}
}
