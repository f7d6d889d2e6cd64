/*
 * Picks the reference width list closest to a measured one, after scaling the measurement to the
 * size of the first reference.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

class PathScorer {
    private const float ToleranceDivisor = 3f;
    public static WidthList SelectCandidates(WidthList measured, PathList references) {
        // Ratio, scale and threshold all come from the first reference. For example, a reference
        // of 8 widths totalling 17 against 8 measured widths totalling 34 gives ratio 1 and scale
        // 2. The normalized widths are halved, and the threshold is 17 / 3, about 5.67.
        float lengthRatio = (float)references.GetPath(0).Count / (float)measured.Count;
        float scale = (float)measured.Total() / (float)references.GetPath(0).Total() * lengthRatio;

        float threshold = references.GetPath(0).Total() / ToleranceDivisor / lengthRatio;
        SymbolList matches = new SymbolList();
        float[] normalized = new float[measured.Length()];
        for (int i = 0; i < measured.Length(); i++) {
            normalized[i] = measured.Get(i) / scale;
        }
        foreach (WidthList reference in references) {
            float distance = 0;
            bool accepted = true;
            for (int j = 0; j < normalized.Length; j++) {
                // Distance is the running sum of absolute width differences, and a reference is
                // dropped as soon as that sum passes the threshold.
                distance += Math.Abs(reference.Get(j) - normalized[j]);
                if (distance > threshold) {
                    accepted = false;
                    break;
                }
            }
            if (accepted) {
                matches.Add(new GlyphScale(reference, distance));
            }
        }
        if (matches.Count == 0) {
            return null;
        }
        if (matches.Count == 1) {
            return matches.GetSymbol(0).Glyph;
        }

        float bestDistance = float.MaxValue;
        for (int k = 0; k < matches.Count; k++) {
            if (matches.GetSymbol(k).Scale < bestDistance) {
                bestDistance = matches.GetSymbol(k).Scale;
            }
        }

        PathList tied = new PathList();
        for (int k = 0; k < matches.Count; k++) {
            // Distances within 0.01 of the smallest count as ties, and the first tied reference in
            // list order is returned.
            if (Math.Abs(matches.GetSymbol(k).Scale - bestDistance) <= 0.01) {
                if (!tied.ContainsPath(matches.GetSymbol(k).Glyph)) {
                    tied.Add(matches.GetSymbol(k).Glyph);
                }
            }
        }
        return tied.GetPath(0);
    }
}
