/// <summary>
/// Renders by passing hsq() and Bounds to the component, then giving each child the component, then
/// making a final parameterless component call.
/// </summary>
internal class BoundedElement : ElementBase
{
	internal System.Drawing.RectangleF Bounds
	{
		get { return qbg; }
		set { qbg = value; }
	}

	internal BoundedElement(ElementStyle		style)		: base(style)
	{
		// Bounds stay RectangleF.Empty until a caller sets them.
		qbg = System.Drawing.RectangleF.Empty;
	}

	internal override void Render(ExportComponent		component)
	{
		component.__n5feceb66ffc86f38d952786c(hsq(), Bounds);
		foreach (ElementBase child in this)
		{
			child.__n5feceb66ffc86f38d952786c(component);
		}

		component.__ne7f6c011776e8db7cd330b54();
	}
}
