/// <summary>
/// Path element that draws a straight line from the canvas's current point to the point resolved
/// from its content node, then moves the current point there.
/// </summary>
internal class PositionedElement : ElementBase2 {
	private ContentNode2 content;

	public PositionedElement()
	{
	}

	public PositionedElement(ContentNode2 content)
	{
		this.content = content;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ContentNode2 Content()
	{
		return content;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Content(ContentNode2 value)
	{
		content = value;
	}

	public void Draw(Canvas2 canvas, FigurePath path)
	{
		System.Drawing.PointF target = canvas.ResolvePoint(content);
		path.AddLine(canvas.CurrentPoint(), target);
		canvas.CurrentPoint(target);
	}
}
