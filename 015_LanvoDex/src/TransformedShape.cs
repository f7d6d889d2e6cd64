/*
 * Turns a chart text source into a drawing placed at the origin, returned together with its
 * bounds. When the source's text type is not 0, Build lays the text out and measures it. It then
 * wraps the text in a rectangular outline padded on every side, styles the outline, and shifts the
 * drawing so the text's top-left lands at (0,0).
 */
using System.Drawing;

internal class TransformedShape
	{
	private readonly DrawingElement drawing;
	private readonly RectangleF bounds;
	private TransformedShape(DrawingElement drawing, RectangleF bounds)
		{
		this.drawing = drawing;
		this.bounds = bounds;
		}

	internal DrawingElement Drawing
		{
		get
			{
			return this.drawing;
			}
		}

	internal RectangleF Bounds
		{
		get
			{
			return this.bounds;
			}
		}

	internal static TransformedShape Build(SeriesNameSource source, TextProperties properties, GdiObjectPair gdiObjects, ChartDocument document, float width, ChartRenderContext context, ChartSeriesBase series, bool useGivenGdiObjects)
		{
		ChartDocument chartDocument = properties != null ? properties.alkw() : new ChartDocument();
		chartDocument.adke(document);
		// Text type 0 skips layout here and hands the converted resolved text to the other Build
		// overload with the same remaining arguments.
		if (source.GetTxType() == 0)
			{
			return Build(AxisMath.afaa(source.ResolveText()), properties, gdiObjects, document, width, context, series, useGivenGdiObjects);
			}
		// The layout box is as wide as the caller asks and as tall as the context's area.
		RectangleF layoutBounds = new RectangleF(0f, 0f, width, context.adno().Height);
		BrushStyle style = new BrushStyle();
		style.anvc(source.GetChartText());
		foreach (ChangeNotifier notifier in style.anve().aeya())
			{
			notifier.Geometry.agse().adke(chartDocument);
			}
		Frame frame = new Frame(0d, 0d, null, null, series.Series(), new Settings2());
		TextBoxLayout layout = new TextBoxLayout(context.DataSet());
		IDrawable text = style.anvc(layout, layoutBounds, frame);
		BoundsCalculator2 calculator = new BoundsCalculator2();
		RectangleF textBounds = calculator.__n785f3ec7eb32f30b90cd0fcf(text);
		// The outline is padded by half the resolver's nhr value on each side. For example, text
		// bounds (5,5,100,20) with nhr 2 give halfLine 1 and an outline of (4,4,102,22).
		float halfLine = context.StyleResolver().nhr / 2f;
		GraphicsPath2 outline = GraphicsPath2.hvq(new RectangleF(textBounds.X - halfLine, textBounds.Y - halfLine, textBounds.Width + 2f * halfLine, textBounds.Height + 2f * halfLine));
		outline.hvo(AxisMath.afaa(gdiObjects, series, 0, (IDrawable)outline));
		// When useGivenGdiObjects is false, a fresh pair is used for this second styling step,
		// while the first step still used the caller's pair.
		GdiObjectPair pair = useGivenGdiObjects ? gdiObjects : new GdiObjectPair();
		outline.hvo(AxisMath.afaa(pair, series, 0));
		DrawingElement element = new DrawingElement();
		element.hvf((IDrawable)outline);
		element.hvf(text);
		element.Next = new TransformMatrix();
		// Translating by the negated text origin moves the text to (0,0). The returned bounds hold
		// the unpadded text size, so the outline padding extends slightly outside them.
		element.Source.agyn(-textBounds.X, -textBounds.Y);
		return new TransformedShape(element, new RectangleF(0f, 0f, textBounds.Width, textBounds.Height));
		}
	}
