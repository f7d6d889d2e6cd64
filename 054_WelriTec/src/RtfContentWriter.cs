/*
 * Writes revision, border, shading and list-level markup for a document through the
 * DocumentWriter3 base, which it opens on a stream with a UTF-8 encoding that emits no byte order
 * mark. Most methods override base hooks and build elements from a name followed by alternating
 * attribute names and values. Others call WriteRevisionInfo, which opens an element recording a
 * revision's id and author, plus date and kind in the full form. Several methods leave an element
 * open, so the caller has to close it after writing whatever belongs inside.
 */
using System;
using System.IO;
using System.Text;
class RtfContentWriter : DocumentWriter3 {
	internal RtfContentWriter(Stream stream, bool indented)
		: base(stream, new UTF8Encoding(false), indented, true) {
	}

	/// <summary>
	/// Call this first on a fresh writer. The document start has to come before the processing
	/// instruction, the namespace and the root element, and the root element is left open for later
	/// output to nest inside.
	/// </summary>
	internal void WriteBookmarkHeader() {
		int num = 14;
		GetXmlWriter().WriteStartDocument(true);
		GetXmlWriter().WriteProcessingInstruction(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num));
		GetXmlWriter().WriteNamespace(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num));
		WriteStartElement(WelriTec.BookmarkStart.b("", num));
	}

	/// <summary>
	/// Non-compact output writes the line width twice: LineWidth * 8 truncated toward zero, and
	/// LineWidth * 20 rounded. A width of 1.1 gives 8 and 22. Compact output drops the second value
	/// and keeps the rest in the same order.
	/// </summary>
	protected override void WriteBorder(string elementName, WelriTec.Formatting.Border border, bool compact) {
		int num = 16;
		if (!compact) {
			WriteElementWithAttributes(elementName, new object[] { WelriTec.BookmarkStart.b("", num), BorderTypeNames.GetName(border.BorderType), WelriTec.BookmarkStart.b("", num), (int)(border.LineWidth * 8f), WelriTec.BookmarkStart.b("", num), (int)Math.Round(border.LineWidth * 20f), WelriTec.BookmarkStart.b("", num), border.Space, WelriTec.BookmarkStart.b("", num), border.Color, WelriTec.BookmarkStart.b("", num), FormatOnOff(border.Shadow), WelriTec.BookmarkStart.b("", num), FormatOnOff(border.Frame) });
		} else {
			WriteElementWithAttributes(elementName, new object[] { WelriTec.BookmarkStart.b("", num), BorderTypeNames.GetName(border.BorderType), WelriTec.BookmarkStart.b("", num), (int)(border.LineWidth * 8f), WelriTec.BookmarkStart.b("", num), border.Space, WelriTec.BookmarkStart.b("", num), border.Color, WelriTec.BookmarkStart.b("", num), FormatOnOff(border.Shadow), WelriTec.BookmarkStart.b("", num), FormatOnOff(border.Frame) });
		}
	}

	internal override void WriteShading(ColorBorder shading) {
		// A null shading writes nothing, so callers can pass an absent value straight through.
		if (shading == null) {
			return;
		}
		int num = 12;
		WriteElementWithAttributes(WelriTec.BookmarkStart.b("", num), new object[] { WelriTec.BookmarkStart.b("", num), AttributeParser.ToAttributeValue(shading.GetPattern(), false), WelriTec.BookmarkStart.b("", num), shading.GetForeColor(), WelriTec.BookmarkStart.b("", num), shading.GetBackColor() });
	}

	/// <summary>
	/// Opens a child element after the revision element and returns without closing either one.
	/// </summary>
	internal override void WriteFieldInfo(FormatRevision2 revision, string text, int id) {
		int num = 13;
		WriteRevisionInfo(id.ToString(), revision.GetAuthor(), revision.GetDate(), WelriTec.BookmarkStart.b("", num), false);
		WriteStartElement(WelriTec.BookmarkStart.b("", num));
	}

	internal override void WriteNumericProperty(RevisionInfo revision, int value) {
		WriteText(revision, value.ToString(), false);
	}

	/// <summary>
	/// The compact form writes only the revision element, whose name is built from kind, and
	/// returns. The full form also opens a child element, which stays open.
	/// </summary>
	internal override void WriteTextProperty(RevisionInfo revision, string id, bool compact) {
		if (compact) {
			WriteRevisionInfo(id, revision.GetAuthor(), revision.GetDate(), (revision.GetKind() != DocumentWriter3.ChangeKind.Insertion) ? WelriTec.BookmarkStart.b("", 13) : WelriTec.BookmarkStart.b("", 13), compact);
			return;
		}
		string dc = (revision.GetKind() != DocumentWriter3.ChangeKind.Insertion) ? WelriTec.BookmarkStart.b("", 13) : WelriTec.BookmarkStart.b("", 13);
		WriteRevisionInfo(id, revision.GetAuthor(), revision.GetDate(), dc, false);
		WriteStartElement(WelriTec.BookmarkStart.b("", 13));
	}

	internal override void WriteEmptyElement() {
		WriteRevisionMark(RevisionType.Insertion, false);
	}

	/// <summary>
	/// With formatted true, one markup string is built from a format and chosen by type. Otherwise
	/// two markups are written and type is not used.
	/// </summary>
	internal override void WriteYesNoValue(RevisionType type, bool formatted) {
		int num = 1;
		if (formatted) {
			WriteMarkup(string.Format(WelriTec.BookmarkStart.b("", num), (type != RevisionType.Insertion) ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num)));
		} else {
			WriteMarkup(WelriTec.BookmarkStart.b("", num));
			WriteMarkup(WelriTec.BookmarkStart.b("", num));
		}
	}

	/// <summary>
	/// Writes the revision element first, then the indent element only when the level has an
	/// indent, then one more markup. This order keeps the indent inside the revision output.
	/// </summary>
	internal override void WriteListLevel(ListLevel2 level, int id) {
		int num = 18;
		string dc;
		if (level.IsModified()) {
			dc = WelriTec.BookmarkStart.b("", num);
		} else {
			dc = WelriTec.BookmarkStart.b("", num);
		}
		WriteRevisionInfo(id.ToString(), level.GetAuthor(), level.GetDate(), dc, false);
		if (level.HasIndent()) {
			WriteValueElement(WelriTec.BookmarkStart.b("", num), MeasureConverter.ToIndentValue(level));
		}
		WriteMarkup(WelriTec.BookmarkStart.b("", num));
	}

	internal override void WriteNumericValue(RevisionInfo revision, int value) {
		WriteValue(revision, value.ToString(), false);
	}

	/// <summary>
	/// The compact form writes a compact revision element plus one formatted markup, then returns.
	/// The full form writes the full revision element followed by one markup.
	/// </summary>
	internal override void WriteStringValue(RevisionInfo revision, string id, bool compact) {
		if (compact) {
			WriteRevisionInfo(id, revision.GetAuthor(), revision.GetDate(), (revision.GetKind() != DocumentWriter3.ChangeKind.Insertion) ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7), true);
			WriteMarkup(string.Format(WelriTec.BookmarkStart.b("", 7), (revision.GetKind() != DocumentWriter3.ChangeKind.Insertion) ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7)));
			return;
		}
		string dc = (revision.GetKind() != DocumentWriter3.ChangeKind.Insertion) ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7);
		WriteRevisionInfo(id, revision.GetAuthor(), revision.GetDate(), dc, false);
		WriteMarkup(WelriTec.BookmarkStart.b("", 7));
	}

	/// <summary>
	/// The compact form formats kind into the element name and writes only id and author, with no
	/// date. The full form uses a single element name and writes id, author, the date through
	/// NumberParser.FormatDate, and kind as attributes. Neither branch closes the element it opens.
	/// </summary>
	internal void WriteRevisionInfo(string id, string author, DateTime date, string kind, bool compact) {
		int num = 5;
		if (compact) {
			WriteStartElement(string.Format(WelriTec.BookmarkStart.b("", num), kind));
			WriteAttribute(WelriTec.BookmarkStart.b("", num), id);
			WriteAttribute(WelriTec.BookmarkStart.b("", num), author);
		} else {
			WriteStartElement(WelriTec.BookmarkStart.b("", num));
			WriteAttribute(WelriTec.BookmarkStart.b("", num), id);
			WriteAttribute(WelriTec.BookmarkStart.b("", num), author);
			WriteAttribute(WelriTec.BookmarkStart.b("", num), NumberParser.FormatDate(date));
			WriteAttribute(WelriTec.BookmarkStart.b("", num), kind);
		}
	}
}
