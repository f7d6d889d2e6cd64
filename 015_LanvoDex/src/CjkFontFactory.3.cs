/*
 * Builds text metrics for a fixed set of CJK font families. CreateCjkFont switches on the family
 * and calls one private builder for each case. Each builder makes a new TextMetrics2, gives it a
 * ListWidthTable of code ranges, and sets the same Width, Height, Ascent and Descent values. It
 * then picks a Text string from the Bold and Italic flags of the style. Back in CreateCjkFont the
 * result gets the family's enum name and the shared sub- and superscript scale; no state is kept
 * between calls.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;

internal sealed class CjkFontFactory
{
    /// <summary>
    /// Shared scale written to both SubscriptScale and SuperscriptScale of every font that
    /// CreateCjkFont returns.
    /// </summary>
    private const Single composingWidth = 1.52f;

    /// <summary>
    /// The private constructor and the static members mean the type is never instantiated; callers
    /// go through CreateCjkFont.
    /// </summary>
    private CjkFontFactory()
    {
    }

	/// <summary>
	/// The family picks the builder, and style and size pass through unchanged. A family with no
	/// case throws ArgumentException, so the assignments after the switch only ever run on a built
	/// object.
	/// </summary>
	public static TextMetrics2 CreateCjkFont(PdfCjkFontFamily family, PdfFontStyle style, float size)
	{
		TextMetrics2 quicklyFontResouce;

		switch (family)
		{
			case PdfCjkFontFamily.HeiseiKakuGothicW5:
				quicklyFontResouce = CreateHeiseiKakuGothicW5Resource(family, style, size);
				break;
			case PdfCjkFontFamily.HeiseiMinchoW3:
				quicklyFontResouce = CreateHeiseiMinchoW3Resource(family, style, size);
				break;
			case PdfCjkFontFamily.HanyangSystemsGothicMedium:
				quicklyFontResouce = CreateHanyangSystemsGothicResource(family, style, size);
				break;
			case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
				quicklyFontResouce = CreateHanyangSystemsShinMyeongJoResource(family, style, size);
				break;
			case PdfCjkFontFamily.MonotypeHeiMedium:
				quicklyFontResouce = CreateMonotypeHeiResource(family, style, size);
				break;
			case PdfCjkFontFamily.MonotypeSungLight:
				quicklyFontResouce = CreateMonotypeSungResource(family, style, size);
				break;
			case PdfCjkFontFamily.SinoTypeSongLight:
				quicklyFontResouce = CreateSinoTypeSongResource(family, style, size);
				break;
			default:
				throw new ArgumentException("family", "family");
		}

		// FontName is the enum member's own name, e.g. the MonotypeHeiMedium case yields
		// "MonotypeHeiMedium"; it overwrites anything a builder set.
		quicklyFontResouce.FontName = family.ToString();
		quicklyFontResouce.SubscriptScale = composingWidth;
		quicklyFontResouce.SuperscriptScale = composingWidth;

		return quicklyFontResouce;
	}

	/// <summary>
	/// Ascent takes the requested size, while Descent is Width minus Height, 931 - (-225) = 1156,
	/// whatever the size. The style flags are tested with bitwise AND, so Bold|Italic takes the
	/// first branch, Bold alone the second, Italic alone the third and no flag the last.
	/// </summary>
	private static TextMetrics2 CreateHanyangSystemsGothicResource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 hanyangSystemsGothicMedium = new TextMetrics2();
	    // The table is created with 1000 and then attached to the metrics before any range is
	    // added to it.
	    ListWidthTable hanyangSystemsGothicMedium_subset = new ListWidthTable(1000);
	    hanyangSystemsGothicMedium.SetWidths(hanyangSystemsGothicMedium_subset);
	    // Two code ranges, each carrying 500, go into the table that SetWidths has already
	    // attached: 1 to 0x7F (127) and 8094 to 8190.
	    hanyangSystemsGothicMedium_subset.Add(new WidthRange(1, 0x7F, 500));
	    hanyangSystemsGothicMedium_subset.Add(new WidthRange(8094, 8190, 500));
	    hanyangSystemsGothicMedium.Width = 931f;
	    hanyangSystemsGothicMedium.Height = -225f;
	    hanyangSystemsGothicMedium.Ascent = size;
	    hanyangSystemsGothicMedium.Descent = hanyangSystemsGothicMedium.Width - hanyangSystemsGothicMedium.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    hanyangSystemsGothicMedium.Text = "UniKS-UCS2-HWB-H";
		    }
		    else
		    {
			    hanyangSystemsGothicMedium.Text = "UniKS-UCS2-HW-H";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    hanyangSystemsGothicMedium.Text = "UniKS-UCS2-HWL-H";
		    }
		    else
		    {
			    hanyangSystemsGothicMedium.Text = "UniKS-UCS2-H";
		    }
	    }
	    // The builder returns the metrics with its own fields only; CreateCjkFont adds the name
	    // and the scales afterwards.
	    return hanyangSystemsGothicMedium;
    }

	/// <summary>
	/// Uses the same numbers and ranges as the builder above, and only the Text choice differs. Any
	/// style with Bold or Italic set gets one shared string, and only the plain style gets the
	/// other.
	/// </summary>
	private static TextMetrics2 CreateHanyangSystemsShinMyeongJoResource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 hanyangSystemsShinMyeongJoMedium = new TextMetrics2();
	    ListWidthTable hanyangSystemsShinMyeongJoMedium_subset = new ListWidthTable(1000);
	    hanyangSystemsShinMyeongJoMedium.SetWidths(hanyangSystemsShinMyeongJoMedium_subset);
	    hanyangSystemsShinMyeongJoMedium_subset.Add(new WidthRange(1, 0x7F, 500));
	    hanyangSystemsShinMyeongJoMedium_subset.Add(new WidthRange(8094, 8190, 500));
	    hanyangSystemsShinMyeongJoMedium.Width = 931f;
	    hanyangSystemsShinMyeongJoMedium.Height = -225f;
	    hanyangSystemsShinMyeongJoMedium.Ascent = size;
	    hanyangSystemsShinMyeongJoMedium.Descent = hanyangSystemsShinMyeongJoMedium.Width - hanyangSystemsShinMyeongJoMedium.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    hanyangSystemsShinMyeongJoMedium.Text = "UniKS-UCS2-V";
		    }
		    else
		    {
			    hanyangSystemsShinMyeongJoMedium.Text = "UniKS-UCS2-V";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    hanyangSystemsShinMyeongJoMedium.Text = "UniKS-UCS2-V";
		    }
		    else
		    {
			    hanyangSystemsShinMyeongJoMedium.Text = "UniKS-UCS2-H";
		    }
	    }
	    return hanyangSystemsShinMyeongJoMedium;
    }

	/// <summary>
	/// Built like the others, but its second range is 13648 to 13742. Here each of the four style
	/// branches gives a distinct string.
	/// </summary>
	private static TextMetrics2 CreateMonotypeHeiResource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 monotypeHeiMedium = new TextMetrics2();
	    ListWidthTable monotypeHeiMedium_subset = new ListWidthTable(1000);
	    monotypeHeiMedium.SetWidths(monotypeHeiMedium_subset);
	    monotypeHeiMedium_subset.Add(new WidthRange(1, 0x7F, 500));
	    monotypeHeiMedium_subset.Add(new WidthRange(13648, 13742, 500));
	    monotypeHeiMedium.Width = 931f;
	    monotypeHeiMedium.Height = -225f;
	    monotypeHeiMedium.Ascent = size;
	    monotypeHeiMedium.Descent = monotypeHeiMedium.Width - monotypeHeiMedium.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    monotypeHeiMedium.Text = "UniCNS-UTF16-HWB-H";
		    }
		    else
		    {
			    monotypeHeiMedium.Text = "UniCNS-UTF16-HW-H";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    monotypeHeiMedium.Text = "UniCNS-UTF16-HWL-H";
		    }
		    else
		    {
			    monotypeHeiMedium.Text = "UniCNS-UTF16-H";
		    }
	    }
	    return monotypeHeiMedium;
    }

	/// <summary>
	/// Has the same ranges and metrics as the builder above. As in the other builder with this
	/// pattern, every styled case shares one string and only the plain style differs.
	/// </summary>
	private static TextMetrics2 CreateMonotypeSungResource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 monotypeSungLight = new TextMetrics2();
	    ListWidthTable monotypeSungLight_subset = new ListWidthTable(1000);
	    monotypeSungLight.SetWidths(monotypeSungLight_subset);
	    monotypeSungLight_subset.Add(new WidthRange(1, 0x7F, 500));
	    monotypeSungLight_subset.Add(new WidthRange(13648, 13742, 500));
	    monotypeSungLight.Width = 931f;
	    monotypeSungLight.Height = -225f;
	    monotypeSungLight.Ascent = size;
	    monotypeSungLight.Descent = monotypeSungLight.Width - monotypeSungLight.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    monotypeSungLight.Text = "UniCNS-UTF16-V";
		    }
		    else
		    {
			    monotypeSungLight.Text = "UniCNS-UTF16-V";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    monotypeSungLight.Text = "UniCNS-UTF16-V";
		    }
		    else
		    {
			    monotypeSungLight.Text = "UniCNS-UTF16-H";
		    }
	    }
	    return monotypeSungLight;
    }

	/// <summary>
	/// Besides the common first range, it adds a second range from 814 to 0x3AB (939).
	/// </summary>
	private static TextMetrics2 CreateSinoTypeSongResource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 sinoTypeSongLight = new TextMetrics2();
	    ListWidthTable sinoTypeSongLight_subset = new ListWidthTable(1000);
	    sinoTypeSongLight.SetWidths(sinoTypeSongLight_subset);
	    sinoTypeSongLight_subset.Add(new WidthRange(1, 0x7F, 500));
	    sinoTypeSongLight_subset.Add(new WidthRange(814, 0x3AB, 500));
	    // Two CidWidthArray entries follow, each holding a single 500 and starting at 7712 and
	    // 7716.
	    sinoTypeSongLight_subset.Add(new CidWidthArray(7712, new int[] { 500 }));
	    sinoTypeSongLight_subset.Add(new CidWidthArray(7716, new int[] { 500 }));
	    sinoTypeSongLight.Width = 931f;
	    sinoTypeSongLight.Height = -225f;
	    sinoTypeSongLight.Ascent = size;
	    sinoTypeSongLight.Descent = sinoTypeSongLight.Width - sinoTypeSongLight.Height;

	    // All four branches assign different strings, so each Bold and Italic combination is told
	    // apart.
	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    sinoTypeSongLight.Text = "UniGB-UCS2-HWLH";
		    }
		    else
		    {
			    sinoTypeSongLight.Text = "UniGB-UCS2-HWH";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    sinoTypeSongLight.Text = "UniGB-UCS2-HWL-H";
		    }
		    else
		    {
			    sinoTypeSongLight.Text = "UniGB-UCS2-H";
		    }
	    }
	    return sinoTypeSongLight;
    }

	/// <summary>
	/// The second range runs from 231 to 0x278 (632). Text is one string for any style with a flag
	/// set, and the other string only for the plain style.
	/// </summary>
	private static TextMetrics2 CreateHeiseiMinchoW3Resource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 heiseiMinchoW3 = new TextMetrics2();
	    ListWidthTable heiseiMinchoW3_subset = new ListWidthTable(1000);
	    heiseiMinchoW3.SetWidths(heiseiMinchoW3_subset);
	    heiseiMinchoW3_subset.Add(new WidthRange(1, 0x7F, 500));
	    heiseiMinchoW3_subset.Add(new WidthRange(231, 0x278, 500));
	    heiseiMinchoW3.Width = 931f;
	    heiseiMinchoW3.Height = -225f;
	    heiseiMinchoW3.Ascent = size;
	    heiseiMinchoW3.Descent = heiseiMinchoW3.Width - heiseiMinchoW3.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    heiseiMinchoW3.Text = "UniJIS-UCS2-HWV-H";
		    }
		    else
		    {
			    heiseiMinchoW3.Text = "UniJIS-UCS2-HWV-H";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    heiseiMinchoW3.Text = "UniJIS-UCS2-HWV-H";
		    }
		    else
		    {
			    heiseiMinchoW3.Text = "UniJIS-UCS2-HWH";
		    }
	    }
	    return heiseiMinchoW3;
    }

	/// <summary>
	/// Uses the same ranges as the builder above. Here only the Bold flag decides Text, since both
	/// branches under each Bold test assign the same string, so Italic has no effect.
	/// </summary>
	private static TextMetrics2 CreateHeiseiKakuGothicW5Resource(PdfCjkFontFamily family, PdfFontStyle style, float size)
    {
	    TextMetrics2 heiseiKakuGothicW5 = new TextMetrics2();
	    ListWidthTable heiseiKakuGothicW5_subset = new ListWidthTable(1000);
	    heiseiKakuGothicW5.SetWidths(heiseiKakuGothicW5_subset);
	    heiseiKakuGothicW5_subset.Add(new WidthRange(1, 0x7F, 500));
	    heiseiKakuGothicW5_subset.Add(new WidthRange(231, 0x278, 500));
	    heiseiKakuGothicW5.Width = 931f;
	    heiseiKakuGothicW5.Height = -225f;
	    heiseiKakuGothicW5.Ascent = size;
	    heiseiKakuGothicW5.Descent = heiseiKakuGothicW5.Width - heiseiKakuGothicW5.Height;

	    if ((style & PdfFontStyle.Bold) != 0)
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    heiseiKakuGothicW5.Text = "UniJIS-UCS2-HWV-H";
		    }
		    else
		    {
			    heiseiKakuGothicW5.Text = "UniJIS-UCS2-HWV-H";
		    }
	    }
	    else
	    {
		    if ((style & PdfFontStyle.Italic) != 0)
		    {
			    heiseiKakuGothicW5.Text = "UniJIS-UCS2-HWH";
		    }
		    else
		    {
			    heiseiKakuGothicW5.Text = "UniJIS-UCS2-HWH";
		    }
	    }
	    return heiseiKakuGothicW5;
    }
}
