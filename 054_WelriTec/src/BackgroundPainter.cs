// Written from its callers: the colour rule the renderers pick automatic colours by (ParagraphLayouter Measurer, spr᪼/spr᪺ ᜦ, FontResolver colorRules, DocumentPainter textHelper): white goes on a dark colour, black on a light one.
using System.Drawing;

internal class BackgroundPainter
{
	/// <summary>
	/// True when the colour is dark: its luma (ITU-R BT.601 weights 0.299, 0.587, 0.114) is under half of full scale.
	/// </summary>
	internal bool IsDarkColor(Color color)
	{
		return color.R * 0.299 + color.G * 0.587 + color.B * 0.114 < 128.0;
	}

	// The same rule under the names the other renderings call it by (spr᪼/spr᪺ ᜦ.ᜀ, FontResolver.FillCellTexture etl).
	internal bool ᜀ(Color color)
	{
		return IsDarkColor(color);
	}

	internal bool etl(Color color)
	{
		return IsDarkColor(color);
	}
}
