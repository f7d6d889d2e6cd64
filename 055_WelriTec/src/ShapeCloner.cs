/// <summary>
/// Builds a structural copy of a Shape2 by visiting it. CreatePair starts an empty target, and
/// Accept then drives the visit: each AddTransform opens a new Figure, and the following AddGroup
/// and AddSegment calls append copies to that current figure. Stroke and fill are copied only when
/// their flags are set and are cleared otherwise.
/// </summary>
internal class ShapeCloner : ShapeVisitor
{
	private Shape2 target;

	private Figure figure;

	internal Shape2 CreatePair(Shape2 source, bool keepStroke, bool keepFill)
	{
		target = new Shape2();
		((IAcceptable)source).Accept(this);
		target.SetStroke(keepStroke ? source.Stroke() : null);
		target.SetFill(keepFill ? source.Fill() : null);
		return target;
	}

	public override void AddTransform(Figure source)
	{
		figure = new Figure();
		figure.SetClosed(source.IsClosed());
		((Collection)target).Add((IAcceptable)figure);
	}

	public override void AddGroup(PointSequence source)
	{
		PointSequence sequence = new PointSequence();
		sequence.Points().AddRange((System.Collections.ICollection)source.Points());
		((Collection)figure).Add((IAcceptable)sequence);
	}

	public override void AddSegment(BezierSegment2 source)
	{
		BezierSegment2 segment = new BezierSegment2(source.Path());
		((Collection)figure).Add((IAcceptable)segment);
	}
}
