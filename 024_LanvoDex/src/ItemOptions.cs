/// <summary>
/// Holds a label, a weight and visible and enabled flags as plain properties; the flags start false
/// and the label null.
/// </summary>
internal class ItemOptions
{
	private string label;

	private float weight;

	private bool visible;

	private bool enabled;

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public float Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}
}
