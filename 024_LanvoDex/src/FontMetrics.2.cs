/*
 * Answers font metric queries for a FontFile3 by reading its sub-tables (asxg, asxm, asxn, asxp,
 * asxu) on each call, with a fallback value when a sub-table is null. Advance widths index the
 * asxn() metric list by ElementIdentity.Value. Kerning comes from this object's own pairs or else
 * from asxp(). The bounding box and the font matrix are built on first use and cached, each under
 * its own lock. Setters hand their values to the sub-tables and do nothing when the sub-table is
 * absent.
 */
using System;

internal class FontMetrics : FontMetricsBase, IFontMetrics2 {
	private FontFile3 font;
	private BoundingBox boundingBox;
	private BindingOptions fontMatrix;
	[Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
	private CharacterMap cmap;
	private object boundingBoxLock = new object();
	private object fontMatrixLock = new object();

	public FontMetrics(FontFile3 font) {
		this.font = font;
		// Only the first map returned by wke(3, 1) is kept; if there is none, cmap stays null and
		// GetGlyphWidth2 returns 0 for every character.
		if (font != null && font.asxl() != null) {
			CharacterMap[] maps = font.asxl().wke(3, 1);
			if (maps != null && maps.Length > 0) {
				cmap = maps[0];
			}
		}
	}

	[Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
	internal double GetGlyphWidth2(char c) {
		if (cmap == null || c == 0) {
			return 0d;
		}
		int glyphId = cmap.ixj(c);
		// The glyph id is clamped to the last metric, so any id past the end gets the last entry's
		// width. Dividing by amvh() gives a fraction of the em: an advance of 500 with amvh() of
		// 1000 yields 0.5.
		HMetricsTable.LongHorMetric metric = font.asxn().Metrics[Math.Min(glyphId, font.asxn().Metrics.Count - 1)];
		return (double)metric.AdvanceWidth / (double)font.asxg().amvh();
	}

	public override double GetAdvanceWidth(ComparableElement element) {
		ElementIdentity identity = element as ElementIdentity;
		// Elements that are not ElementIdentity go to the base implementation.
		if (!ElementIdentity.IsNotEqualTo(identity, null)) {
			return base.__n0b918943df0962bc7a1824c0(element);
		}
		// A single metric entry supplies the width of every glyph. Unlike GetGlyphWidth2, the
		// results here are raw font units, not divided by UnitsPerEm.
		if (font.asxn().Metrics.Count == 1) {
			return font.asxn().Metrics[0].AdvanceWidth;
		}
		// Ids beyond the last metric get asxm().ahbx() rather than a list entry.
		if (identity.Value > font.asxn().Metrics.Count - 1) {
			return font.asxm().ahbx();
		}
		return font.asxn().Metrics[identity.Value].AdvanceWidth;
	}

	public override double Ascender {
		get {
			if (font.asxm() != null) {
				return font.asxm().ahby();
			}
			return 0d;
		}
		set {
			if (font.asxm() != null) {
				// The cast to short drops any fraction, so 12.9 is stored as 12.
				font.asxm().ahby((short)value);
			}
		}
	}

	public override double Descender {
		get {
			if (font.asxm() != null) {
				return font.asxm().ahbz();
			}
			return 0d;
		}
		set {
			if (font.asxm() != null) {
				font.asxm().ahbw((short)value);
			}
		}
	}

	public override double CapHeight {
		get {
			if (font.asxm() != null) {
				return font.asxm().ahbw();
			}
			return 0d;
		}
	}

	public override double MinLeftSideBearing {
		get {
			if (font.asxu() != null) {
				return font.asxu().adib();
			}
			// Without asxu(), the value is computed by the base class.
			return __nb17ef6d19c7a5b1ee83b907c();
		}
	}

	public override double MinRightSideBearing {
		get {
			if (font.asxu() != null) {
				return font.asxu().adic();
			}
			return __n4ec9599fc203d176a301536c();
		}
	}

	public override double MinWidth {
		get {
			if (font.asxu() != null) {
				return font.asxu().adia();
			}
			return __nb17ef6d19c7a5b1ee83b907c();
		}
	}

	public override BoundingBox BoundingBox {
		get {
			// Double-checked locking: the lock is taken only while the cache is empty, and the
			// second check keeps two racing threads from both building it. Once built, the box is
			// not recomputed even if the asxg() values change later.
			if (boundingBox == null) {
				lock (boundingBoxLock) {
					if (boundingBox == null) {
						if (font.asxg() == null) {
							boundingBox = new BoundingBox(0d, 0d, 0d, 0d);
						} else {
							boundingBox = new BoundingBox((double)font.asxg().amvk(), (double)font.asxg().amvl(), (double)font.asxg().amvm(), (double)font.asxg().amvn());
						}
					}
				}
			}
			return boundingBox;
		}
	}

	public override BindingOptions FontMatrix {
		get {
			if (fontMatrix == null) {
				lock (fontMatrixLock) {
					if (fontMatrix == null) {
						double[] matrix = new double[6];
						// Only the two scale entries are set, each to the reciprocal of
						// __n3fdba35f04dc8c462986c992(); the other four stay 0. A result of 2048
						// gives [1/2048, 0, 0, 1/2048, 0, 0].
						matrix[0] = 1d / __n3fdba35f04dc8c462986c992();
						matrix[3] = 1d / __n3fdba35f04dc8c462986c992();
						fontMatrix = new BindingOptions(matrix);
					}
				}
			}
			return fontMatrix;
		}
	}

	public override double GetKerning(ComparableElement first, ComparableElement second) {
		// Pairs held by this object take precedence over the kerning data in asxp().
		if (oji.Count > 0) {
			return base.__n4a44dc15364204a80fe80e90(first, second);
		}
		if (font.asxp() == null || font.asxp().ahbf().oji.Count <= 0) {
			return 0d;
		}
		return font.asxp().ahbf().__n4a44dc15364204a80fe80e90(first, second);
	}

	public override uint UnitsPerEm {
		get {
			if (font.asxg() == null) {
				// Falls back to 1000 units when asxg() is null; the setter is then ignored.
				return 1000u;
			}
			return font.asxg().amvh();
		}
		set {
			if (font.asxg() != null) {
				font.asxg().amvg(value);
			}
		}
	}

	public override int GetElementHashCode(ComparableElement element) {
		ElementIdentity identity = element as ElementIdentity;
		if (ElementIdentity.IsNotEqualTo(identity, null)) {
			// Identities with equal Value hash alike, whatever object instance carries them.
			return identity.Value.GetHashCode();
		}
		return element.GetHashCode();
	}
}
