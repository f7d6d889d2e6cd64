/*
 * Holds text-drawing state on a view layer: spacing, scaling, leading, rise, font size and
 * resource, rendering mode, a tag and two lazily built matrices. Each explicit FilterSettings
 * member forwards to a public member of another name; for example, FilterSettings.WordSpacing
 * returns horizontalScaling and FilterSettings.SetFontSize sets it.
 */
using System;

internal class TextStateLayer : ViewLayer2, FilterSettings
{
	private double characterSpacing;

	private double horizontalScaling;

	private IFontFace fontResource;

	private double fontSize;

	private TextRenderingMode renderingMode;

	private double rise;

	private double wordSpacing;

	private AffineMatrix2 textMatrix;

	private AffineMatrix2 lineMatrix;

	private double leading;

	private object tag;

	public TextStateLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType)
		: base(layerType)
	{
		// Horizontal scaling starts at 100; the other numbers start at 0, and both matrices stay
		// null until first read.
		horizontalScaling = 100.0;
	}

	public override object Clone()
	{
		// Copying goes through the public getters, so cloning also creates the source's matrices
		// when they are still null. Matrices pass through AffineMatrix2.Clone, while the font
		// resource and tag keep the same references.
		TextStateLayer obj = new TextStateLayer(GetKind());
		obj.fontResource = FontResource();
		obj.leading = Leading();
		obj.horizontalScaling = HorizontalScaling();
		obj.renderingMode = RenderingMode();
		obj.characterSpacing = IsEmpty();
		obj.fontSize = FontSize();
		obj.rise = Rise();
		obj.wordSpacing = WordSpacing();
		obj.textMatrix = TextMatrix().Clone();
		obj.lineMatrix = IsClosed().Clone();
		obj.tag = Tag();
		return obj;
	}

	object ICloneable.Clone()
	{
		return this.Clone();
	}

	public override void Dispose()
	{
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// Hides the inherited IsEmpty to return character spacing; Clone relies on this to copy that
	/// field.
	/// </summary>
	public new double IsEmpty()
	{
		return characterSpacing;
	}

	double FilterSettings.CharacterSpacing()
	{
		return this.IsEmpty();
	}

	public void SetCharacterSpacing(double value)
	{
		characterSpacing = value;
	}

	void FilterSettings.SetHorizontalScaling(double value)
	{
		this.SetCharacterSpacing(value);
	}

	public double HorizontalScaling()
	{
		return horizontalScaling;
	}

	double FilterSettings.WordSpacing()
	{
		return this.HorizontalScaling();
	}

	public void SetHorizontalScaling(double value)
	{
		horizontalScaling = value;
	}

	void FilterSettings.SetFontSize(double value)
	{
		this.SetHorizontalScaling(value);
	}

	public double Leading()
	{
		return leading;
	}

	double FilterSettings.HorizontalScaling()
	{
		return this.Leading();
	}

	public void SetLeading(double value)
	{
		leading = value;
	}

	void FilterSettings.SetWordSpacing(double value)
	{
		this.SetLeading(value);
	}

	public IFontFace FontResource()
	{
		return fontResource;
	}

	IFontFace FilterSettings.FontSize()
	{
		return this.FontResource();
	}

	public void SetFontResource(IFontFace value)
	{
		fontResource = value;
	}

	public double FontSize()
	{
		return fontSize;
	}

	double FilterSettings.TextMatrix()
	{
		return this.FontSize();
	}

	public void SetFontSize(double value)
	{
		fontSize = value;
	}

	void FilterSettings.SetLeading(double value)
	{
		this.SetFontSize(value);
	}

	public TextRenderingMode RenderingMode()
	{
		return renderingMode;
	}

	TextRenderingMode FilterSettings.Tag()
	{
		return this.RenderingMode();
	}

	public void SetRenderingMode(TextRenderingMode value)
	{
		renderingMode = value;
	}

	public double Rise()
	{
		return rise;
	}

	double FilterSettings.RenderingMode()
	{
		return this.Rise();
	}

	public void SetRise(double value)
	{
		rise = value;
	}

	public double WordSpacing()
	{
		return wordSpacing;
	}

	double FilterSettings.Leading()
	{
		return this.WordSpacing();
	}

	public void SetWordSpacing(double value)
	{
		wordSpacing = value;
	}

	void FilterSettings.SetCharacterSpacing(double value)
	{
		this.SetWordSpacing(value);
	}

	public AffineMatrix2 TextMatrix()
	{
		// Built on first read from 1, 0, 0, 1, 0, 0 and the layer kind, then kept.
		if (textMatrix == null)
		{
			textMatrix = RenderObjectFactory.LayoutGlyphs(1f, 0f, 0f, 1f, 0f, 0f, GetKind());
		}
		return textMatrix;
	}

	AffineMatrix2 FilterSettings.LineMatrix()
	{
		return this.TextMatrix();
	}

	/// <summary>
	/// Hides the inherited IsClosed to return the line matrix, built lazily like the text matrix.
	/// </summary>
	public new AffineMatrix2 IsClosed()
	{
		if (lineMatrix == null)
		{
			lineMatrix = RenderObjectFactory.LayoutGlyphs(1f, 0f, 0f, 1f, 0f, 0f, GetKind());
		}
		return lineMatrix;
	}

	AffineMatrix2 FilterSettings.Rise()
	{
		return this.IsClosed();
	}

	public object Tag()
	{
		return tag;
	}

	object FilterSettings.FontResource()
	{
		return this.Tag();
	}

	public void SetTag(object value)
	{
		tag = value;
	}

	public AffineMatrix2 MultiplyMatrix(AffineMatrix2 matrix)
	{
		// Slots one, four and six take Leading times HorizontalScaling, Leading and Rise. With
		// leading 12, scaling 100 and rise 2, that gives 1200, 0, 0, 12, 0, 2.
		AffineMatrix2 obj = RenderObjectFactory.LayoutGlyphs((float)(Leading() * HorizontalScaling()), 0f, 0f, (float)Leading(), 0f, (float)Rise(), GetKind());
		// The text matrix is multiplied in before the caller's matrix; swapping these calls can
		// change the product.
		obj.Multiply(TextMatrix());
		obj.Multiply(matrix);
		return obj;
	}
}
