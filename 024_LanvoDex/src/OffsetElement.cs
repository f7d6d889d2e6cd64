/*
 * Adds a straight line from the context's current point to the resolved target point, then makes
 * that point current.
 */
using System.Drawing;

internal class OffsetElement : ElementBase
{
	private AnnotationLink _target;

	public OffsetElement()
	{
	}

	public OffsetElement(AnnotationLink target)
	{
		this._target = target;
	}

	internal AnnotationLink Target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}

	public void ApplyOffset(
		GraphicsContext context,
		PathFigure2 figure)
	{
		PointF point = context.ResolvePoint(_target);
		figure.AddLine(context.CurrentPoint, point);
		// The next element then starts from the end of this line.
		context.CurrentPoint = point;
	}
}
