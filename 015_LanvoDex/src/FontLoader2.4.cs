internal partial class FontLoader2 {
	/// <summary>
	/// Resolves glyphs for the element's font name, saves the canvas state, moves the canvas to the
	/// origin with a font-specific vertical factor, scales by font size and then draws and advances
	/// each glyph. It returns null after drawing every glyph or when lookup fails twice, and
	/// returns the glyph list when a glyph without a shape stops drawing early.
	/// </summary>
	public System.Collections.Generic.IList<LanvoDex.General.Render.Font.PDFGlyph> RenderText(AppearanceWriter writer, TextElement element, PdfGraphicsCanvas canvas, System.Windows.Point origin) {
		System.Collections.Generic.IList<LanvoDex.General.Render.Font.PDFGlyph> glyphs;
		LanvoDex.General.Render.Graphics.WPFGraphicsState state;
		// The horizontal scale is a percentage, so 150 gives 1.5; Abs makes a negative percentage
		// widen text the same way as a positive one.
		float scale = System.Math.Abs(element.GetHorizontalScale() / 100f);
		// Resources is assigned before GetGlyphs, so a Type3 lookup below sees this loader's
		// resources.
		if (FontViewer is LanvoDex.General.Render.Font.Type3Font) {
			((LanvoDex.General.Render.Font.Type3Font)FontViewer).fja = Resources;
		}
		// The normalized name is tried first and the raw name second. If both throw, the font name
		// is reset from fontFamily and fontStyle2, the symbolic flag is cleared and null is
		// returned; the canvas has not been touched yet, so nothing needs restoring.
		try {
			glyphs = FontViewer.GetGlyphs(NormalizeDelimiters(element.GetFontName()));
		} catch (System.ArgumentOutOfRangeException) {
			try {
				glyphs = FontViewer.GetGlyphs(element.GetFontName());
			} catch (System.ArgumentOutOfRangeException) {
				element.SetFontName(DecodeString(fontFamily, fontStyle2));
				SetSymbolic(false);
				return null;
			}
		}
		// Either branch yields the state that ApplyState restores at both exits from the glyph
		// loop.
		if (IsSymbolic()) {
			state = canvas.BeginState(canvas.CurrentMatrix());
		} else {
			state = canvas.CaptureState();
		}
		if (FontViewer is LanvoDex.General.Render.Font.Type1Font) {
			LanvoDex.General.Render.Font.Type1Font type1Font = (LanvoDex.General.Render.Font.Type1Font)FontViewer;
			// Flipping OffsetY's sign for a negative origin.Y makes the product |origin.Y| times
			// OffsetY: origin.Y -2 with OffsetY 0.8 gives 1.6.
			if (origin.Y < 0d) {
				canvas.Translate(origin.X, origin.Y * 1d * -type1Font.fcb.OffsetY);
			} else {
				canvas.Translate(origin.X, origin.Y * 1d * type1Font.fcb.OffsetY);
			}
		} else {
			bool positioned = false;
			// For a Type0 font whose first descendant is a TTFFont, CFF data is preferred over
			// TrueType Ascender plus LineGap; if neither exists, positioned stays false and the
			// descriptor heuristics below decide.
			if (FontViewer is LanvoDex.General.Render.Font.Type0Font) {
				LanvoDex.General.Render.Font.PDFFontViewer[] descendants = ((LanvoDex.General.Render.Font.Type0Font)FontViewer).DescendantFonts;
				if (descendants != null && descendants.Length > 0) {
					LanvoDex.General.Render.Font.TTFFont descendant = descendants[0] as LanvoDex.General.Render.Font.TTFFont;
					float ascent = 1f;
					if (descendant != null && descendant.CffFont != null) {
						// The factor is two CFF-derived values minus the descriptor's CapHeight,
						// divided by a third CFF value.
						ascent = (float)(descendant.CffFont.__nf5ca38f748a1d6eaf726b8a4().__n8527a891e224136950ff32ca() + descendant.CffFont.__nf5ca38f748a1d6eaf726b8a4().__nb17ef6d19c7a5b1ee83b907c() - FontViewer.Descriptor.CapHeight) / (float)descendant.CffFont.__nf5ca38f748a1d6eaf726b8a4().__n3fdba35f04dc8c462986c992();
						positioned = true;
					}
					if (!positioned && descendant != null && descendant.trueTypeFont != null) {
						ascent = descendant.trueTypeFont.Ascender + descendant.trueTypeFont.LineGap;
						positioned = true;
					}
					if (positioned) {
						canvas.Translate(origin.X, origin.Y * ascent);
					}
				}
			}
			if (!positioned) {
				System.Windows.Rect fontBox = FontViewer.Descriptor.FontBBox;
				// The CID rules below need a nonzero FontBBox Y, a non-null first glyph, a Type0
				// font and proportional pitch.
				bool cidMetrics = fontBox.Location.Y != 0d
					&& glyphs.Count > 0
					&& FontViewer is LanvoDex.General.Render.Font.Type0Font
					&& glyphs[0] != null
					&& !FontViewer.Descriptor.IsFixedPitch;
				// Flags must equal 32 exactly (only the PDF Nonsymbolic bit). This branch ignores
				// origin.Y and takes the smaller offset: height 2000, leading 0 and bbox Y -500
				// give min(-1, -0.5) = -1.
				if (cidMetrics
					&& FontViewer.Descriptor.Flags == 32
					&& FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent > 1500
					&& (double)(FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent) == fontBox.Height) {
					canvas.Translate(origin.X, System.Math.Min(-(fontBox.Height / 2d + FontViewer.Descriptor.Leading) / 1000d, (fontBox.Location.Y - FontViewer.Descriptor.Leading) / 1000d));
				} else if (cidMetrics) {
					// The box counts as aligned when its bottom is within 5 units of Descent and
					// it is either taller than 1000 or symbolic (flag 4) and taller than Ascent.
					bool alignedToDescent = System.Math.Abs(fontBox.Y - FontViewer.Descriptor.Descent) < 5d
						&& (fontBox.Height > 1000d || ((FontViewer.Descriptor.Flags & 4) > 0 && fontBox.Height > FontViewer.Descriptor.Ascent));
					if (alignedToDescent) {
						// Height 900, Descent -200 and StemV 80 give 780 / 1000 = 0.78; the next
						// line caps the factor at 1.
						float lineFactor = (float)(fontBox.Height + FontViewer.Descriptor.Descent + FontViewer.Descriptor.StemV) / 1000f;
						lineFactor = System.Math.Min(lineFactor, 1f);
						// A font family equal to the decoded name forces the factor to 1.
						if (FontViewer.Descriptor.FontFamily == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
							lineFactor = 1f;
						}
						canvas.Translate(origin.X, origin.Y * 1d * lineFactor);
					} else if (FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent > fontBox.Height
						&& fontBox.Height < 1000d
						&& (FontViewer.Descriptor.Flags & 4) > 0) {
						// A symbolic box of height 800 gives a factor of 0.8, capped at 1.
						float heightFactor = (float)fontBox.Height / 1000f;
						heightFactor = System.Math.Min(heightFactor, 1f);
						canvas.Translate(origin.X, origin.Y * 1d * heightFactor);
					} else {
						// This fallback matches the descendant TrueType ascent rule and defaults
						// to 1 without one.
						float ascent = 1f;
						LanvoDex.General.Render.Font.PDFFontViewer[] fonts = ((LanvoDex.General.Render.Font.Type0Font)FontViewer).DescendantFonts;
						if (fonts != null && fonts.Length > 0) {
							LanvoDex.General.Render.Font.TTFFont firstFont = fonts[0] as LanvoDex.General.Render.Font.TTFFont;
							if (firstFont != null && firstFont.trueTypeFont != null) {
								ascent = firstFont.trueTypeFont.Ascender + firstFont.trueTypeFont.LineGap;
							}
						}
						canvas.Translate(origin.X, origin.Y * 1d * ascent);
					}
				} else {
					LanvoDex.General.Render.Font.TTFFont trueTypobvoVia = FontViewer as LanvoDex.General.Render.Font.TTFFont;
					// For a TrueType font whose box is shorter than Ascent minus Descent, with
					// Flags exactly 4 and a positive LineGap, the factor is 1 plus LineGap.
					if (trueTypobvoVia != null
						&& fontBox.Height < FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent
						&& FontViewer.Descriptor.Flags == 4
						&& trueTypobvoVia.trueTypeFont != null
						&& trueTypobvoVia.trueTypeFont.LineGap > 0f) {
						canvas.Translate(origin.X, origin.Y * (1f + trueTypobvoVia.trueTypeFont.LineGap));
					} else if (FontViewer is LanvoDex.General.Render.Font.Type1CFont
						&& fontBox.Height < 1000d
						&& fontBox.Height + FontViewer.Descriptor.StemV < 1000d
						&& (FontViewer.Descriptor.Flags == 4 || FontViewer.Descriptor.Descent == 0)) {
						// Height 700 and StemV 80 give a factor of 0.78.
						canvas.Translate(origin.X, (fontBox.Height + FontViewer.Descriptor.StemV) / 1000d * origin.Y);
					} else if (trueTypobvoVia != null) {
						if (trueTypobvoVia.trueTypeFont == null) {
							canvas.Translate(origin.X, origin.Y * 1d);
						} else {
							canvas.Translate(origin.X, origin.Y * (trueTypobvoVia.trueTypeFont.Ascender + trueTypobvoVia.trueTypeFont.LineGap) * 1d);
						}
					} else if (FontViewer is LanvoDex.General.Render.Font.Type1CFont) {
						LanvoDex.General.Render.Font.Type1CFont compactFont = (LanvoDex.General.Render.Font.Type1CFont)FontViewer;
						canvas.Translate(origin.X, origin.Y * compactFont.fei.OffsetY);
					} else {
						canvas.Translate(origin.X, origin.Y * 1d);
					}
				}
			}
		}
		// After this scale one unit equals one em, which is why the spacings below are divided by
		// font size.
		canvas.Scale((double)(element.GetFontSize() * scale), (double)element.GetFontSize());
		foreach (LanvoDex.General.Render.Font.PDFGlyph glyph in glyphs) {
			float advance = (float)glyph.Advance.X;
			// A shapeless glyph ends drawing: later glyphs are not drawn and do not move the
			// cursor.
			if (glyph.Shape == null) {
				canvas.ApplyState(state);
				return glyphs;
			}
			// Pen width 0.005 is in scaled em units, so its device width grows with font size.
			canvas.DrawPath2(new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(element.GetFillColor()), 0.005), glyph.Shape);
			// Size 10 with CharSpacing 1 adds 0.1 em.
			advance += writer.CharSpacing() / element.GetFontSize();
			// Word spacing applies only to the space character.
			if (glyph.Char == ' ') {
				advance += element.GetWordSpacing() / element.GetFontSize();
			}
			canvas.Translate(advance, (double)(float)glyph.Advance.Y);
			// The cursor tracks unscaled units: advance 0.6, size 10 and scale 1.5 add 9.
			element.SetCursorX(element.GetCursorX() + advance * element.GetFontSize() * scale);
		}
		canvas.ApplyState(state);
		return null;
	}
	/// <summary>
	/// Reads and writes the lineSpacing field directly, with no range check.
	/// </summary>
	internal float TextScale {
		get {
			return lineSpacing;
		}
		set {
			lineSpacing = value;
		}
	}
	/// <summary>
	/// Null or empty names are false; otherwise the name is searched for the decoded marker text.
	/// </summary>
	public bool IsSubsetFontName(string fontName) {
		if (string.IsNullOrEmpty(fontName))
			return false;
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			return true;
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8))) {
			return true;
		}
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			return true;
		return false;
	}
	/// <summary>
	/// FileMode.Create overwrites an existing file. Any exception, including one from null data, is
	/// written to the console and yields false.
	/// </summary>
	public bool SaveBytesToFile(string path, byte[] data) {
		System.IO.FileStream stream;
		bool saved;
		try {
			stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			stream.Write(data, 0, data.Length);
			stream.Close();
			saved = true;
		} catch (System.Exception ex) {
			System.Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 2), (object)ex.ToString());
			return false;
		}
		return saved;
	}
}
