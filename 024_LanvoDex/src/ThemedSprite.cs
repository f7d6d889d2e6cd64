/*
 * Holds a theme color and turns it into a concrete color only at evaluation time, by resolving it
 * through the supplied context.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemedSprite : ElementBase {
	public ThemeColor Color {
		get { return this.themeColor; }
		set { this.themeColor = value; }
	}
	
	protected override ArgbColor Evaluate(IEvaluationContext context) {
		// Resolution depends on the context, so the same theme color can produce different colors.
		RenderResult result = context.Resolve(this.Color);
		return result.ToColor(context, null);
	}

	public override RenderResult CreateCopy() {
		ThemedSprite stroke = new ThemedSprite();
		stroke.Color = this.Color;
		this.CopyTo(stroke);
		return stroke;
	}
}
