/*
 * A text node whose text is the concatenation of its children's texts, in the order they were
 * added. Each added child is wrapped in an IndexedNode that records its position, and enumeration
 * yields those wrappers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class CompositeNode : TextNode, IEnumerable<TextNode>
{
	private List<TextNode> nodes = new List<TextNode>();

	public CompositeNode()
		: base(string.Empty)
	{
	}

	public void Add(TextNode node)
	{
		// The index is the count before insertion, so the first child gets 0 and the second gets
		// 1.
		nodes.Add(new IndexedNode(node, nodes.Count));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return nodes.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (TextNode node in nodes)
		{
			stringBuilder.Append(node.GetText());
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override SourceType Kind()
	{
		return SourceType.Custom;
	}

	public IEnumerator<TextNode> GetEnumerator()
	{
		return nodes.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
