/*
 * Writes spreadsheet XML pieces and prepares page setup. Static helpers write empty elements that
 * carry one attribute, choose display text for editors and formats in a fixed order of precedence,
 * and weigh or compare fonts. RecordWriter2 copies named print settings and header and footer
 * strings onto a page setup. The names of elements and attributes are built from strings returned
 * by RecordTableEnumerator.b, and each helper passes its own key.
 */
using System.Xml;

partial class SheetXmlWriter {
	/// <summary>
	/// Writes an empty element with no namespace whose only attribute holds value; one keyed string
	/// serves as both the element-name prefix and the attribute name.
	/// </summary>
	private static void WriteValueElement(XmlTextWriter writer, string name, string value) {
		int key = 8;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + name, (string)null);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
		writer.WriteEndElement();
	}

	private static void WriteWrappedValueElement(XmlTextWriter writer, string prefix, string name, string value) {
		int key = 9;
		writer.WriteStartElement(prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + name, (string)null);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Unlike the two helpers above, the caller supplies the attribute name, so the keyed string
	/// appears only inside the element name.
	/// </summary>
	private static void WriteAttributedElement(XmlTextWriter writer, string prefix, string name, string attributeName, string attributeValue) {
		int key = 2;
		writer.WriteStartElement(prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + name, (string)null);
		writer.WriteAttributeString(attributeName, attributeValue);
		writer.WriteEndElement();
	}

	private string ResolveValueText(CellEditor editor) {
		int key = 13;
		// A non-null aicc() always wins; if it is null and aicd() is 0, the keyed string is
		// returned; otherwise, for example when aicd() is 3, the result is GetFunctionName(3).
		if (editor.aicd() == 0 && editor.aicc() == null) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		if (editor.aicc() != null) {
			return editor.aicc();
		}
		return EnumTextConverter2.GetFunctionName(editor.aicd());
	}

	private string ResolveAltText(CellFormat3 format) {
		int key = 10;
		// AutoSize2 is checked before Label, so an auto-sized format ignores its label.
		if (format.AutoSize2()) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		if (format.Label() != null) {
			return format.Label();
		}
		return EnumTextConverter2.GetFunctionName(format.Position2());
	}

	private static int ComputeRankWeight(FontInfo2 font) {
		// Subscript is checked first, so a font that reports both flags gets 30000.
		if (font.IsSubscript()) {
			return 30000;
		}
		if (font.IsSuperscript()) {
			return -25000;
		}
		return 0;
	}

	private static bool IsSameRankedItem(FontInfo2 first, FontInfo2 second) {
		if (first == null) {
			return second == null;
		}
		if (second == null) {
			return true;
		}
		return first.IsFormatEqual(second);
	}
}

class LabelTriple {
	internal string FirstLabel;
	internal string SecondLabel;
	internal string ThirdLabel;
}

class ItemPair {
	internal StyleSettings Header;
	internal ReaderSettings Body;
}

partial class RecordWriter2 {
	internal string Title;
	internal string LookupKey;
	internal bool HasRecords = false;
	internal bool IsEnabled = false;
	internal string[] AttributeValues;
	internal string[] ElementValues;
	internal string[] Names;
	internal string[] Suffixes;

	internal void WriteContents(PageSetup2 pageSetup, WorkbookContext2 context) {
		int key = 12;
		// The default key is stored in LookupKey, so later calls reuse it.
		if (LookupKey == null) {
			LookupKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		// The entry found under LookupKey is cast to PrintSettings and written to the page before
		// any header or footer text.
		PrintSettings settings = (PrintSettings)context.Palette.NameIndex[LookupKey];
		settings.WriteTo(pageSetup);

		if (AttributeValues != null) {
			// Array positions are passed on as indexes, and null or empty entries leave that slot
			// unchanged.
			for (int i = 0; i < AttributeValues.Length; i++) {
				if (!string.IsNullOrEmpty(AttributeValues[i])) {
					pageSetup.SetHeader(i, AttributeValues[i]);
				}
			}
		}

		if (ElementValues != null) {
			for (int i = 0; i < ElementValues.Length; i++) {
				if (!string.IsNullOrEmpty(ElementValues[i])) {
					pageSetup.SetFooter(i, ElementValues[i]);
				}
			}
		}

		// Even-page text needs both flags; without them, odd/even mode is never switched on.
		if (!HasRecords || !IsEnabled) {
			return;
		}

		pageSetup.DifferentOddEven(true);

		if (Names != null) {
			for (int i = 0; i < Names.Length; i++) {
				if (!string.IsNullOrEmpty(Names[i])) {
					pageSetup.SetEvenPageHeader(i, Names[i]);
				}
			}
		}

		if (Suffixes != null) {
			for (int i = 0; i < Suffixes.Length; i++) {
				if (!string.IsNullOrEmpty(Suffixes[i])) {
					pageSetup.SetEvenPageFooter(i, Suffixes[i]);
				}
			}
		}
	}
}
