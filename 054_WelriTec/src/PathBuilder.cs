/*
 * Builds a tree of path nodes by descending into each new node and climbing back with PopNode,
 * with a stack holding the parents. StartFill marks one path as the fill target along with its
 * cell kind. MarkSegments unwinds every node opened inside that path, and RestoreSegments reopens
 * them in the same nesting. The class also keeps an origin offset for coordinates and passes
 * shading work to a Class1554 instance.
 */
using System.Collections;
using System.Drawing;

internal class PathBuilder
{
	private readonly PdfExportState exportState;

	private spr䟑 currentNode;

	private readonly Class1554 shadings = new Class1554();

	/// <summary>
	/// Holds the parents of currentNode; each EnterNode push is undone by one PopNode.
	/// </summary>
	private readonly Stack nodeStack = new Stack();

	private spr䟎 fillPath;

	private CellKind cellKind;

	private PointF origin = PointF.Empty;

	/// <summary>
	/// Holds the nodes unwound by MarkSegments, while savedSegmentCounts keeps one count per mark
	/// so RestoreSegments reopens exactly one mark's nodes.
	/// </summary>
	private readonly Stack savedSegments = new Stack();

	private readonly Stack savedSegmentCounts = new Stack();

	internal PathBuilder(spr䟑 rootNode, PdfExportState state)
	{
		currentNode = rootNode;
		exportState = state;
	}

	internal PathBuilder(spr䟑 rootNode)
	{
		currentNode = rootNode;
	}

	/// <summary>
	/// Attaches node as a child of the current node and makes it current; every call needs a later
	/// PopNode.
	/// </summary>
	internal spr䟑 EnterNode(spr䟑 node)
	{
		nodeStack.Push(currentNode);
		currentNode.ᜀ((spr䟛)node);
		currentNode = node;
		return currentNode;
	}

	internal spr䟎 BeginPath(PointF location)
	{
		return BeginFigure(location, false);
	}

	internal spr䟎 BeginFigure(PointF location, bool closed)
	{
		spr䟎 path = new spr䟎();
		// The path carries the translation matrix (1,0,0,1,x,y), so items added to it are placed
		// relative to location.
		path.ᜀ(CreateTranslation(location));
		EnterNode(path);
		return path;
	}

	internal spr䟗 AddElement(spr䟘 element)
	{
		spr䟗 node = new spr䟗(element);
		// The element is always passed to the constructor and is also set through ᜀ when it is not
		// the default value.
		if (element != default(spr䟘))
		{
			node.ᜀ((object)element);
		}
		EnterNode(node);
		return node;
	}

	internal spr䟎 StartFill(PointF location, CellKind kind)
	{
		cellKind = kind;
		fillPath = BeginFigure(location, false);
		return fillPath;
	}

	internal void MarkSegments()
	{
		if ((object)fillPath == null)
		{
			return;
		}
		int count = 0;
		// Pops back to the fill path, saving nodes from innermost outward; a mark that pops
		// nothing records no count.
		while ((object)currentNode != (object)fillPath)
		{
			savedSegments.Push(currentNode);
			PopNode();
			count++;
		}
		if (count > 0)
		{
			savedSegmentCounts.Push(count);
		}
	}

	internal void RestoreSegments()
	{
		if (savedSegmentCounts.Count == 0)
		{
			return;
		}
		int count = (int)savedSegmentCounts.Pop();
		// The stack yields the node next to the fill path first, so entering in pop order rebuilds
		// the original nesting, using the node returned by ᜁ(false) rather than the saved one.
		for (int i = 0; i < count; i++)
		{
			spr䟑 node = savedSegments.Pop() as spr䟑;
			EnterNode(node.ᜁ(false));
		}
	}

	private static spr䎮 CreateTranslation(PointF location)
	{
		return new spr䎮(1f, 0f, 0f, 1f, location.X, location.Y);
	}

	internal void PopNode()
	{
		// Leaving the fill path ends the fill, so both the fill path and the cell kind are reset.
		if ((object)currentNode == (object)fillPath)
		{
			fillPath = null;
			cellKind = CellKind.flag_0;
		}
		currentNode = (spr䟑)nodeStack.Pop();
	}

	internal void AddItem(spr䟛 item)
	{
		currentNode.ᜀ(item);
	}

	internal void AddRectangle(RectangleF bounds, spr䎛 brush)
	{
		spr䟞 figure = spr䟞.ᜂ(bounds);
		figure.ᜀ(new spr䎰(brush));
		AddItem(figure);
	}

	internal void AddClosedPolygon(PointF[] points, spr䎛 brush)
	{
		spr䟞 figure = spr䟞.ᜀ(points, true);
		figure.ᜀ(new spr䎰(brush));
		AddItem(figure);
	}

	internal void AddPolygon(PointF[] points, bool closed, spr䎛 brush)
	{
		spr䟞 figure = spr䟞.ᜀ(points, closed, true);
		figure.ᜀ(new spr䎰(brush));
		AddItem(figure);
	}

	internal void AddShape(ShadingFormat e)
	{
		shadings.method_0(e);
	}

	internal void ClearShapes()
	{
		shadings.method_1();
	}

	internal spr䎛 GetFillBrush(spr䎛 brush)
	{
		return spr䎛.ᜀ(shadings.method_2(brush.ᜆ()));
	}

	internal spr䎛 CreateGradientBrush(Color startColor, Color endColor)
	{
		return spr䎛.ᜀ(shadings.method_3(startColor, endColor));
	}

	internal bool IsShapeVisible(ShadingFormat e)
	{
		return shadings.method_4(e, GetOptions().IsCollecting());
	}

	internal void SetOrigin(PointF location)
	{
		origin = location;
	}

	internal PointF OffsetFromOrigin(PointF location)
	{
		// For example, origin (10,20) moves (5,5) to (15,25).
		return new PointF(origin.X + location.X, origin.Y + location.Y);
	}

	internal RectangleF OffsetRectangle(RectangleF bounds)
	{
		// Only the location is shifted; the size is kept.
		return new RectangleF(OffsetFromOrigin(bounds.Location), bounds.Size);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal spr䟑 GetCurrentNode()
	{
		return currentNode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PdfExportState GetOptions()
	{
		return exportState;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellKind GetFillMode()
	{
		return cellKind;
	}
}
