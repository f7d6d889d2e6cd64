/// <summary>
/// Computes a text node's width from its owner's font plus a fixed spacing per counted character,
/// and gives that spacing as the node's weight.
/// </summary>
internal class WeightedScorer : IPathBuilder
{
	private readonly double spacing;

	public WeightedScorer(double spacing)
	{
		this.spacing = spacing;
	}

	public double Measure(TextNode node)
	{
		string text = node.ToString();
		EmfFont font = node.GetOwner().GetContext().GetFont();
		double width = font.MeasureString(text);
		// With spacing 2 and a count of 5, the width grows by 10.
		width += spacing * CharEnumerable.Count(text);
		return width;
	}

	public double GetWeight(TextNode node)
	{
		return spacing;
	}
}
