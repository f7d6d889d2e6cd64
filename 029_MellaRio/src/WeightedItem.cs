/// <summary>
/// Pairs a Container with a double weight, and both can be changed after construction.
/// </summary>
internal class WeightedItem
{
	private Container item;

	private double weight;

	public Container Item
	{
		get
		{
			return item;
		}
		set
		{
			item = value;
		}
	}

	public double Weight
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

	public WeightedItem(Container item, double weight)
	{
		this.item = item;
		this.weight = weight;
	}
}
