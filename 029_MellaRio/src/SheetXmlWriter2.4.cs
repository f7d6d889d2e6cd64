/*
 * Serialises a cell's regions and its comment as nested XML elements through the supplied writer.
 * WriteRowContent walks the cell's validation list and writes one element per item that has
 * attributes, covering margins, text or font, value, link, label and style flags. It then writes
 * either the comment block or a single stand-alone element, and finally an optional extension
 * wrapper. WriteMarginElement and WriteStyledElement are shared by both the region path and the
 * comment path.
 */
using System.Xml;

internal partial class SheetXmlWriter2 {
	/// <summary>
	/// Recomputes the cached offsets only when the attributes are dirty, then writes each one
	/// divided by 4000; for example, offsetX 12000 with left 4000 caches 8000 and writes 2.
	/// </summary>
	private void WriteMarginElement(System.Xml.XmlTextWriter writer, AttributeSet attrs, int mode) {
		writer.WriteStartElement("");
		writer.WriteStartElement("");
		if (attrs.IsDirty()) {
			if (!attrs.IsReady()) {
				// The context is refreshed first so that the offsets read below are current.
				attrs.GetContext().Refresh(false, false);
			}
			attrs.SetCachedIndex(attrs.GetOffsetX() - attrs.GetLeft());
			attrs.SetCachedOffset(attrs.GetOffsetY() - attrs.GetTop());
		}
		WriteAttributeElement(writer, "", CellTokenMapper.ToInvariantString(attrs.GetCachedIndex() / 4000d));
		WriteAttributeElement(writer, "", CellTokenMapper.ToInvariantString(attrs.GetCachedOffset() / 4000d));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteRowContent(System.Xml.XmlTextWriter writer, SheetCell cell) {
		// Nothing is written at all, not even the outer element.
		if (!this.HasItems(cell)) {
			return;
		}
		TokenKind3 kind = cell.CellValue().aicc();
		AttributeSet comment = cell.CommentsOrNull();
		writer.WriteStartElement("");
		if (cell.ExistingValidation() != null) {
			NodeList regions = cell.Validation();
			for (int index = 0; index < regions.ItemCount(); index++) {
				SeriesPoint region = regions.ItemAt(index);
				AttributeSet regionAttrs = region.ytt();
				// Skipped items produce no element; items whose attributes the comment matches
				// through abkt are left out here.
				if (regionAttrs == null || (comment != null && comment.abkt(regionAttrs))) {
					continue;
				}
				writer.WriteStartElement("");
				WriteQualifiedElement(writer, "", "", CellTokenMapper.ToInvariantString(region.yso));
				// In this case the item's element holds only its index and one empty child, and
				// the rest of the loop body is skipped.
				if (regionAttrs.abko() || !regionAttrs.abml()) {
					writer.WriteElementString("", "");
					writer.WriteEndElement();
					continue;
				}
				if (!regionAttrs.IsPrimary() || regionAttrs.IsDirty()) {
					this.WriteMarginElement(writer, regionAttrs, 1);
				}
				// Text takes precedence over font. Otherwise a font is written only when there is
				// no comment, the fonts differ, abkw is nonzero, or abme holds with a SeriesPoint
				// owner.
				if (regionAttrs.GetText() != null && regionAttrs.GetText().Length > 0) {
					this.WriteField(writer, regionAttrs);
				} else if (comment == null || !AreEquivalentValues(comment.able(), regionAttrs.able()) || regionAttrs.abkw() != 0 || (regionAttrs.abme() && regionAttrs.ablv() is SeriesPoint)) {
					FontFormat font = regionAttrs.ResolveContent();
					// BuildContent is only a fallback for when nothing resolves and abkw is set.
					if (font == null && regionAttrs.abkw() != 0) {
						font = regionAttrs.BuildContent();
					}
					this.WriteElementNode(writer, font, false, regionAttrs.abkw(), regionAttrs);
				}
				if (regionAttrs.abme()) {
					writer.WriteStartElement("");
					string text = this.GetStringValue(regionAttrs);
					writer.WriteAttributeString("", text);
					if (regionAttrs.IsDefault) {
						writer.WriteAttributeString("", "");
					}
					writer.WriteEndElement();
				}
				bool written = this.WriteExtensionLink(writer, regionAttrs.GetSubscription());
				// A bare element stands in for the link when none was written but abkw is set.
				if (!written && regionAttrs.abkw() != 0) {
					writer.WriteElementString("", null);
				}
				bool hasText = false;
				// Whether a label was written is passed on, so that WriteStyledElement emits its
				// true-valued flags.
				if (!regionAttrs.abkl && regionAttrs.ablx() != RecordKind3.Inherited) {
					string label = CellTokenMapper.ToDisplayName(regionAttrs.ablx(), kind);
					if (label != null) {
						hasText = true;
						WriteQualifiedElement(writer, "", "", label);
					}
				}
				this.WriteStyledElement(writer, regionAttrs, true, hasText);
				writer.WriteEndElement();
			}
		}
		if (comment != null) {
			writer.WriteStartElement("");
			string text = this.GetStringValue(comment);
			writer.WriteAttributeString("", text);
			if (comment.abma()) {
				writer.WriteAttributeString("", "");
			} else {
				writer.WriteAttributeString("", "");
			}
			writer.WriteEndElement();
			this.WriteExtensionLink(writer, comment.GetSubscription());
			if (!AreEquivalentValues(chart.Filter().ResolveContent(), comment.able()) || comment.abkw() != 0) {
				FontFormat font = comment.ResolveContent();
				// Unlike the region path, a nonzero abkw replaces the resolved font here, even
				// when one exists.
				if (comment.abkw() != 0) {
					font = comment.BuildContent();
				}
				this.WriteElementNode(writer, font, false, comment.abkw(), comment);
			}
			if (!comment.abkl) {
				string label = CellTokenMapper.ToDisplayName(comment.ablx(), kind);
				if (label != null) {
					WriteQualifiedElement(writer, "", "", label);
				}
			}
			this.WriteStyledElement(writer, comment, false, false);
			if (!comment.abmk()) {
				WriteQualifiedElement(writer, "", "", "");
			}
		} else {
			WriteQualifiedElement(writer, "", "", "");
		}
		// The wrapper is written only when aidk is non-null, although its link comes from aich.
		if (cell.CellValue().aidk() != null) {
			writer.WriteStartElement("");
			this.WriteExtensionLink(writer, cell.CellValue().aich());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private bool HasPopulatedItems(NodeList items) {
		// Returns true at the first item that has attributes; an empty list returns false.
		for (int index = 0; index < items.ItemCount(); index++) {
			SeriesPoint region = items.ItemAt(index);
			if (region.ytt() != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes style flags either in full or only where they are true, then appends the display-name
	/// element, if any, last.
	/// </summary>
	private void WriteStyledElement(System.Xml.XmlTextWriter writer, AttributeSet attrs, bool isRegion, bool hasText) {
		string value = null;
		if (attrs.abmg() && attrs.abkn() != 0) {
			value = CellTokenMapper.ToDisplayName(attrs.abkn());
			// For regions, having a display name turns on hasText, so the selective branches below
			// then fire.
			if (isRegion) {
				hasText = true;
			}
		}
		// When abkj is set or the attributes are dirty, all five flags are written with either
		// value; otherwise, with hasText, only the true ones are written.
		if (attrs.abkj || attrs.IsDirty()) {
			WriteAttributeElement(writer, "", attrs.ablw() ? "" : "");
			WriteAttributeElement(writer, "", attrs.ablj() ? "" : "");
			WriteAttributeElement(writer, "", attrs.ablq() ? "" : "");
			WriteAttributeElement(writer, "", attrs.abkr() ? "" : "");
			WriteAttributeElement(writer, "", attrs.abli() ? "" : "");
		} else if (hasText) {
			if (attrs.ablj()) {
				WriteAttributeElement(writer, "", "");
			}
			if (attrs.ablq()) {
				WriteAttributeElement(writer, "", "");
			}
			if (attrs.abkr()) {
				WriteAttributeElement(writer, "", "");
			}
			if (attrs.abli()) {
				WriteAttributeElement(writer, "", "");
			}
		}
		// Border, format and filter kinds get the printed and abln flags, while every other kind
		// gets a single fixed element.
		if (SegmentCollection2.IsBorderKind(attrs.ablf()) || SegmentCollection2.IsFormatKind(attrs.ablf()) || SegmentCollection2.IsFilterKind(attrs.ablf())) {
			if (attrs.abmh()) {
				WriteAttributeElement(writer, "", ((SheetCell)attrs.ablv()).IsPrinted() ? "" : "");
			}
			if (attrs.abkj) {
				WriteAttributeElement(writer, "", attrs.abln() ? "" : "");
			} else if (hasText && attrs.abln()) {
				WriteAttributeElement(writer, "", "");
			}
		} else if (attrs.abkj) {
			WriteAttributeElement(writer, "", "");
		} else if (hasText) {
			WriteAttributeElement(writer, "", "");
		}
		if (value != null) {
			writer.WriteElementString("", value);
		}
	}
}
