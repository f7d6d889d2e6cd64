/*
 * Builds a reversed copy of a node's path by taking elements last to first and rebuilding each
 * with the same IsClosed. Within an element, each segment is inserted at the front, point lists
 * are reversed, and arcs swap their start with their end and their two control points. The result
 * traces the same geometry backwards.
 */
using System.Collections;
using System.Drawing;

internal class PathReverser : ElementVisitor
{
	private PathElement currentElement;

	internal static ChildNode Reverse(ChildNode node)
	{
		PathReverser reverser = new PathReverser();
		return reverser.ReverseInto(node);
	}

	internal ChildNode ReverseInto(ChildNode node)
	{
		ChildNode result = node.Clone(false);
		if (node.Count == 0)
		{
			return result;
		}
		for (int i = node.Count - 1; i >= 0; i--)
		{
			PathElement element = (PathElement)node.GetChild(i);
			currentElement = new PathElement();
			currentElement.IsClosed = element.IsClosed;
			element.Accept(this);
			result.Add(currentElement);
		}
		return result;
	}

	public override void Visit(PointPath path)
	{
		ArrayList arrayList = (ArrayList)path.Points.Clone();
		arrayList.Reverse();
		PointPath reversed = new PointPath((PointF[])arrayList.ToArray(typeof(PointF)));
		currentElement.Insert(0, reversed);
	}

	public override void Visit(ArcSegment segment)
	{
		ArcData data = segment.Data;
		ArcSegment reversed = new ArcSegment(data.End, data.Control2, data.Control1, data.Start);
		currentElement.Insert(0, reversed);
	}
}
