/*
 * Holds text-drawing state (spacing, scaling, font, size, rise, leading, rendering mode, a tag and
 * two lazily built matrices) and combines parts of it into one matrix. Several same-named getters
 * and setters touch different fields, so match each getter to the field it actually reads.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

class TextState : TextStateBase, ITextState
{
	public TextState(LayerType layer)
		: base(layer)
	{
		// Only horizontalScaling gets a start value, and WordSpacing() is what returns it; the
		// other fields stay zero or null.
		horizontalScaling = 100d;
	}

	public override object Clone()
	{
		// Since each getter reads a differently named field, these crossed pairings copy every
		// field into its same-named field; matrices go through Clone(), while font and the tag are
		// assigned as they are.
		TextState state = new TextState(kmp());
		state.font = Font();
		state.wordSpacing = HorizontalScaling();
		state.horizontalScaling = WordSpacing();
		state.renderingMode = RenderingMode();
		state.characterSpacing = CharacterSpacing();
		state.fontSize = Leading();
		state.rise = FontSize();
		state.leading = Rise();
		state.textMatrix = TextMatrix().Clone();
		state.lineMatrix = LineMatrix().Clone();
		state.userData = Tag();
		return state;
	}

	public override void Reset()
	{
	}

	public double CharacterSpacing()
	{
		return characterSpacing;
	}

	public void CharacterSpacing(double value)
	{
		characterSpacing = value;
	}

	public double WordSpacing()
	{
		return horizontalScaling;
	}

	public void HorizontalScaling(double value)
	{
		horizontalScaling = value;
	}

	public double HorizontalScaling()
	{
		return wordSpacing;
	}

	public void WordSpacing(double value)
	{
		wordSpacing = value;
	}

	public FontProgram3 Font()
	{
		return font;
	}

	public void Font(FontProgram3 value)
	{
		font = value;
	}

	public double Leading()
	{
		return fontSize;
	}

	public void FontSize(double value)
	{
		fontSize = value;
	}

	public TextRenderingMode RenderingMode()
	{
		return renderingMode;
	}

	public void RenderingMode(TextRenderingMode value)
	{
		renderingMode = value;
	}

	/// <summary>
	/// Reads rise, which FontSize2 sets; the fontSize field set by FontSize(double) is returned by
	/// Leading().
	/// </summary>
	public double FontSize()
	{
		return rise;
	}

	public void FontSize2(double value)
	{
		rise = value;
	}

	public double Rise()
	{
		return leading;
	}

	public void Leading(double value)
	{
		leading = value;
	}

	public IMatrix TextMatrix()
	{
		// Built on first request as the identity matrix 1,0,0,1,0,0, and later calls reuse that
		// instance.
		if (textMatrix == null)
		{
			textMatrix = RendererFactory.CreateBackend(1f, 0f, 0f, 1f, 0f, 0f, kmp());
		}
		return textMatrix;
	}

	public IMatrix LineMatrix()
	{
		if (lineMatrix == null)
		{
			lineMatrix = RendererFactory.CreateBackend(1f, 0f, 0f, 1f, 0f, 0f, kmp());
		}
		return lineMatrix;
	}

	public object Tag()
	{
		return userData;
	}

	public void UserData(object value)
	{
		userData = value;
	}

	public IMatrix ConcatenateMatrix(IMatrix transformPaint)
	{
		// Entries come from fields: wordSpacing × horizontalScaling first (12 and 100 give 1200),
		// wordSpacing fourth, rise sixth; then the text matrix and transformPaint are passed, in
		// that order.
		IMatrix matrix = RendererFactory.CreateBackend((float)(HorizontalScaling() * WordSpacing()), 0f, 0f, (float)HorizontalScaling(), 0f, (float)FontSize(), kmp());
		matrix.__n2c624232cdd221771294dfbb(TextMatrix());
		matrix.__n2c624232cdd221771294dfbb(transformPaint);
		return matrix;
	}

	private double characterSpacing;

	private double horizontalScaling;

	private FontProgram3 font;

	private double fontSize;

	private TextRenderingMode renderingMode;

	private double rise;

	private double leading;

	private IMatrix textMatrix;

	private IMatrix lineMatrix;

	private double wordSpacing;

	private object userData;
}
