/// <summary>
/// Holds one mutable label string, set at construction and replaceable through Label.
/// </summary>
internal class LabelHolder
{
	private string label;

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

	public LabelHolder(string label)
	{
		this.label = label;
	}
}
