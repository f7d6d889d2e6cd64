/*
 * Decodes symbols at an image's candidate finder patterns and appends each decoded result to a
 * candidate collection. Render and CollectRuns do nothing unless the image's flags contain one of
 * two values. CollectRuns builds a PatternDetector from the image and tries every candidate with
 * DecodeCandidate, using up to six attempt indices each. Only if that pass adds nothing does it
 * rerun all candidates through DecodeSampledCandidate. Both decoders reject out-of-range symbols,
 * let the overridable CreateTextPair rewrite the text, replace one character and store four corner
 * points.
 */
using System;
using System.Drawing;
using System.Text;

internal class BarcodeRenderer : spr៌ {
	internal BarcodeCandidates CollectRuns(spr្ image, BarcodeCandidates candidates) {
		bool enabled;
		if ((image.__nd1f2cb680a51d3612e08c2e9() & (CodeTable2)1073741824L) == 0) {
			enabled = (image.__nd1f2cb680a51d3612e08c2e9() & CodeTable2.ᜟ) != 0;
		} else {
			enabled = true;
		}
		if (!enabled) {
			return candidates;
		}
		PatternDetector detector = new PatternDetector(image.ᜆ());
		// The count is taken first because CollectRunsFrom adds to and returns the same
		// collection, so a changed count is the only sign that the first pass decoded something.
		int count = candidates.Count;
		BarcodeCandidates found = CollectRunsFrom(image, detector, candidates);
		if (found.Count == count) {
			return CollectRunsAlternate(image, detector, candidates);
		}
		return found;
	}

	internal BarcodeCandidates CollectRunsFrom(spr្ image, PatternDetector detector, BarcodeCandidates candidates) {
		for (int i = 0; i < detector.CandidateList().Count; i++) {
			// This is checked before each candidate, so when it returns true the remaining
			// candidates are skipped but a started candidate finishes.
			if (image.__nb6eea3cacf391cd8c663cef7()) {
				break;
			}
			// Attempt indices 0 through 5 go into RunInfo.Index. The first non-null result ends
			// this candidate, and an exception only ends the current attempt, so the next index is
			// still tried.
			for (int attempt = 0; attempt <= 5; attempt++) {
				try {
					Barcode2 result = DecodeCandidate((ByteImage)image.ᜆ(), new RunInfo(detector.CandidateList()[i], attempt, image.__na769163371d6adf1b38b6af4(), image.__nd1f2cb680a51d3612e08c2e9()));
					if (result != null) {
						candidates.Add(result);
						break;
					}
				} catch {
				}
			}
		}
		return candidates;
	}

	internal BarcodeCandidates CollectRunsAlternate(spr្ image, PatternDetector detector, BarcodeCandidates candidates) {
		// This mirrors CollectRunsFrom but decodes through DecodeSampledCandidate.
		for (int i = 0; i < detector.CandidateList().Count; i++) {
			if (image.__nb6eea3cacf391cd8c663cef7()) {
				break;
			}
			for (int attempt = 0; attempt <= 5; attempt++) {
				try {
					Barcode2 result = DecodeSampledCandidate((ByteImage)image.ᜆ(), new RunInfo(detector.CandidateList()[i], attempt, image.__na769163371d6adf1b38b6af4(), image.__nd1f2cb680a51d3612e08c2e9()));
					if (result != null) {
						candidates.Add(result);
						break;
					}
				} catch {
				}
			}
		}
		return candidates;
	}

	private Barcode2 DecodeCandidate(ByteImage image, RunInfo info) {
		Evaluation<sprᢼ, Point[], float> evaluation = sprᝊ.ᜀ(image, info.Glyph, info.Index);
		if (evaluation == null) {
			return null;
		}
		sprᢼ symbol = evaluation.ᜀ;
		if (symbol == null) {
			return null;
		}
		Point[] corners = evaluation.ᜁ;
		float angle = evaluation.ᜂ;
		// With the check below, only ᜁ() values 10 through 144 are accepted.
		if (symbol.ᜁ() <= 9) {
			return null;
		}
		if (symbol.ᜁ() >= 145) {
			return null;
		}
		StringBuilder text = spr២.ᜃ(symbol);
		if (text == null) {
			return null;
		}
		bool extended = false;
		// The base CreateTextPair returns the text unchanged with false, so extended stays false
		// unless a subclass overrides it.
		if ((info.Flags & CodeTable2.ᜟ) != 0) {
			ScanResult<string, bool> pair = CreateTextPair(text.ToString());
			text = new StringBuilder(pair.ᜁ());
			extended = pair.ᜀ();
		}
		string replacement = info.Reversed ? "" : GaldeVik.BarCodeFormatException.b("", 15);
		text = text.Replace('è'.ToString(), replacement);
		// Without corners from the evaluation, a rectangle is built from the glyph's atb and atd x
		// values and its atc and ᜃ y values.
		if (corners == null) {
			corners = new Point[4];
			corners[0] = new Point(info.Glyph.atb, info.Glyph.atc);
			corners[1] = new Point(info.Glyph.atd, info.Glyph.atc);
			corners[2] = new Point(info.Glyph.atb, info.Glyph.ᜃ);
			corners[3] = new Point(info.Glyph.atd, info.Glyph.ᜃ);
		}
		// A result built from fewer than four corners carries the text but no points or angle.
		if (corners.Length <= 3) {
			return new Barcode2(text.ToString(), (CodeTable2)1073741824L);
		}
		string value = text.ToString();
		long flags = extended ? 2147483648L : 1073741824L;
		Barcode2 result = new Barcode2(value, (CodeTable2)flags);
		// Points are stored in the order of corners 1, 0, 2, 3.
		result.ᜊ().Clear();
		result.ᜊ().Add(corners[1]);
		result.ᜊ().Add(corners[0]);
		result.ᜊ().Add(corners[2]);
		result.ᜊ().Add(corners[3]);
		// A negative or NaN angle is recomputed from corners 0 and 3, and it is stored only if the
		// new value is non-negative.
		if (!(angle >= 0f)) {
			angle = ComputeSkew(corners[0], corners[3]);
		}
		if (angle >= 0f) {
			result.ᜀ(angle);
		}
		return result;
	}

