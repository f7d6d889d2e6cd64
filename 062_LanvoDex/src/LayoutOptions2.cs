/*
 * Holds layout settings: a style, a suppressed flag and a record surface. The style and surface
 * getters create empty instances when the field is null, so they never return null. CreateFrame
 * lays out the surface inside the given rectangle, using the context's resources and scaler, and
 * returns the built layout.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class LayoutOptions2 {
	private RecordRegistry surface;

	private Transformable style;

	private bool suppressed;

	[SpecialName]
	public Transformable Style() {
		if (this.style == null) {
			this.style = new Transformable();
		}
		return this.style;
	}

	[SpecialName]
	public void Style(Transformable A_0) {
		this.style = A_0;
	}

	[SpecialName]
	public bool IsSuppressed() {
		return this.suppressed;
	}

	[SpecialName]
	public void IsSuppressed(bool A_0) {
		this.suppressed = A_0;
	}

	[SpecialName]
	public RecordRegistry Surface() {
		if (this.surface == null) {
			this.surface = new RecordRegistry();
		}
		return this.surface;
	}

	[SpecialName]
	public void Surface(RecordRegistry A_0) {
		this.surface = A_0;
	}

	public sprᯩ CreateFrame(RenderContext3 A_0, RectangleF A_1, ShapeScaler A_2) {
		ShapeContext shapeContext = new ShapeContext(A_0.Resources, A_2);
		TextBoxLayout textBoxLayout = new TextBoxLayout(shapeContext);
		textBoxLayout.Layout(this.Surface(), A_1);
		return textBoxLayout.BuildLayout();
	}
}
