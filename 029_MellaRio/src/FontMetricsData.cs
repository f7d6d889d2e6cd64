/*
 * Holds one set of signed measurements (minimum, maximum, baseline, ascent, descent, leading) plus
 * an active flag and a SegmentBounds pair. One constructor takes the values as numbers. The other
 * takes strings and resolves each through PresetGeometry.ParseValue against the same guides
 * dictionary and formulas list.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 109

internal class FontMetricsData
{
    public bool IsActive;
    public long Minimum;
    public long Maximum;
    public long Baseline;
    public long Ascent;
    public long Descent;
    public long Leading;
    public SegmentBounds Bounds;

    /// <summary>
    /// Stores the numbers as given; the two bounds values become a new SegmentBounds.
    /// </summary>
    public FontMetricsData(bool isActive, long minimum, long maximum, long baseline, long ascent, long descent, long leading,
        long boundsFirst, long boundsSecond)
    {
        IsActive = isActive;
        Minimum = minimum;
        Maximum = maximum;
        Baseline = baseline;
        Ascent = ascent;
        Descent = descent;
        Leading = leading;
        Bounds = new SegmentBounds(boundsFirst, boundsSecond);
    }

    public FontMetricsData(bool isActive, string minimum, string maximum, string baseline, string ascent, string descent, string leading,
        string boundsFirst, string boundsSecond, IDictionary guides, ArrayList formulas)
    {
        IsActive = isActive;

        // Each field is parsed on its own, in this order, with the shared guides and formulas; the
        // bounds strings go to SegmentBounds' own parsing constructor.
        Minimum = PresetGeometry.ParseValue(minimum, guides, formulas);
        Maximum = PresetGeometry.ParseValue(maximum, guides, formulas);
        Baseline = PresetGeometry.ParseValue(baseline, guides, formulas);
        Ascent = PresetGeometry.ParseValue(ascent, guides, formulas);
        Descent = PresetGeometry.ParseValue(descent, guides, formulas);
        Leading = PresetGeometry.ParseValue(leading, guides, formulas);
        Bounds = new SegmentBounds(boundsFirst, boundsSecond, guides, formulas);
    }
}
#pragma warning restore 109
