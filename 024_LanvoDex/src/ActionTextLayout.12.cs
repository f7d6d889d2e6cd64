/*
 * Lays out text one glyph at a time from a font entry held in PageInfoByName. LayoutNode walks the
 * trimmed text and advances an x position by each character's width. It hands each glyph's path
 * data to WriteChildNode, which builds a fresh attribute table and passes it to
 * ProcessDocumentActions. A line for underline, overline or strikeout is drawn after the glyphs.
 * RegisterEntry builds and caches a font entry before LayoutNode runs, LayoutSiblings places one
 * aliased glyph and grows accumulatedIndent, and MeasureOffsets seeds lastX and lastY.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class ActionTextLayout {
	/// <summary>
	/// A_5 and A_6 are the start x and baseline y. num5 keeps the start x for the decoration line,
	/// while num3 moves along.
	/// </summary>
	internal void LayoutNode(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, string A_3, ActionStyle A_4, float A_5, float A_6) {
		char ch;
		float num;
		float num2;
		ActionDictionary spr;
		string content;
		float num3;
		float num4;
		float num5;
		ActionEntry spr2;
		string text;
		int num6;

		content = A_0.Text.Trim();
		num3 = A_5;
		num4 = A_6;
		num5 = num3;
		spr2 = (ActionEntry)PageInfoByName[A_3];
		text = content;
		for (num6 = 0; num6 < text.Length; num6 += 1) {
			ch = text[num6];
			num = A_4.FontSize;
			// A space is not measured and advances by half the font size, so at size 12 it moves 6
			// units.
			if (ch == ' ') {
				num = A_4.FontSize / 2f;
			} else {
				num = MeasureGlyph(ch, A_4);
			}
			num2 = 1f;
			// The glyph scale is font size over units per em, so 12 over 1000 gives 0.012. Empty
			// units leave the scale at 1, and non-numeric text makes Convert.ToDecimal throw.
			if (!string.IsNullOrEmpty(spr2.UnitsPerEm)) {
				num2 = A_4.FontSize / ((float)Convert.ToDecimal(spr2.UnitsPerEm));
			}
			// A character with no entry of its own falls back to a default entry in GlyphsByChar.
			if (spr2.GlyphsByChar.ContainsKey("" + ch)) {
				this.WriteChildNode(A_0, spr2.GlyphsByChar["" + ch].ToString(), num2, num3, num4, A_1, A_2, true);
			} else {
				this.WriteChildNode(A_0, spr2.GlyphsByChar[""].ToString(), num2, num3, num4, A_1, A_2, true);
			}
			// num3 places the next glyph, and lastX grows in step so the decoration width can be
			// read from it afterwards.
			num3 = num3 + num;
			this.lastX = this.lastX + num;
		}
		if (A_4.Underline || A_4.Overline || A_4.Strikeout) {
			spr = new ActionDictionary("", new Hashtable(), null);
			spr.Attributes.Add("", "");
			if (A_0.Attributes.ContainsKey("")) {
				spr.Attributes.Add("", A_0.Attributes[""].ToString());
			} else {
				spr.Attributes.Add("", "");
			}
			spr.Attributes.Add("", num5.ToString());
			// Only one line is drawn, with underline taking precedence over overline and overline
			// over strikeout. At size 14 an underline sits 1.4 below the baseline, and the line is
			// 1 unit thick (14/14). These values use the current culture's ToString.
			if (A_4.Underline) {
				spr.Attributes.Add("", (A_6 + A_4.FontSize / 10f).ToString());
			} else if (A_4.Overline) {
				spr.Attributes.Add("", (A_6 - A_4.FontSize * 0.8f).ToString());
			} else if (A_4.Strikeout) {
				spr.Attributes.Add("", (A_6 - A_4.FontSize / 3f).ToString());
			}
			// The width is lastX minus the start x, which matches the text only if lastX equalled
			// A_5 when the call began.
			spr.Attributes.Add("", (this.lastX - A_5).ToString());
			spr.Attributes.Add("", (A_4.FontSize / 14f).ToString());
			if (A_0.Attributes.ContainsKey("")) {
				spr.Attributes.Add("", A_0.Attributes[""].ToString());
			}
			this.DrawAnnotationAppearance(spr, A_1, A_2, true);
		}
	}

	/// <summary>
	/// Positions and scale are written with the invariant culture so the decimal separator is
	/// always a period. A parent length, when present, is added negated.
	/// </summary>
	private void WriteChildNode(ActionDictionary A_0, string A_1, float A_2, float A_3, float A_4, RenderContext3 A_5, SizeF A_6, bool A_7) {
		IDictionaryEnumerator enumerator;
		string str;
		float num;

		Hashtable hashtable = new Hashtable();
		hashtable.Add("", A_1);
		str = "";
		if (A_0.Attributes.ContainsKey("")) {
			str = str + A_0.Attributes[""];
		}
		string str2 = str;
		str = str2 + "" + Convert.ToString(A_3, CultureInfo.InvariantCulture) + "" + Convert.ToString(A_4, CultureInfo.InvariantCulture) + "";
		if (A_0.Attributes.ContainsKey("")) {
			str = str + "" + A_0.Attributes[""].ToString() + "";
		}
		str = str + "" + Convert.ToString(A_2, CultureInfo.InvariantCulture) + "";
		if (A_7) {
			str = str + "";
		}
		str = str + Convert.ToString(A_2, CultureInfo.InvariantCulture) + "";
		if (A_0.Parent.Attributes.ContainsKey("")) {
			num = this.ParseLength(A_0.Parent.Attributes[""].ToString(), "", A_0);
			str = str + "" + (-num) + "";
		}
		hashtable.Add("", str);
		// Keys the table already holds are skipped, so the values built above take precedence over
		// the node's own.
		enumerator = A_0.Attributes.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
				if (!hashtable.ContainsKey(entry.Key.ToString()) && entry.Key.ToString() != "") {
					hashtable.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
				}
			}
		} finally {
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		ActionDictionary childNode = new ActionDictionary("", hashtable, null);
		ProcessDocumentActions(childNode, A_5, A_6, true);
	}

	/// <summary>
	/// Returns with nothing drawn if the font or the alias is unknown. Any exception is swallowed,
	/// so a failed lookup also draws nothing.
	/// </summary>
	internal void LayoutSiblings(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2) {
		string str;
		ActionEntry spr;
		string text;
		float num;
		float num2;
		float num3;
		float num4;
		string str2;

		try {
			str = "";
			if (A_0.Attributes.ContainsKey("")) {
				str = A_0.Attributes[""].ToString();
			}
			if (!PageInfoByName.ContainsKey(str)) {
				return;
			}
			spr = (ActionEntry)PageInfoByName[str];
			text = A_0.Attributes[""].ToString();
			if (text.StartsWith("")) {
				text = text.Remove(0, 1);
			}
			if (!AliasMap.ContainsKey(text)) {
				return;
			}
			// The size defaults to baseHeight. The size and both offsets can each be overridden by
			// an attribute on the parent node.
			num = this.baseHeight;
			num2 = 0f;
			num3 = 0f;
			if (A_0.GetParentNode().Attributes.ContainsKey("")) {
				num2 = this.ParseLength(A_0.GetParentNode().Attributes[""].ToString(), "", A_0);
			}
			if (A_0.GetParentNode().Attributes.ContainsKey("")) {
				num3 = this.ParseLength(A_0.GetParentNode().Attributes[""].ToString(), "", A_0);
			}
			if (A_0.GetParentNode().Attributes.ContainsKey("")) {
				num = this.ParseLength(A_0.GetParentNode().Attributes[""].ToString(), "", A_0);
			}
			num4 = num / ((float)Convert.ToDecimal(spr.UnitsPerEm));
			str2 = spr.GlyphsByName[AliasMap[text].ToString()].ToString();
			this.WriteChildNode(A_0, str2, num4, num2 + this.accumulatedIndent, num3, A_1, A_2, true);
			// Each placed glyph pushes the next one right by 0.7 of the size, so a size of 20 adds
			// 14.
			this.accumulatedIndent = this.accumulatedIndent + num * 0.7f;
		} catch (Exception) {
		}
	}

	/// <summary>
	/// The font entry is built from a MetricsTable only on first use and then reused. Only
	/// FontEntry values are taken, and the first path seen for each Unicode key is kept.
	/// </summary>
	private void RegisterEntry(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, ActionStyle A_3, float A_4, float A_5) {
		FontEntry spr;
		ActionEntry spr2;
		IDictionaryEnumerator enumerator;

		string fontName = "";
		A_3.FontName = fontName;
		if (!PageInfoByName.ContainsKey(fontName)) {
			spr2 = new ActionEntry();
			MetricsTable metricsTable = new MetricsTable();
			spr2.Name = fontName;
			spr2.UnitsPerEm = metricsTable.UnitsPerEm.ToString();
			enumerator = metricsTable.Glyphs.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
					if (entry.Value != null) {
						if (entry.Value is FontEntry) {
							spr = (FontEntry)entry.Value;
							if (!spr2.GlyphsByChar.ContainsKey(spr.Unicode)) {
								spr2.GlyphsByChar.Add(spr.Unicode, spr.PathData);
							}
						}
					}
				}
			} finally {
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			PageInfoByName.Add(spr2.Name, spr2);
		}
		this.LayoutNode(A_0, A_1, A_2, fontName, A_3, A_4, A_5);
	}

	/// <summary>
	/// Each coordinate is a base value, or 0 when absent, plus an optional offset.
	/// </summary>
	internal void MeasureOffsets(ActionDictionary A_0, SizeF A_1) {
		if (A_0.Attributes.ContainsKey("")) {
			lastX = this.ParseLength(A_0.Attributes[""].ToString(), "", A_0);
		} else {
			lastX = 0f;
		}
		if (A_0.Attributes.ContainsKey("")) {
			lastX = lastX + this.ParseLength(A_0.Attributes[""].ToString(), "", A_0);
		}
		if (A_0.Attributes.ContainsKey("")) {
			lastY = this.ParseLength(A_0.Attributes[""].ToString(), "", A_0);
		} else {
			lastY = 0f;
		}
		if (A_0.Attributes.ContainsKey("")) {
			lastY = lastY + this.ParseLength(A_0.Attributes[""].ToString(), "", A_0);
		}
	}
}
