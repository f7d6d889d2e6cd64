/// <summary>
/// Fills the DocumentModel given to the constructor with drawing elements; the constructor also
/// calls ujk(1000) on it. SetSize passes width to ujl and height to ujk, and SetOffset passes x to
/// ujq and y to ujr. Each Queue method builds one element from its argument, sets its Parent to the
/// shared resources collection, and appends it through model.ujk().ugv().yph. QueueAll appends the
/// given elements unchanged, and QueueAllTranslated appends shifted copies. Finish hands resources
/// to uju().ypj once and clears it, so elements queued after Finish get a null Parent.
/// </summary>
internal class AnnotationPainter
{
	private ResourceCollection resources;
	private DocumentModel model;

	public AnnotationPainter(DocumentModel documentModel)
	{
		resources = new ResourceCollection();
		model = documentModel;
		documentModel.ujk(1000);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DocumentModel Surface()
	{
		return model;
	}

	public void SetSize(double width, double height)
	{
		model.ujl(width);
		model.ujk(height);
	}

	public void SetOffset(double x, double y)
	{
		model.ujq(x);
		model.ujr(y);
	}

	public void Finish()
	{
		if (resources != null)
		{
			model.uju().ypj(resources);
			resources = null;
		}
	}

	public void QueuePoint(Extent2D extent)
	{
		Element3 element = new ArcShape(extent.Horizontal(), extent.Vertical());
		element.Parent = resources;
		model.ujk().ugv().yph(element);
	}

	public void QueueSize(OffsetPoint point)
	{
		Element3 element = new Point2D(point.Width(), point.Height());
		element.Parent = resources;
		model.ujk().ugv().yph(element);
	}

	public void QueueRectangle(CurveSegment segment)
	{
		Element3 element = new CurveShape(segment.uhx(), segment.uhy(), segment.uhz(), segment.uia(), segment.uib(), segment.uic());
		element.Parent = resources;
		model.ujk().ugv().yph(element);
	}

	public void QueueOffset(Size2D size)
	{
		Element3 element = new OffsetAction(size.Width(), size.Height());
		element.Parent = resources;
		model.ujk().ugv().yph(element);
	}

	internal void QueueAll(ActionList actions)
	{
		foreach (Element3 element in actions.ugv())
			model.ujk().ugv().yph(element);
	}

	internal void QueueAllTranslated(ActionList actions, double dx, double dy)
	{
		foreach (Element3 element in actions.ugv())
		{
			Element3 copy = element.Copy();
			copy.Offset(dx, dy);
			model.ujk().ugv().yph(copy);
		}
	}
}
