/// <summary>
/// Produces text metrics for a fixed set of CJK font families. CreateFont switches on the family,
/// calls one private builder per family, then stamps the family name and the sub- and superscript
/// divisors on the result. Every builder follows the same steps and differs only in its key and the
/// code ranges it adds to the width list. Each sets ascent 931, descent -225, the requested size
/// and a width derived from them, and picks the display text from four style cases using its key. A
/// family outside the switch raises ArgumentException before any metrics are built.
/// </summary>
internal sealed class CjkFontFactory {
    /// <summary>
    /// Same 1.52 value that CreateFont assigns as literals to both divisors.
    /// </summary>
    private const float ScriptDivisor = 1.52f;
    /// <summary>
    /// Private constructor: the class is only used through its static CreateFont.
    /// </summary>
    private CjkFontFactory() {
    }
    /// <summary>
    /// Returns a new metrics object on every call, so callers get no shared instance and changing
    /// the result affects nothing else.
    /// </summary>
    public static TextRunMetrics CreateFont(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        // Key used only to build the exception text for an unknown family.
        int key = 10;
        TextRunMetrics metrics = null;
        switch (fontFamily) {
        case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
            metrics = CreateMonotypeSungLight(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
            metrics = CreateHeiseiMinchoW3(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
            metrics = CreateHanyangSystemsGothicMedium(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
            metrics = CreateSinoTypeSongLight(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
            metrics = CreateMonotypeHeiMedium(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
            metrics = CreateHeiseiKakuGothicW5(fontFamily, fontStyle, fontSize);
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
            metrics = CreateHanyangSystemsShinMyeongJoMedium(fontFamily, fontStyle, fontSize);
            break;
        // Reached for any enum value without a case here, including integers cast to the enum that
        // are not defined members.
        default:
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        }
        // Set once here for all seven families; ToString yields the member name, for example
        // HeiseiMinchoW3.
        metrics.FontFamily = fontFamily.ToString();
        // Both divisors are 1.52 for every family; no builder sets them.
        metrics.SubScriptDivisor = 1.52f;
        metrics.SuperScriptDivisor = 1.52f;
        return metrics;
    }
    /// <summary>
    /// Builds metrics for HanyangSystemsGothicMedium; its width segments match those of
    /// HanyangSystemsShinMyeongJoMedium, while its key differs.
    /// </summary>
    private static TextRunMetrics CreateHanyangSystemsGothicMedium(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 17;
        TextRunMetrics metrics = new TextRunMetrics();
        // The list is created with 1000; the segments below set 500 for the code ranges they
        // cover.
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        // Range 1 to 127 at 500 is common to every builder; the second range is shared only with
        // the other Hanyang builder.
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(8094, 8190, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        // Width is ascent minus the negative descent: 931 - (-225) = 1156.
        metrics.Width = metrics.Ascent - metrics.Descent;
        // Four cases from the style flags: bold with italic, bold alone, italic alone, neither.
        // Each decodes its text with this method's key, and flags other than Bold and Italic do
        // not affect the choice.
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Same layout as the Hanyang builders but with range 13648 to 13742, shared with
    /// CreateMonotypeSungLight.
    /// </summary>
    private static TextRunMetrics CreateMonotypeHeiMedium(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 6;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(13648, 13742, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        // FontSize is stored as given; no builder checks it for zero or negative values.
        metrics.FontSize = fontSize;
        metrics.Width = metrics.Ascent - metrics.Descent;
        // Style cases follow the same order as in CreateHanyangSystemsGothicMedium, using key 6.
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Width segments identical to CreateMonotypeHeiMedium; only its key of 13 differs, a key also
    /// used by CreateHeiseiKakuGothicW5.
    /// </summary>
    private static TextRunMetrics CreateMonotypeSungLight(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 13;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(13648, 13742, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        metrics.Width = metrics.Ascent - metrics.Descent;
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Only builder with more than two segments: a range 814 to 939 plus two single entries.
    /// </summary>
    private static TextRunMetrics CreateSinoTypeSongLight(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 9;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(814, 939, 500));
        // An items segment starting at 7712 with one value covers that single code; the next does
        // the same for 7716.
        widths.Add(new ItemsSegment(7712, new int[] {
                    500
                }));
        widths.Add(new ItemsSegment(7716, new int[] {
                    500
                }));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        metrics.Width = metrics.Ascent - metrics.Descent;
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Adds range 231 to 632, the same second range as CreateHeiseiKakuGothicW5, and uses key 4.
    /// </summary>
    private static TextRunMetrics CreateHeiseiMinchoW3(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 4;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(231, 632, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        metrics.Width = metrics.Ascent - metrics.Descent;
        // Same four-way style choice as the other builders.
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Width segments identical to CreateHeiseiMinchoW3; differs only in its key of 13.
    /// </summary>
    private static TextRunMetrics CreateHeiseiKakuGothicW5(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 13;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(231, 632, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        metrics.Width = metrics.Ascent - metrics.Descent;
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        return metrics;
    }
    /// <summary>
    /// Same segments as CreateHanyangSystemsGothicMedium with range 8094 to 8190, but key 0.
    /// </summary>
    private static TextRunMetrics CreateHanyangSystemsShinMyeongJoMedium(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float fontSize) {
        int key = 0;
        TextRunMetrics metrics = new TextRunMetrics();
        SegmentList2 widths = new SegmentList2(1000);
        metrics.SetWidths(widths);
        widths.Add(new RangeSegment(1, 127, 500));
        widths.Add(new RangeSegment(8094, 8190, 500));
        metrics.Ascent = 931f;
        metrics.Descent = -225f;
        metrics.FontSize = fontSize;
        // Width again comes to 1156 from the shared ascent and descent.
        metrics.Width = metrics.Ascent - metrics.Descent;
        if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Bold) != 0) {
            if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            } else {
                metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
            }
        } else if ((fontStyle & LanvoDex.Graphics.PdfFontStyle.Italic) != 0) {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        } else {
            metrics.DisplayText = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        // Returns the metrics without FontFamily or divisors; CreateFont sets those after this
        // call.
        return metrics;
    }
}
