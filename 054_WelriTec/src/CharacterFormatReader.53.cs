/*
 * Partial methods of a reader that take attributes from the current XML element and apply them to
 * section properties or to document-wide note options. Each method reads one or more attributes
 * through namespaceUris and maps the recognised string values onto library enum or numeric
 * settings; values it does not recognise leave settings unchanged. When hasRevisionSection is set,
 * the section methods write into the original format held by the section's FormatRevision instead
 * of the live SectPr, and every section method makes that same choice. ReadTextDirection fills a
 * shared lookup map the first time it is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class CharacterFormatReader : System.IDisposable {
	/// <summary>
	/// Sets footnote or endnote restart rules from the "w-rsidR" attribute. When inSection is true
	/// they go on the last section, otherwise on the document-wide options; a missing or empty
	/// attribute changes nothing.
	/// </summary>
	private void ReadNoteRestart(System.Xml.XmlReader reader, bool isFootnote, bool inSection) {
		// Stays null when inSection is false; it is only dereferenced on the inSection branches.
		SectionProperties sectionProperties = null;
		WelriTec.FootnoteRestartRule rule;
		string value = reader.GetAttribute("w-rsidR", namespaceUris["w-rsidR"]);
		if (string.IsNullOrEmpty(value)) {
			return;
		}
		if (inSection) {
			if (hasRevisionSection) {
				sectionProperties = document.LastSection.SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
			} else {
				sectionProperties = document.LastSection.SectPr;
			}
		}
		// This value always sets the footnote options to RestartPage, whatever isFootnote says,
		// and returns before the shared rule mapping below.
		if (value == "w-ftnRestart") {
			if (inSection) {
				sectionProperties.GetFootnoteOptions().SetRestartRule(WelriTec.FootnoteRestartRule.RestartPage);
			} else {
				document.FootnoteOptions.SetRestartRule(WelriTec.FootnoteRestartRule.RestartPage);
			}
			return;
		}
		// For example, "w-endnNumRestart" with isFootnote false and inSection true gives the last
		// section's endnote options RestartSection; any other unlisted value returns with no
		// change.
		if (value == "w-endnNumRestart") {
			rule = WelriTec.FootnoteRestartRule.RestartSection;
		} else if (value == "w-ftnNumRestart") {
			rule = WelriTec.FootnoteRestartRule.DoNotRestart;
		} else {
			return;
		}
		if (isFootnote) {
			if (inSection) {
				sectionProperties.GetFootnoteOptions().SetRestartRule(rule);
			} else {
				document.FootnoteOptions.SetRestartRule(rule);
			}
		} else {
			if (inSection) {
				sectionProperties.GetEndnoteOptions().SetRestartRule(rule);
			} else {
				document.EndnoteOptions.SetRestartRule(rule);
			}
		}
	}

	/// <summary>
	/// Applies page number style and starting page number to the given section from "w-numFmt" and
	/// "w-start"; a format outside the five listed cases leaves the style as it was.
	/// </summary>
	private void ReadPageNumbering(System.Xml.XmlReader reader, WelriTec.Section section) {
		SectionProperties sectionProperties;
		string format, start;
		if (hasRevisionSection) {
			sectionProperties = section.SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
		} else {
			sectionProperties = section.SectPr;
		}
		format = reader.GetAttribute("w-numFmt", namespaceUris["w-numFmt"]);
		if (format != null && format != string.Empty) {
			switch (format) {
			case "decimal":
				sectionProperties.SetPageNumberStyle(WelriTec.Documents.PageNumberStyle.Arabic);
				break;
			case "lowerRoman":
				sectionProperties.SetPageNumberStyle(WelriTec.Documents.PageNumberStyle.RomanLower);
				break;
			case "upperRoman":
				sectionProperties.SetPageNumberStyle(WelriTec.Documents.PageNumberStyle.RomanUpper);
				break;
			case "lowerLetter":
				sectionProperties.SetPageNumberStyle(WelriTec.Documents.PageNumberStyle.LetterLower);
				break;
			case "upperLetter":
				sectionProperties.SetPageNumberStyle(WelriTec.Documents.PageNumberStyle.LetterUpper);
				break;
			}
		}
		start = reader.GetAttribute("w-start", namespaceUris["w-start"]);
		// A start value turns restart on and stores the parsed number; int.Parse uses the current
		// culture here and throws FormatException on non-numeric text.
		if (start != null && start != string.Empty) {
			sectionProperties.SetRestartPageNumbering(true);
			sectionProperties.SetPageStartingNumber(int.Parse(start));
		}
	}

	/// <summary>
	/// Maps "w-val" to a section text direction, first turning the string into an index through
	/// LookupTables.TextDirectionMap.
	/// </summary>
	private void ReadTextDirection(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner) {
		SectionProperties sectionProperties;
		string value = reader.GetAttribute("w-val", namespaceUris["w-val"]);
		if (string.IsNullOrEmpty(value)) {
			return;
		}
		if (hasRevisionSection) {
			sectionProperties = (owner as WelriTec.Section).SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
		} else {
			sectionProperties = (owner as WelriTec.Section).SectPr;
		}
		// The map is built once and kept on the static LookupTables, so later calls reuse it.
		if (LookupTables.TextDirectionMap == null) {
			System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(6);
			map.Add("lrTb", 0);
			map.Add("tbRl", 1);
			map.Add("rlTb", 2);
			map.Add("tbLrV", 3);
			map.Add("lrTbV", 4);
			map.Add("tbRlV", 5);
			LookupTables.TextDirectionMap = map;
		}
		int index;
		// For example, "rlTb" gives index 2 and RightToLeft. Index 5 ("tbRlV") has no case, so it
		// falls through to the TopToBottom default below, as does any unknown string.
		if (LookupTables.TextDirectionMap.TryGetValue(value, out index)) {
			switch (index) {
			case 0:
				sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.LeftToRight);
				return;
			case 1:
				sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.TopToBottomRotated);
				return;
			case 2:
				sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.RightToLeft);
				return;
			case 3:
				sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.RightToLeftRotated);
				return;
			case 4:
				sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.LeftToRightRotated);
				return;
			}
		}
		sectionProperties.SetTextDirection(WelriTec.Documents.TextDirection.TopToBottom);
	}

	/// <summary>
	/// Marks the section's page setup as having line numbering before any attribute is read, so an
	/// element with no attributes still turns numbering on.
	/// </summary>
	private void ReadLineNumbering(System.Xml.XmlReader reader, WelriTec.Section section) {
		SectionProperties sectionProperties;
		string value;
		float distance;
		WelriTec.PageSetup pageSetup = section.PageSetup;
		pageSetup.HasLineNumbering = true;
		if (hasRevisionSection) {
			sectionProperties = section.SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
		} else {
			sectionProperties = section.SectPr;
		}
		value = reader.GetAttribute("w-countBy", namespaceUris["w-countBy"]);
		if (value != null) {
			// Counts are parsed with the invariant culture; non-integer text throws
			// FormatException.
			sectionProperties.SetLineNumberingStep(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}
		value = reader.GetAttribute("w-start", namespaceUris["w-start"]);
		if (value != null) {
			// The stored start value is one more than the attribute, so a "w-start" of 0 becomes
			// 1.
			sectionProperties.SetLineNumberingStartValue(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1);
		}
		distance = ReadTwipsAttribute(reader, "w-distance", namespaceUris["w-distance"]);
		// A result of float.MaxValue from ReadTwipsAttribute is treated as no value and leaves the
		// distance untouched.
		if (distance != float.MaxValue) {
			sectionProperties.SetLineNumberingDistance(distance);
		}
		value = reader.GetAttribute("w-restart", namespaceUris["w-restart"]);
		if (value == null) {
			return;
		}
		// Values other than the three listed leave the restart mode unchanged.
		if (value == "start") {
			sectionProperties.SetLineNumberingRestartMode(WelriTec.LineNumberingRestartMode.RestartPage);
		} else if (value == "newSection") {
			sectionProperties.SetLineNumberingRestartMode(WelriTec.LineNumberingRestartMode.RestartSection);
		} else if (value == "continuous") {
			sectionProperties.SetLineNumberingRestartMode(WelriTec.LineNumberingRestartMode.Continuous);
		}
	}

	/// <summary>
	/// Sets vertical page alignment from "w-val"; a missing or unlisted value changes nothing.
	/// </summary>
	private void ReadVerticalAlignment(System.Xml.XmlReader reader, WelriTec.Section section) {
		SectionProperties sectionProperties;
		string value;
		if (hasRevisionSection) {
			sectionProperties = section.SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
		} else {
			sectionProperties = section.SectPr;
		}
		value = reader.GetAttribute("w-val", namespaceUris["w-val"]);
		if (value == null) {
			return;
		}
		switch (value) {
		case "top":
			sectionProperties.SetVerticalAlignment(WelriTec.Documents.PageAlignment.Top);
			return;
		case "middle":
			sectionProperties.SetVerticalAlignment(WelriTec.Documents.PageAlignment.Middle);
			return;
		case "justify":
			sectionProperties.SetVerticalAlignment(WelriTec.Documents.PageAlignment.Justified);
			return;
		case "bottom":
			sectionProperties.SetVerticalAlignment(WelriTec.Documents.PageAlignment.Bottom);
			return;
		}
	}

	/// <summary>
	/// Line pitch gates the whole element: without it, grid type and character spacing are not read
	/// either.
	/// </summary>
	private void ReadDocumentGrid(System.Xml.XmlReader reader, WelriTec.Section section) {
		SectionProperties sectionProperties;
		string type;
		float charSpace;
		float linePitch = ReadTwipsAttribute(reader, "w-linePitch", namespaceUris["w-linePitch"]);
		if (linePitch == float.MaxValue) {
			return;
		}
		if (hasRevisionSection) {
			sectionProperties = section.SectPr.FormatRevision.GetOriginalFormat() as SectionProperties;
		} else {
			sectionProperties = section.SectPr;
		}
		sectionProperties.SetLinePitch(linePitch);
		type = reader.GetAttribute("w-type", namespaceUris["w-type"]);
		if (type != null) {
			switch (type) {
			case "lines":
				sectionProperties.SetGridType(WelriTec.Documents.GridPitchType.LinesOnly);
				break;
			case "linesAndChars":
				sectionProperties.SetGridType(WelriTec.Documents.GridPitchType.CharsAndLine);
				break;
			case "default":
				sectionProperties.SetGridType(WelriTec.Documents.GridPitchType.SnapToChars);
				break;
			}
		}
		// Character spacing comes from the "w-val" attribute, is multiplied by 20 and rounded to
		// an int, so a reading of 12.53 is stored as 251.
		charSpace = ReadTwipsAttribute(reader, "w-val", namespaceUris["w-val"]);
		if (charSpace != float.MaxValue) {
			sectionProperties.SetCharSpace((int)Math.Round((double)(charSpace * 20f)));
		}
	}
}
