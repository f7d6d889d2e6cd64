/*
 * Keeps drawing state for path output: a brush selection context, a transform with a save and
 * restore stack, and the current point. The context is reset to defaults or loaded from a header
 * read off the reader, and the transform is built from it afterwards. MoveTo forwards the point to
 * the renderer. LineTo only records the point and can close the renderer's figure.
 */
using System.Drawing;

internal class PathDrawer
{
	private readonly BrushSelection context;

	private readonly MetafileRendererBase renderer;

	private GdiContext currentTransform;

	private readonly System.Collections.Stack stateStack = new System.Collections.Stack();

	private PointF currentPoint = PointF.Empty;

	public PathDrawer(ByteReader reader, MetafileRendererBase renderer, bool useDefaults)
	{
		context = new BrushSelection(useDefaults);
		if (useDefaults)
		{
			Context.ResetDefaults();
		}
		else
		{
			Context.Load(reader.ReadHeader());
		}
		currentTransform = new GdiContext(Context, reader, useDefaults);
		this.renderer = renderer;
	}

	public PointF CurrentPoint
	{
		get
		{
			return currentPoint;
		}
		set
		{
			currentPoint = value;
		}
	}

	public GdiContext CurrentTransform
	{
		get
		{
			return currentTransform;
		}
	}

	public BrushSelection Context
	{
		get
		{
			return context;
		}
	}

	public void SaveState()
	{
		stateStack.Push(currentTransform);
		// The pushed original stays untouched, so RestoreState brings it back; popping an empty
		// stack throws.
		currentTransform = currentTransform.Clone();
	}

	public void RestoreState()
	{
		currentTransform = (GdiContext)stateStack.Pop();
	}

	public void LineTo(PointF point, bool endFigure)
	{
		CurrentPoint = point;
		if (endFigure)
		{
			renderer.SetFigureOpen(false);
		}
	}

	public void MoveTo(PointF point)
	{
		renderer.MoveTo(point);
		CurrentPoint = point;
	}
}
