/// <summary>
/// Holds a byte flag, an integer weight and left and right child links.
/// </summary>
internal class Node
{
	public byte Flag;

	public int Weight;

	public Node Left;

	public Node Right;
}
