/*
 * Measures the overall bounding rectangle of a node tree by visiting it. Each stateful node pushes
 * a clip rectangle and a transform onto lists indexed by nesting depth. Clips are measured with a
 * separate visitor. Leaf elements report rectangles, which are widened by the current pen offset.
 * Each rectangle is then clipped and transformed level by level, from the innermost level outward,
 * and unioned into a running result. MeasureBounds resets that result, so one instance can measure
 * several nodes in turn.
 */
using System.Collections;
using System.Drawing;

internal class BoundsVisitor : PsVisitor
{
	/// <summary>
	/// Holds one clip per nesting level. Index depth - 1 is the innermost level, and
	/// RectangleF.Empty means that level does not clip.
	/// </summary>
	private readonly ArrayList clips = new ArrayList();

	/// <summary>
	/// Holds the half pen widths of the enclosing paths; only the top value inflates reported
	/// rectangles.
	/// </summary>
	private readonly Stack penOffsets = new Stack();

	private readonly ArrayList transforms = new ArrayList();

	private RectangleF bounds = RectangleF.Empty;

	private BoundsCalculator calculator;

	private int depth;

	private bool hasBounds;

	private BoundsCalculator Calculator
	{
		get
		{
			if (calculator == null)
			{
				calculator = new BoundsCalculator();
			}
			return calculator;
		}
	}

	public override void Enter(PageElement element)
	{
	}

	public override void Exit(PageElement element)
	{
	}

	public override void Enter(DocumentNode node)
	{
		PushState((StatefulNode)node);
	}

	public override void Exit(DocumentNode node)
	{
		PopState();
	}

	private void PopTransform()
	{
		if (depth > 0)
		{
			transforms.RemoveAt(depth - 1);
		}
	}

	private void PopClip()
	{
		if (depth > 0)
		{
			clips.RemoveAt(depth - 1);
		}
	}

	/// <summary>
	/// The element's own clip and transform are pushed around its bounds, so they apply to it but
	/// not to its siblings.
	/// </summary>
	public override void Enter(TextElement2 element)
	{
		PushState((StatefulNode)element);
		AddBounds(element.Bounds);
		PopState();
	}

	public override void Enter(PsPath path)
	{
		PushState((StatefulNode)path);
		// With pen options, everything below this path is widened by half the pen width: a width
		// of 4 adds 2 on each side. Without options, 0 is pushed so that Exit can always pop.
		if (path.Options() != null)
		{
			penOffsets.Push(path.Options().Width() / 2f);
			return;
		}
		penOffsets.Push(0f);
	}

	public override void Exit(PsPath path)
	{
		penOffsets.Pop();
		PopState();
	}

	public override void Enter(PathFigure2 figure)
	{
	}

	public override void Exit(PathFigure2 figure)
	{
	}

	public override void Enter(Polyline polyline)
	{
		AddBounds(GeometryHelper.GetBoundingRectangle((PointF[])polyline.Points.ToArray(typeof(PointF))));
	}

	public override void Enter(CurveSegment segment)
	{
		RectangleF curveBounds = Calculator.GetBounds(segment);
		AddBounds(curveBounds);
	}

	public override void Enter(ImageElement image)
	{
		AddBounds(image.Bounds);
	}

	public override void Enter(PositionedText text)
	{
		Include(text.Location);
	}

	public override void Enter(PointElement element)
	{
		Include(element.Position());
	}

	public override void Enter(TextFrame frame)
	{
		AddBounds(frame.Bounds());
	}

	public override void Enter(DataRecord record)
	{
		AddBounds(record.Bounds());
	}

	public override void Enter(TextBlock2 block)
	{
		AddBounds(block.MeasureBounds());
	}

	public override bool CanEnter(PsContainer container)
	{
		return true;
	}

	/// <summary>
	/// Clearing both fields lets the instance be reused. A null node yields RectangleF.Empty.
	/// </summary>
	public RectangleF MeasureBounds(PsNode node)
	{
		bounds = RectangleF.Empty;
		hasBounds = false;
		if (node == null)
		{
			return RectangleF.Empty;
		}
		node.Accept(this);
		return bounds;
	}

	private void PushState(StatefulNode node)
	{
		PushClip(node);
		PushTransform(node);
		depth++;
	}

	private void PushTransform(StatefulNode node)
	{
		TransformMatrix transform = node.Transform();
		if (TransformMatrix.AreEqual(transform, null))
		{
			transform = new TransformMatrix();
		}
		transforms.Add(transform);
	}

	private void PushClip(StatefulNode node)
	{
		// A separate visitor measures the clip node, so the clip's own levels never enter this
		// visitor's lists.
		BoundsVisitor inner = new BoundsVisitor();
		RectangleF clip;
		if (node.Clip() == null)
		{
			clip = RectangleF.Empty;
		}
		else
		{
			clip = inner.MeasureBounds((PsNode)node.Clip());
		}
		clips.Add(clip);
	}

	/// <summary>
	/// The clip and transform are removed at index depth - 1 before depth drops, so both pops hit
	/// the entries that the matching PushState added.
	/// </summary>
	private void PopState()
	{
		PopClip();
		PopTransform();
		depth--;
	}

	private void AddBounds(RectangleF rectangle)
	{
		if (penOffsets.Count > 0)
		{
			float offset = (float)penOffsets.Peek();
			rectangle = RectangleF.Inflate(rectangle, offset, offset);
		}
		Include(rectangle);
	}

	private void Include(RectangleF rectangle)
	{
		// At each level the rectangle is clipped, then transformed. With depth 2 it passes through
		// level 1 first, then level 0.
		for (int level = depth - 1; level >= 0; level--)
		{
			rectangle = ApplyLevel(rectangle, level);
			// An item clipped away entirely stays empty; outer matrices do not move it.
			if (rectangle == RectangleF.Empty && (RectangleF)clips[level] != RectangleF.Empty)
			{
				break;
			}
		}
		// The first rectangle always sets bounds. After that, an empty result is replaced
		// outright, and empty rectangles are left out of the union.
		if (!hasBounds)
		{
			bounds = rectangle;
			hasBounds = true;
			return;
		}
		if (bounds == RectangleF.Empty)
		{
			bounds = rectangle;
			return;
		}
		if (rectangle != RectangleF.Empty)
		{
			bounds = RectangleF.Union(bounds, rectangle);
		}
	}

	private RectangleF ApplyLevel(RectangleF rectangle, int level)
	{
		RectangleF clip = (RectangleF)clips[level];
		if (clip != RectangleF.Empty)
		{
			rectangle = RectangleF.Intersect(rectangle, clip);
			if (rectangle == RectangleF.Empty)
			{
				return rectangle;
			}
		}
		TransformMatrix transform = (TransformMatrix)transforms[level];
		rectangle = transform.TransformRectangle(rectangle);
		return rectangle;
	}

	private void Include(PointF point)
	{
		// A point becomes a zero-size rectangle, so a pen offset turns it into a square. With pen
		// width 2, the point (5,5) gives (4,4,2,2).
		AddBounds(new RectangleF(point, SizeF.Empty));
	}
}