	private Barcode2 DecodeSampledCandidate(ByteImage image, RunInfo info) {
		sprᣂ.dy sampled = sprᣂ.ᜁ(image, info.Glyph);
		if (sampled == null) {
			return null;
		}
		sprᢼ symbol = sprᝊ.ᜀ(sampled.ᜀ, sampled.ᜂ, info.Index);
		if (symbol == null) {
			return null;
		}
		float angle = sampled.ᜁ;
		if (symbol.ᜁ() <= 9) {
			return null;
		}
		if (symbol.ᜁ() >= 145) {
			return null;
		}
		StringBuilder text = spr២.ᜃ(symbol);
		if (text == null) {
			return null;
		}
		bool extended = false;
		if ((info.Flags & CodeTable2.ᜟ) != 0) {
			ScanResult<string, bool> pair = CreateTextPair(text.ToString());
			text = new StringBuilder(pair.ᜁ());
			extended = pair.ᜀ();
		}
		text = text.Replace('è'.ToString(), info.Reversed ? "" : GaldeVik.BarCodeFormatException.b("", 5));
		Point[] corners = new Point[4];
		corners[0] = new Point(info.Glyph.atb, info.Glyph.atc);
		corners[1] = new Point(info.Glyph.atd, info.Glyph.atc);
		corners[2] = new Point(info.Glyph.atb, info.Glyph.ᜃ);
		corners[3] = new Point(info.Glyph.atd, info.Glyph.ᜃ);
		Barcode2 result = new Barcode2(text.ToString(), (CodeTable2)(extended ? 2147483648L : 1073741824L));
		result.ᜊ().Clear();
		result.ᜊ().Add(corners[1]);
		result.ᜊ().Add(corners[0]);
		result.ᜊ().Add(corners[2]);
		result.ᜊ().Add(corners[3]);
		// The sampled angle is stored unchecked, even if it is negative.
		result.ᜀ(angle);
		return result;
	}

	protected virtual ScanResult<string, bool> CreateTextPair(string text) {
		return new ScanResult<string, bool>(text, false);
	}

	/// <summary>
	/// This uses the law of cosines on a right triangle with its corner at (first.X, second.Y). For
	/// example, (0,0) and (3,4) give sides 4 and 3 and a diagonal of 5. The cosine is -18/-30 =
	/// 0.6, acos gives 53.13 degrees, and the method returns 36.87. Coincident points or a shared X
	/// give NaN, so it returns 0.
	/// </summary>
	private static float ComputeSkew(Point first, Point second) {
		Point corner = new Point(first.X, second.Y);
		float diagonal = (float)Math.Sqrt((double)((first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y)));
		float firstSide = (float)Math.Sqrt((double)((first.X - corner.X) * (first.X - corner.X) + (first.Y - corner.Y) * (first.Y - corner.Y)));
		float secondSide = (float)Math.Sqrt((double)((second.X - corner.X) * (second.X - corner.X) + (second.Y - corner.Y) * (second.Y - corner.Y)));
		float cosine = (firstSide * firstSide - secondSide * secondSide - diagonal * diagonal) / (-2f * secondSide * diagonal);
		float degrees = (float)((float)Math.Acos((double)cosine) * 180f / Math.PI);
		if (!float.IsNaN(degrees)) {
			return 90f - degrees;
		}
		return 0f;
	}

	private BarcodeCandidates CollectRunsFromImage(GrayImage image, BarcodeCandidates candidates) {
		return CollectRuns((spr្)image, candidates);
	}

	internal override void Render(GrayImage image) {
		bool enabled;
		if ((image.__nd1f2cb680a51d3612e08c2e9() & (CodeTable2)1073741824L) != 0) {
			enabled = true;
		} else {
			enabled = (image.__nd1f2cb680a51d3612e08c2e9() & CodeTable2.ᜟ) != 0;
		}
		if (!enabled) {
			return;
		}
		// Results are added to the collection from image.ᝰ(), and the return value is not used.
		CollectRunsFromImage(image, image.ᝰ());
	}

	internal override IFilter Clone() {
		return new BarcodeRenderer();
	}

	private struct RunInfo {
		public readonly FinderPattern Glyph;
		public readonly int Index;
		public readonly CodeTable2 Flags;
		public readonly bool Reversed;

		public RunInfo(FinderPattern glyph, int index, bool reversed, CodeTable2 flags) {
			Glyph = glyph;
			Index = index;
			Reversed = reversed;
			Flags = flags;
		}
	}
}
