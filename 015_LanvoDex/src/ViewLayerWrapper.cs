/// <summary>
/// Forwards each property to an inner ILayer2, and each setter calls the base class's NotifyChanged
/// with a string key after the inner value changes. The inner layer is either a new DefaultLayer
/// for a layer type or a given ILayer2. It is handed to the LayerBase constructor and read back
/// through GetInnerLayer. The fill and stroke brushes can only be read here. Clone produces a
/// wrapper around a clone of the inner layer.
/// </summary>
internal sealed class ViewLayerWrapper : LayerBase , ILayer2 {
	/// <summary>
	/// Creates a fresh DefaultLayer for the given type and hands it to the base.
	/// </summary>
	public ViewLayerWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new DefaultLayer(layerType)) { }
	public ViewLayerWrapper(ILayer2 layer) : base(layer) { }
	[System.Runtime.CompilerServices.SpecialName]
	public double GetCharSpacing() {
		return GetLayer().GetCharSpacing();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetCharSpacing(double value) {
		// The inner layer is updated first and the notification follows; every setter below keeps
		// that order.
		GetLayer().SetCharSpacing(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 6));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetWordSpacing() {
		return GetLayer().GetWordSpacing();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetWordSpacing(double value) {
		GetLayer().SetWordSpacing(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 18));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetHorizontalScaling() {
		return GetLayer().GetHorizontalScaling();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetHorizontalScaling(double value) {
		GetLayer().SetHorizontalScaling(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 10));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ConvertedObject GetFont() {
		return GetLayer().GetFont();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFont(ConvertedObject value) {
		GetLayer().SetFont(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 2));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetLeading() {
		return GetLayer().GetLeading();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeading(double value) {
		GetLayer().SetLeading(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 14));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode GetRenderingMode() {
		return GetLayer().GetRenderingMode();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetRenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value) {
		GetLayer().SetRenderingMode(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetRise() {
		return GetLayer().GetRise();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetRise(double value) {
		GetLayer().SetRise(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetLineWidth() {
		return GetLayer().GetLineWidth();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLineWidth(double value) {
		GetLayer().SetLineWidth(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 12));
	}
	/// <summary>
	/// Both brushes are read-only here, with no setter and no NotifyChanged for either.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public LayerBrush GetFillBrush() {
		return GetLayer().GetFillBrush();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public LayerBrush GetStrokeBrush() {
		return GetLayer().GetStrokeBrush();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public object GetTag() {
		return GetLayer().GetTag();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetTag(object value) {
		GetLayer().SetTag(value);
		base.NotifyChanged(LanvoDex.Actions.PdfNamedAction.GetString("", 6));
	}
	/// <summary>
	/// Casts the base's inner layer, so if it isn't an ILayer2, every member here throws
	/// InvalidCastException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private ILayer2 GetLayer() {
		return (ILayer2)GetInnerLayer();
	}

	/// <summary>
	/// Clones the inner layer and wraps that result, so the copy forwards to the cloned layer
	/// rather than to this wrapper's layer.
	/// </summary>
	public override object Clone() {
		ILayer2 clone = (ILayer2)GetLayer().Clone();
		return new ViewLayerWrapper(clone);
	}

	/// <summary>
	/// The explicit ICloneable member routes to the override, so both paths return a wrapper.
	/// </summary>
	object System.ICloneable.Clone() {
		return Clone();
	}
}
