/// <summary>
/// Base for a laid-out run of text. The constructor stores the container, text and token type,
/// loads the font (box) from the container's metrics, and then calls the subclass's ApplyLayout;
/// width is protected and never assigned here. Height and descent come from the font and offset
/// comes from callers, and CreateLayoutBox packs these with a baseline and two colors into a
/// TextElement.
/// </summary>
internal abstract class TextToken2 : TextToken {
	
	protected ScaledFont box;
	private LayoutContainer container;
	protected string text;
	protected double width;
	private double offset;
	private readonly LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType;
	
	public LayoutContainer GetContainer() {
		return container;
	}
	
	public void SetContainer(LayoutContainer value) {
		container = value;
	}
	
	public ScaledFont GetBox() {
		return box;
	}
	
	/// <summary>
	/// Reads through the container on every call, so after SetContainer(null) this throws
	/// NullReferenceException.
	/// </summary>
	protected MetricsProvider GetMetrics() {
		return container.__n6b86b273ff34fce19d6b804e();
	}
	
	public TextElement CreateLayoutBox() {
		System.Drawing.SizeF size = new System.Drawing.SizeF((float)GetWidth(), (float)GetHeight());
		double baseline = GetMetrics().__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(this);
		System.Drawing.PointF location = new System.Drawing.PointF((float)GetOffset(), 0f);
		ColorValue firstColor = GetMetrics().__nef2d127de37b942baad06145();
		ColorValue secondColor = GetMetrics().__ne7f6c011776e8db7cd330b54();
		TextElement element = new TextElement(box, firstColor, secondColor, location, GetText(), size, (float)baseline);
		// If the metrics object is not a TextSource, the element is returned with jam left at its
		// default.
		TextSource source = (object)GetMetrics() as TextSource;
		
		if (source == null) {
			return element;
		}
		int kind = (int)source.aauq().ahik();
		switch (kind) {
		case 2:
			element.jam = 1;
			break;
		case 3:
			element.jam = 2;
			break;
		}
		if ((int)source.aauq().ahik() != 0) {
			element.jam = 99;
		}
		return element;
	}
	
	public override string ToString() {
		return GetText();
	}
	
	public double GetWidth() {
		return width;
	}
	
	public double GetOffset() {
		return offset;
	}
	
	public void SetOffset(double value) {
		offset = value;
	}
	
	public double GetLineSpacing() {
		return box.LineSpacing();
	}
	
	public double GetHeight() {
		return box.Ascent;
	}
	
	public double GetDescent() {
		return box.Descent;
	}
	
	/// <summary>
	/// Ascent plus descent, so an ascent of 10 and a descent of 3 give 13.
	/// </summary>
	public double GetTotalHeight() {
		return GetHeight() + GetDescent();
	}
	
	protected TextToken2(LayoutContainer layoutContainer, string value, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type) {
		container = layoutContainer;
		text = value;
		tokenType = type;
		// Runs inside the base constructor, so the subclass's ApplyLayout executes before any
		// subclass constructor body.
		Initialize();
	}
	
	protected abstract void ApplyLayout();
	
	private void Initialize() {
		LoadBox();
		ApplyLayout();
	}
	
	private void LoadBox() {
		box = GetMetrics().__n7902699be42c8a8e46fbbb45();
	}
	
	public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType GetTokenType() {
		return tokenType;
	}
	
	protected abstract string GetText();
}
