/*
 * Draws the settings' title as effect text with a glow and, when the layer is visible, a drop
 * shadow. The text is measured first, a brush is built over a rectangle of that measured size, and
 * that brush is passed to the glow before drawing. Smoothing is switched to anti-aliasing for the
 * drawing and put back afterwards.
 */
using System.Windows.Forms;


using System.Security.Permissions;

using System.Drawing;

using System.Drawing.Drawing2D;

internal class LabelRenderer : ElementRenderer
{
	internal LabelRenderer(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
	{
	}

	internal override void DrawContent()
	{
		SmoothingMode smoothingMode = this.canvas.SmoothingMode();
		this.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Layer layer = this.element.Layer();
		DisplaySettings settings = this.element.Parent();
		FontStyle fontStyles = FontStyle.Regular;
		if (settings.IsEnabled)
		{
			fontStyles = FontStyle.Italic;
		}
		// Transparency is a 0 to 1 fraction scaled to an alpha byte and truncated, so 0.5 gives
		// 127.
		int alpha = (int)(255d * layer.Transparency());
		int distance = (int)(layer.DistanceX() - layer.Blur());
		this.element.Handles().Gradient().Reset();
		TextEffectLayer effectLayer = new TextEffectLayer();
		// This first glow setup uses the handles' own brush; it is replaced before drawing by a
		// brush shaped to the measured text.
		effectLayer.SetGlow(this.element.Handles().GetBrush(), this.element.Spacing().LineColor(), (int)this.element.Spacing().LineWidth());
		if (layer.IsVisible())
		{
			effectLayer.SetEnabled(true);
			effectLayer.ResetEffects();
			effectLayer.SetShadow(System.Drawing.Color.FromArgb(alpha, layer.ShadowColor().R, layer.ShadowColor().G, layer.ShadowColor().B), distance, new Point((int)layer.DistanceX(), (int)layer.DistanceY()));
		}
		else
		{
			effectLayer.SetEnabled(false);
		}
		// The font only resolves the family named by Label; the drawn size is Size + 12. Measuring
		// and drawing share the same size, offset (-10, 0) and format, so the brush rectangle
		// matches the drawn text.
		Font font = new Font(settings.Label, 10f);
		FontFamily fontFamily = font.FontFamily;
		StringFormat stringFormat = new StringFormat();
		float width = 0f;
		float height = 0f;
		effectLayer.MeasureText(this.canvas, fontFamily, fontStyles, settings.Size + 12, settings.Title, new Point(-10, 0), stringFormat, ref width, ref height);
		RectangleF rectangleF = new RectangleF(0f, 0f, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		Brush brush = ChartPainter3.CreatePathBrush(this.element.Handles(), graphicsPath);
        effectLayer.SetGlow(brush, this.element.Spacing().LineColor(), (int)this.element.Spacing().LineWidth());
        effectLayer.DrawText(this.canvas, fontFamily, fontStyles, settings.Size + 12, settings.Title, new Point(-10, 0), stringFormat);
        this.canvas.SetSmoothingMode(smoothingMode);
		brush.Dispose();
		graphicsPath.Dispose();
		stringFormat.Dispose();
		font.Dispose();
	}
}
