/*
 * Writes a pattern object whose matrix and extension entries embed the two colors, each formatted
 * by ColorFormatter.
 */
using System.Drawing;

internal class GradientStyle : ContentElement
{
	private Color startColor;

	private Color endColor;

	public GradientStyle(ContextWrapper context, Color startColor, Color endColor)
		: base(context)
	{
		this.startColor = startColor;
		this.endColor = endColor;
	}

	public override void Write(XrefTableWriter writer)
	{
		// The offset is recorded before any entries are written, so it marks where this object's
		// output begins.
		writer.RecordOffset(this);
		writer.qhq();
		writer.qhm("/Pattern", 2);
		writer.qhp("/PatternType", "");
		writer.qhp("/Matrix", string.Format("[1 0 0 1 0 {0}]", ColorFormatter.qhm(startColor)));
		writer.qhp("/Ext0", string.Format("[{0}]", ColorFormatter.qhm(endColor)));
		writer.qhp("/TilingType", "2");
		writer.qho();
		writer.WriteHeader();
	}
}
