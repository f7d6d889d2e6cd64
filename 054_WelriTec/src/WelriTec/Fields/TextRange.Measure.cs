// Written from its callers: the text run as the layout's text widget (ITextWidget: TextSegment.2 cuts pieces
// of it, PictureLayouter.FitTextToLine/.SplitRunToFit split it and measure it), its members over the renderer's run routines (FontResolver).
// The layout's other renderings of the same interface (PictureLayouter.SplitRunToFit, LayoutBlock.9: ITextElement) name it so.
global using ITextElement = ITextWidget;

using System.Drawing;

namespace WelriTec.Fields
{
	public partial class TextRange : ITextWidget, ISizeProvider, LayoutElement2
	{
		/// <summary>
		/// Size of the run's text in its font (the renderer's run measuring).
		/// </summary>
		internal SizeF Measure(FontResolver context)
		{
			return context.MeasureText(this, Text);
		}

		SizeF ISplittable.Measure(FontResolver context)
		{
			return Measure(context);
		}

		// Split to the given width: the split piece's own line splitting (TextSegment.Wrap).
		ISplittable[] ISplittable.Split(FontResolver context, SizeF size, float offset, float height)
		{
			return TextSegment.SplitToWidth(context, size.Width, this, Text, offset, height);
		}

		SizeF ITextMeasurer.MeasureText(FontResolver context, string text)
		{
			return context.MeasureText(this, text);
		}

		// The measuring the renderer's fitting routines call the run by (FontResolver.BuildTocFromField FitTextToWidth, FitTextSegment).
		SizeF ISizeProvider.MeasureText(FontResolver context, string text)
		{
			return context.MeasureText(this, text);
		}

		void ITextWidget.Draw(FontResolver context, LayoutElement element, string text)
		{
			context.RenderTextRange(this, element, text);
		}

		// A run laid out whole (not cut into TextSegment pieces) draws its text on its own block, as a piece draws its part
		// (TextSegment.2 Render -> Draw); RenderTextRange takes either owner. DocumentObject's steps draw nothing.
		void LayoutElement2.RenderBackground(FontResolver layouter, LayoutBlock block)
		{
			((ITextWidget)this).Draw(layouter, block, Text);
		}

		void LayoutElement2.RenderDecorations(FontResolver layouter, LayoutBlock block)
		{
		}

		// The count of characters that fit within width (the renderer's FitTextToWidth; wrap is its fitAllText).
		int ITextWidget.Fit(FontResolver context, double width, string text, string suffix, float offset, float height, bool wrap)
		{
			return context.FitTextToWidth(text, this, suffix, width, wrap, false, offset, height);
		}

		double ITextWidget.GetBaseline(FontResolver context)
		{
			return context.GetFontAscent(context.GetFont(this));
		}

		FontMetrics ITextWidget.GetMetrics(FontResolver context)
		{
			return context.GetRangeMetricsDefault(this);
		}

		FontMetrics ITextWidget.GetMetrics(FontResolver context, bool includeSpacing)
		{
			return context.GetRangeMetrics(this, includeSpacing);
		}
	}
}
