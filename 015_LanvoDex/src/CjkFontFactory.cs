/// <summary>
/// Produces font metrics for the seven CJK families the switch recognises. CreateFont hands the
/// family to a private builder. Each builder creates a fresh FontMetrics4, attaches a width list
/// built with 1000 plus segments carrying 500, sets the same ascent and descent, stores the
/// requested size and picks a full name by the bold and italic flags. CreateFont then stamps the
/// family name and one shared script scale onto the result. The class holds no state, so every call
/// builds new metrics.
/// </summary>
internal sealed class CjkFontFactory
{
	/// <summary>
	/// CreateFont applies this to both SubscriptScale and SuperscriptScale for every family, so
	/// changing it affects all seven.
	/// </summary>
	private const float ScriptScale = 1.52f;

	/// <summary>
	/// The private constructor keeps callers on the static CreateFont entry point.
	/// </summary>
	private CjkFontFactory()
	{
	}

	/// <summary>
	/// Any fontFamily outside the seven handled cases, including an integer cast to the enum,
	/// reaches default and throws ArgumentException before any metrics are built.
	/// </summary>
	public static FontMetrics4 CreateFont(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics;
		switch (fontFamily)
		{
		case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
			metrics = GetHeiseiKakuGothicW5Metrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
			metrics = GetHeiseiMinchoW3Metrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
			metrics = GetHanyangSystemsGothicMediumMetrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
			metrics = GetHanyangSystemsShinMyeongJoMediumMetrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
			metrics = GetMonotypeHeiMediumMetrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
			metrics = GetMonotypeSungLightMetrics(fontFamily, fontStyle, size);
			break;
		case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
			metrics = GetSinoTypeSongLightMetrics(fontFamily, fontStyle, size);
			break;
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("?", 6), LanvoDex.Actions.PdfNamedAction.b("?", 6));
		}
		// These three assignments run after the builder returns, so they override anything a
		// builder sets for name or script scales. FontName is the enum member's name, for example
		// HeiseiMinchoW3.
		metrics.FontName = fontFamily.ToString();
		metrics.SubscriptScale = ScriptScale;
		metrics.SuperscriptScale = ScriptScale;
		return metrics;
	}

	/// <summary>
	/// The Gothic Medium and ShinMyeongJo Medium builders add the same two 500-valued ranges,
	/// 1..127 and 8094..8190, and set the same vertical metrics.
	/// </summary>
	private static FontMetrics4 GetHanyangSystemsGothicMediumMetrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		// The list is created with 1000 and passed to the metrics before its segments are added;
		// every builder follows this order.
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(8094, 8190, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		// Scale is the full vertical extent: 931 - (-225) = 1156. It is the same for every family,
		// since all builders use these ascent and descent values.
		metrics.Scale = metrics.Ascent - metrics.Descent;
		// Bold and Italic are tested as bit flags, so a style combining both sets both booleans
		// and takes the first branch; any other bits in fontStyle are ignored.
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 18);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 18);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 18);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 18);
		}
		return metrics;
	}

	/// <summary>
	/// Hei Medium and Sung Light use the same 500 ranges, 1..127 and 13648..13742, and the same
	/// vertical metrics; the index passed for FullName is 17 here and 19 for Sung Light.
	/// </summary>
	private static FontMetrics4 GetMonotypeHeiMediumMetrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(13648, 13742, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 17);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 17);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 17);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 17);
		}
		return metrics;
	}

	private static FontMetrics4 GetMonotypeSungLightMetrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(13648, 13742, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 19);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 19);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 19);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 19);
		}
		return metrics;
	}

	/// <summary>
	/// Song Light is the only builder that adds ArraySegments as well as ranges.
	/// </summary>
	private static FontMetrics4 GetSinoTypeSongLightMetrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		// The range 814..939 takes the place of the second range that the other builders add.
		widths.AddSegment(new RangeSegment(814, 939, 500));
		// Each ArraySegment carries a one-element array with 500, starting at 7712 here and at
		// 7716 below, rather than a range.
		widths.AddSegment(new ArraySegment(7712, new int[]
		{
			500
		}));
		widths.AddSegment(new ArraySegment(7716, new int[]
		{
			500
		}));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 1);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 1);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 1);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 1);
		}
		return metrics;
	}

	/// <summary>
	/// Mincho W3 and Kaku Gothic W5 share both ranges, 1..127 and 231..632; the FullName index is
	/// 14 here and 3 for Kaku Gothic.
	/// </summary>
	private static FontMetrics4 GetHeiseiMinchoW3Metrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(231, 632, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 14);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 14);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 14);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 14);
		}
		return metrics;
	}

	/// <summary>
	/// The requested size reaches the metrics only through BaseSize, so every other value set here
	/// is independent of it.
	/// </summary>
	private static FontMetrics4 GetHeiseiKakuGothicW5Metrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(231, 632, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 3);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 3);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 3);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 3);
		}
		return metrics;
	}

	/// <summary>
	/// Uses the same ranges as the Gothic Medium builder, including 8094..8190; FullName comes from
	/// index 15.
	/// </summary>
	private static FontMetrics4 GetHanyangSystemsShinMyeongJoMediumMetrics(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
	{
		FontMetrics4 metrics = new FontMetrics4();
		SegmentList2 widths = new SegmentList2(1000);
		metrics.WidthTable(widths);
		widths.AddSegment(new RangeSegment(1, 127, 500));
		widths.AddSegment(new RangeSegment(8094, 8190, 500));
		metrics.Ascent = 931f;
		metrics.Descent = -225f;
		metrics.BaseSize = size;
		metrics.Scale = metrics.Ascent - metrics.Descent;
		bool bold = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0;
		bool italic = (fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0;
		if (bold && italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 15);
		}
		else if (bold)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 15);
		}
		else if (italic)
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 15);
		}
		else
		{
			metrics.FullName = LanvoDex.Actions.PdfNamedAction.b("?", 15);
		}
		return metrics;
	}
}
