internal partial class ControlHost : ShapeColorFormat
{
	internal ElementRecord SurfaceManager;
	protected ChartItem OverlayPart;
	private SheetContext context;

	[System.Runtime.CompilerServices.SpecialName]
	public ElementRecord GetSurface()
	{
		return SurfaceManager;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSurface(ElementRecord value)
	{
		SurfaceManager = value;
	}

	/// <summary>
	/// The cast makes this call the ShapeColorFormat overload, so it does not recurse into itself.
	/// </summary>
	internal void CopyFrom(ThemedPanel source)
	{
		CopyFrom((ShapeColorFormat)source);
		// SurfaceManager is created in the constructor, so this copy relies on it still being
		// non-null.
		SurfaceManager.CopyFrom(source.SurfaceManager);
		// When the source has no overlay, any existing overlay here is kept unchanged rather than
		// cleared.
		if (source.OverlayPart != null)
		{
			OverlayPart = new ChartItem(context, this, ChartElementType.Element10);
			OverlayPart.CopyFrom(source.OverlayPart);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartItem GetOverlay()
	{
		// Created on first access with element type Element10, the same type CopyFrom uses.
		if (OverlayPart == null)
		{
			OverlayPart = new ChartItem(context, this, ChartElementType.Element10);
		}
		return OverlayPart;
	}

	internal ControlHost(SheetContext context)
		: base(context, context)
	{
		this.context = context;
		SurfaceManager = new ElementRecord(context, this);
	}
}
