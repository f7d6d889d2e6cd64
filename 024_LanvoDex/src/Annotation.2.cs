internal partial class Annotation : ChartElement {

	/// <summary>
	/// Stores the given location, page index and text; visibility, font style and brush are not set
	/// here and must be assigned through their setters.
	/// </summary>
	public Annotation(System.Drawing.PointF location, int pageIndex, string text) {
		this.location = System.Drawing.PointF.Empty;
		this.location = location;
		this.pageIndex = pageIndex;
		this.text = text;
	}

	public System.Drawing.PointF GetLocation() {
		return this.location;
	}

	public void SetLocation(System.Drawing.PointF value) {
		this.location = value;
	}

	public int GetPageIndex() {
		return this.pageIndex;
	}

	public string GetText() {
		return this.text;
	}

	public bool GetVisible() {
		return this.visible;
	}

	public void SetVisible(bool value) {
		this.visible = value;
	}

	public System.Drawing.FontStyle GetStyle() {
		return this.style;
	}

	public void SetStyle(System.Drawing.FontStyle value) {
		this.style = value;
	}

	public ArgbColor GetBrush() {
		return this.brush;
	}

	public void SetBrush(ArgbColor value) {
		this.brush = value;
	}

	/// <summary>
	/// Double dispatch: the annotation passes itself to the visitor's dedicated method, so each
	/// visitor decides how to handle annotations without type checks.
	/// </summary>
	public override void Accept(IVisitor2 visitor) {
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
