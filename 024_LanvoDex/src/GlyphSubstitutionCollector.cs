/*
 * Flattens the lookup elements of a DocumentModel into the pair arrays of a GlyphOutline in two
 * passes over the same sequence. The first pass only counts, setting kPairSize to the number of
 * entries and kPairCounter to the number of groups. The second pass allocates the arrays with
 * those sizes and fills them. A Point2D or an OffsetAction closes the current group. An ArcShape
 * or a CurveShape opens a group when none is open, and the first entry of each group is the pair
 * from the last Point2D.
 */
using System;

internal class GlyphSubstitutionCollector {
    private int kPairSize = 0;
    private int kPairCounter = 0;

    private GlyphOutline spt = new GlyphOutline();

    public GlyphSubstitutionCollector() {}

    /**
     * Returns the collected table.
     */
	public GlyphOutline GetResult() {
		return spt;
	}

    /**
     * Counts the rules first, then fills the table.
     */
	public void CollectGlyph(DocumentModel ttf) {
		this.readLigatureTable(ttf, true);
		this.readLigatureTable(ttf, false);
	}

	private void readLigatureTable(DocumentModel ttf, bool countOnly) {
		long glyph = 0L;
		long ligGlyph = 0L;
		Boolean inGroup = false;

		// Example: a Point2D followed by two ArcShapes counts kPairSize = 3 and kPairCounter = 1.
		// Filling then writes the head pair at index 0 and the two ArcShape pairs at indexes 1 and
		// 2, and the later finalize call stores 2 in aaox[0].
		foreach (Element3 lookupTable in ttf.ujk().ugv()) {
			Point2D multiSubst = lookupTable as Point2D;
			if (multiSubst != null) {
				inGroup = false;
				if (!countOnly) {
					finalizeLigature();
					glyph = (long)multiSubst.X;
					ligGlyph = (long)multiSubst.Y;
				}
				continue;
			}
			ArcShape simpleSubst = lookupTable as ArcShape;
			if (simpleSubst != null) {
				if (!inGroup) {
					inGroup = true;
					if (countOnly) {
						kPairCounter++;
						// One extra entry is counted for the group head that the fill pass adds in
						// createCharsSpace's branch; the two passes must count identically, or the
						// arrays come out too small.
						kPairSize++;
					} else {
						createCharsSpace();
						AddPoint(glyph, ligGlyph, 1);
					}
				}
				if (countOnly) {
					kPairSize++;
				} else {
					glyph = (long)simpleSubst.asye();
					ligGlyph = (long)simpleSubst.asyg();
					AddPoint(glyph, ligGlyph, 1);
				}
				continue;
			}
			CurveShape altSubst = lookupTable as CurveShape;
			if (altSubst != null) {
				if (!inGroup) {
					inGroup = true;
					if (countOnly) {
						kPairCounter++;
						kPairSize++;
					} else {
						createCharsSpace();
						AddPoint(glyph, ligGlyph, 1);
					}
				}
				if (countOnly) {
					// A CurveShape adds three entries; only the last is kind 1 and the other two
					// are kind 0.
					kPairSize += 3;
				} else {
					glyph = (long)altSubst.uhd();
					ligGlyph = (long)altSubst.uhf();
					AddPoint(glyph, ligGlyph, 0);
					glyph = (long)altSubst.uhh();
					ligGlyph = (long)altSubst.uhe();
					AddPoint(glyph, ligGlyph, 0);
					glyph = (long)altSubst.uhj();
					ligGlyph = (long)altSubst.uhk();
					AddPoint(glyph, ligGlyph, 1);
				}
				continue;
			}
			if (lookupTable is OffsetAction) {
				inGroup = false;
				if (!countOnly) {
					finalizeLigature();
				}
			}
		}
		if (!countOnly) {
			finalizeLigature();
		}
	}

    /**
     * Appends one pair and its kind to the table.
     */
	public void AddPoint(long currentGlyph, long chainGlyph, byte isGlyphs) {
		// The arrays are allocated once, on the first call, with kPairSize, so the counting pass
		// has to have run first. aaou is both the write index and the running count.
		if (spt.aaov == null) {
			spt.aaov = new ComparedItem[kPairSize];
			spt.aaow = new char[kPairSize];
		}
		spt.aaov[(int) spt.aaou] = new ComparedItem();
		spt.aaov[(int) spt.aaou].asxx = currentGlyph;
		spt.aaov[(int) spt.aaou].asxy = chainGlyph;
		// Kind 1 is stored as char 1 and every other kind as char 2.
		spt.aaow[(int) spt.aaou] = (char)(isGlyphs != 0 ? 1 : 2);
		++spt.aaou;
	}

    private void createCharsSpace() {
        // Sized by the group count. aaot counts the groups opened so far, and aaot - 1 is the
        // current group's slot.
        if (spt.aaox == null) {
            spt.aaox = new short[kPairCounter];
        }
        ++spt.aaot;
    }

	private void finalizeLigature() {
		// Stores the index of the last entry written as the end of the current group. Nothing
		// happens before the first group. Calling it again for the same group rewrites the same
		// value.
		if (spt.aaot > 0) {
			spt.aaox[spt.aaot - 1] = (short) (spt.aaou - 1);
		}
	}
}
