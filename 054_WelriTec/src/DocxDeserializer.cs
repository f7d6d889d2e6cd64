/*
 * Reads the section-property elements of a WordprocessingML document (footnote and endnote
 * restart, page numbering, document grid, line numbering, page borders, vertical alignment and
 * text direction) from the XmlReader's current element into section format objects. Each reader
 * method picks its target once: when InFormatRevision is set it writes into the added-revision
 * format of the section's SectPr, otherwise into SectPr itself. The methods only call GetAttribute
 * on the current element, so the caller must have positioned the reader on the matching element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

/// <summary>
/// 节属性反序列化
/// </summary>
internal partial class DocxDeserializer : IDisposable {

	#region FootEndNote
	/// <summary>
	/// 反序列化节属性中的脚注信息
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="isFootnote"></param>
	/// <param name="inSection"></param>
	private void ReadFootnoteOptions(XmlReader reader, bool isFootnote, bool inSection) {
		// Without a restart attribute nothing is changed, and the target format is never resolved.
		string str = reader.GetAttribute("restart", attributeNames["w"]);
		if (string.IsNullOrEmpty(str))
			return;
		SectionFormat sectionFormat = null;
		// Section-level options go to the document's last section, so a section must already exist
		// when inSection is true; otherwise the document-wide options are used.
		if (inSection)
		{
			sectionFormat = InFormatRevision
				? document.LastSection.SectPr.FormatRevision.getAddRevision() as SectionFormat
				: document.LastSection.SectPr;
		}
		if (str == "eachPage")
		{
			if (inSection)
				sectionFormat.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
			else
				document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
		}
		else if (str == "eachSect")
		{
			if (isFootnote)
			{
				if (inSection)
					sectionFormat.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
				else
					document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
			}
			else if (inSection)
				sectionFormat.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
			else
				document.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
		}
		else if (str == BookmarkStart.b("", 3))
		{
			// As in the other branches, isFootnote selects FootnoteOptions or EndnoteOptions, and
			// inSection selects the section or the document. Values that match no branch leave
			// both untouched.
			if (isFootnote)
			{
				if (inSection)
					sectionFormat.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
				else
					document.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
			}
			else if (inSection)
				sectionFormat.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
			else
				document.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
		}
	}
	#endregion

	#region page number

	#region method
	/// <summary>
	/// 读取节属性下的pgNumType属性
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="s"></param>
	private void ReadPageNumberStyle(XmlReader reader, Section s) {
		// The format is resolved before any attribute is checked, so revision mode always reads
		// the section's FormatRevision even when no attribute applies.
		SectionFormat sectionFormat = InFormatRevision
			? s.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: s.SectPr;
		string format = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
		if (format != null && format != string.Empty)
		{
			// Values that match no branch leave PageNumberStyle unchanged.
			if (format == BookmarkStart.b("", 8))
				sectionFormat.PageNumberStyle = PageNumberStyle.Arabic;
			else if (format == BookmarkStart.b("", 8))
				sectionFormat.PageNumberStyle = PageNumberStyle.RomanLower;
			else if (format == BookmarkStart.b("", 8))
				sectionFormat.PageNumberStyle = PageNumberStyle.RomanUpper;
			else if (format == BookmarkStart.b("", 8))
				sectionFormat.PageNumberStyle = PageNumberStyle.LetterLower;
			else if (format == BookmarkStart.b("", 8))
				sectionFormat.PageNumberStyle = PageNumberStyle.LetterUpper;
		}
		string start = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
		if (start != null && start != string.Empty)
		{
			// Any non-empty start value turns on restarted numbering. int.Parse here uses the
			// current culture and throws on non-numeric text.
			sectionFormat.RestartPageNumbering = true;
			sectionFormat.PageStartingNumber = int.Parse(start);
		}
	}

	#endregion
	#endregion

	#region docgrid

	#region method
	/// <summary>
	/// 读取节属性下的docGrid属性。
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="s"></param>
	private void ReadDocumentGrid(XmlReader reader, Section s) {
		// float.MaxValue is the value ReadTwipsAttribute returns that this code treats as "no
		// value". Without a linePitch, the type and charSpace attributes are ignored too.
		float linePitch = ReadTwipsAttribute(reader, "linePitch", attributeNames["w"]);
		if (linePitch == float.MaxValue)
			return;
		SectionFormat sectionFormat = InFormatRevision
			? s.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: s.SectPr;
		sectionFormat.LinePitch = linePitch;
		string attribute = reader.GetAttribute("type", attributeNames["w"]);
		// A type value that matches no branch keeps the existing GridType.
		if (attribute != null)
		{
			if (attribute == "lines")
				sectionFormat.GridType = GridPitchType.LinesOnly;
			else if (attribute == BookmarkStart.b("", 1))
				sectionFormat.GridType = GridPitchType.CharsAndLine;
			else if (attribute == BookmarkStart.b("", 1))
				sectionFormat.GridType = GridPitchType.SnapToChars;
		}
		float charSpace = ReadTwipsAttribute(reader, "charSpace", attributeNames["w"]);
		if (charSpace != float.MaxValue)
			sectionFormat.CharacterSpace = (int)Math.Round((double)(charSpace * 20f));
	}

	#endregion

	#region linenumbertype

	/// <summary>
	/// 读取节属性下的lnNumType属性
	/// 行号属性
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="s"></param>
	private void ReadLineNumbering(XmlReader reader, Section s) {
		PageSetup pageSetup = s.PageSetup;
		// Line numbering is switched on in PageSetup as soon as the element is seen, before any
		// attribute is read and regardless of revision mode.
		pageSetup.HasLineNumbering = true;
		SectionFormat sectionFormat = InFormatRevision
			? s.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: s.SectPr;
		string str = reader.GetAttribute("countBy", attributeNames["w"]);
		if (str != null)
			sectionFormat.LineNumberingStep = int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
		str = reader.GetAttribute("start", attributeNames["w"]);
		if (str != null)
			sectionFormat.LineNumberingStartValue = int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1;
		float num = ReadTwipsAttribute(reader, "distance", attributeNames["w"]);
		if (num != float.MaxValue)
			sectionFormat.LineNumberingDistanceFromText = num;
		str = reader.GetAttribute("restart", attributeNames["w"]);
		// A missing restart attribute leaves the current restart mode as it is.
		if (str == null)
			return;
		if (str == BookmarkStart.b("", 4))
			sectionFormat.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
		else if (str == "newSection")
			sectionFormat.LineNumberingRestartMode = LineNumberingRestartMode.RestartSection;
		else if (str == BookmarkStart.b("", 4))
			sectionFormat.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
	}
	#endregion
	#endregion

	#region page borders

	#region method
	/// <summary>
	/// 读取pgBorders属性
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="s"></param>
	private void ReadPageBorders(XmlReader reader, Section s) {
		SectionFormat sectionFormat = InFormatRevision
			? s.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: s.SectPr;
		string offsetFrom = reader.GetAttribute("offsetFrom", attributeNames["w"]);
		// Only the exact value "page" selects PageEdge. Any other present value selects Text.
		if (offsetFrom != null)
			sectionFormat.ApplyBorderAlignment = offsetFrom == "page" ? PageBorderOffsetFrom.PageEdge : PageBorderOffsetFrom.Text;
		string display = reader.GetAttribute("display", attributeNames["w"]);
		if (display != null)
		{
			// A display value that matches neither of the first two checks falls to AllPages.
			if (display == BookmarkStart.b("", 18))
				sectionFormat.PageBordersApplyType = PageBordersApplyType.FirstPage;
			else if (display == BookmarkStart.b("", 18))
				sectionFormat.PageBordersApplyType = PageBordersApplyType.AllExceptFirstPage;
			else
				sectionFormat.PageBordersApplyType = PageBordersApplyType.AllPages;
		}
		string zOrder = reader.GetAttribute("zOrder", attributeNames["w"]);
		// IsFrontPageBorder is only ever cleared here, never set to true, so a non-matching zOrder
		// keeps the prior value.
		if (zOrder != null && zOrder == BookmarkStart.b("", 18))
			sectionFormat.IsFrontPageBorder = false;
		// All pgBorders attributes are taken from the current element before the reader is handed
		// to ReadObjectBorders.
		ReadObjectBorders(reader, s);
	}

	#endregion
	#endregion

	#region vertical alignment
	#region method
	/// <summary>
	/// 读取节属性下的vAlign属性
	/// 垂直对齐方式
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="s"></param>
	private void ReadPageVerticalAlignment(XmlReader reader, Section s) {
		SectionFormat sectionFormat = InFormatRevision
			? s.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: s.SectPr;
		string value = reader.GetAttribute("val", attributeNames["w"]);
		if (value != null)
		{
			// Values other than the four listed leave VerticalAlignment unchanged.
			switch (value)
			{
			case "both":
				sectionFormat.VerticalAlignment = PageAlignment.Justified;
				break;
			case "center":
				sectionFormat.VerticalAlignment = PageAlignment.Middle;
				break;
			case "bottom":
				sectionFormat.VerticalAlignment = PageAlignment.Bottom;
				break;
			case "top":
				sectionFormat.VerticalAlignment = PageAlignment.Top;
				break;
			}
		}
	}

	#endregion

	#endregion

	#region text direction
	#region method
	/// <summary>
	/// 读取节属性下的textDirection属性
	/// 文字方向
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="io"></param>
	private void ReadTextDirection(XmlReader reader, IDocumentObject io) {
		string attribute = reader.GetAttribute("val", attributeNames["w"]);
		// A missing or empty val returns before the format is resolved.
		if (string.IsNullOrEmpty(attribute))
			return;
		// io must be a Section. The as cast gives null for any other object, and the SectPr access
		// would then fail.
		Section section = io as Section;
		SectionFormat sectionFormat = InFormatRevision
			? section.SectPr.FormatRevision.getAddRevision() as SectionFormat
			: section.SectPr;
		// The lookup table is built once, on first use, and kept in the shared
		// AttributeLookup.TextDirectionMap for all later calls.
		if (AttributeLookup.TextDirectionMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add("lrTb", 0);
			dictionary.Add("tbRl", 1);
			dictionary.Add("btLr", 2);
			dictionary.Add("lrTbV", 3);
			dictionary.Add("tbRlV", 4);
			dictionary.Add("tbLrV", 5);
			AttributeLookup.TextDirectionMap = dictionary;
		}
		int num;
		// Cases 0 to 4 set a direction and return. For example, "btLr" maps to 2 and gives
		// RightToLeft.
		if (AttributeLookup.TextDirectionMap.TryGetValue(attribute, out num))
		{
			switch (num)
			{
			case 0:
				sectionFormat.TextDirection = TextDirection.LeftToRight;
				return;
			case 1:
				sectionFormat.TextDirection = TextDirection.TopToBottomRotated;
				return;
			case 2:
				sectionFormat.TextDirection = TextDirection.RightToLeft;
				return;
			case 3:
				sectionFormat.TextDirection = TextDirection.RightToLeftRotated;
				return;
			case 4:
				sectionFormat.TextDirection = TextDirection.LeftToRightRotated;
				return;
			}
		}
		// Reached for "tbLrV" (5) or any unknown value, both of which give TopToBottom.
		sectionFormat.TextDirection = TextDirection.TopToBottom;
	}

	#endregion
	#endregion
}
