/*
 * Wraps a host element. Construction stores the owner, registers with it through Attach and takes
 * a snapshot of its bounds. Bounds and Location are read live from the owner and the location
 * setter is ignored. CachedBounds keeps the snapshot until it is set, so it can differ from Bounds
 * after the owner changes. Painting adds a white rectangle over the live bounds after the base
 * output.
 */
using System.Drawing;

internal	partial class	WrappedElement
:	IElementSink
{
	internal	WrappedElement(	HostElement owner)
	{
		this.owner = owner;
		this.owner.Attach(this);
		this.cachedBounds = this.owner.Bounds();
	}

	internal override void Paint(Painter painter)
	{
		base.Paint(painter);
		ContentOperation operation = ContentOperation.CreateRectangle(this.Bounds());
		operation.AddArgument(new OperationArgument(ArgbColor.White));
		painter.Append(operation);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal	HostElement Owner()
	{
		return this.owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		return this.owner.Bounds();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Location()
	{
		return this.owner.Bounds().Location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void Location(PointF location)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal	RectangleF CachedBounds()
	{
		return this.cachedBounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal	void CachedBounds(RectangleF bounds)
	{
		this.cachedBounds = bounds;
	}
}
