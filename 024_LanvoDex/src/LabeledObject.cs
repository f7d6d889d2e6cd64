/// <summary>
/// Stores an order, a position, a label and a tag. The Label and Tag getters turn a stored null
/// into an empty string, so readers never get null even though the setters accept it.
/// </summary>
internal abstract class LabeledObject
{
	private int order;

	private string tag = string.Empty;

	private int position;

	private string label = string.Empty;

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

	public int Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	public string Tag
	{
		get
		{
			if (tag == null)
			{
				tag = string.Empty;
			}
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}
}
