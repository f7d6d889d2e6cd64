/*
 * Writes one paragraph's formatting as a sequence of writer calls, in a fixed order. It first
 * finds the paragraph style, taken from the base format's owner in revision mode and from the
 * paragraph otherwise, and writes a reference to it: by the matching key in document.StyleNameIds
 * when the style's name is one of its values, and by style id otherwise. It then writes each
 * property whose key is present in the format, handing borders, shading, spacing, indents, lists,
 * frames, alignment and run properties to the other Write methods. It ends with section properties
 * for a section's last paragraph, revision data and XML props. The method reads this.writer,
 * this.tagNames and this.document, and clears this.cellStyleChanged.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// format must not be null. When revision is false and format.OwnerBase is a Paragraph,
	/// paragraph must also be non-null, because its ListFormat is read further down.
	/// </summary>
	private void WriteFormatBase(ParagraphFormat format, Paragraph paragraph, bool revision)
	{
		Dictionary<string, string> styleNameIds = null;
		string value = null;
		Section section = null;
		string text = null;
		IParagraphStyle paragraphStyle = null;
		// The style is looked up only when a paragraph is given or a revision has a base format.
		// The `as` cast means an owner that is not a paragraph style leaves paragraphStyle null,
		// and then no style reference is written.
		if (paragraph != null || (revision && format.BaseFormat != null))
		{
			if (revision)
			{
				paragraphStyle = (format.BaseFormat.OwnerBase as IParagraphStyle);
			}
			else
			{
				paragraphStyle = paragraph.GetStyle();
			}
		}
		if (paragraphStyle != null && !(paragraphStyle.Name == "".Substring(0)))
		{
			styleNameIds = this.document.StyleNameIds;
			// Keys are scanned for the first one whose value is this name and which equals
			// StyleId, directly or after a substring is stripped from the value. For example,
			// {"Heading1" -> "heading 1"} with StyleId "Heading1" writes "Heading1" as Name. If no
			// key passes, nothing is written, because the else branch is not taken.
			if (styleNameIds.ContainsValue(paragraphStyle.Name))
			{
				foreach (string current in styleNameIds.Keys)
				{
					if (styleNameIds[current] == paragraphStyle.Name
						&& (current == paragraphStyle.StyleId || styleNameIds[current].Replace(WelriTec.BookmarkStart.b("", 4), string.Empty) == paragraphStyle.StyleId))
					{
						this.writer.aezt("StyleName", this.tagNames["StyleName"]);
						this.writer.aezq("Name", "Name", this.tagNames["Name"], current);
						this.writer.aezq();
						break;
					}
				}
			}
			else
			{
				// StyleId falls back to Name when it is null or empty. The same substring is
				// stripped in both cases.
				this.writer.aezt("StyleId", this.tagNames["StyleId"]);
				if (!string.IsNullOrEmpty(paragraphStyle.StyleId))
				{
					value = paragraphStyle.StyleId;
				}
				else
				{
					value = paragraphStyle.Name;
				}
				this.writer.aezq("StyleIdValue", "StyleIdValue", this.tagNames["StyleIdValue"], value.Replace(WelriTec.BookmarkStart.b("", 4), string.Empty));
				this.writer.aezq();
			}
		}
		// The flag is cleared before WriteCellStyle runs, so the cell style is written for the
		// first cell paragraph reached after the flag is set, and not again until it is set once
		// more.
		if (paragraph != null && paragraph.IsInCell && this.cellStyleChanged)
		{
			this.cellStyleChanged = false;
			this.WriteCellStyle(paragraph);
		}
		// This check uses HasValue, while the other properties use HasKey.
		if (format.HasValue(1461))
		{
			this.writer.aezt("DivId", this.tagNames["DivId"]);
			this.writer.aezq("DivIdValue", "DivId", this.tagNames["DivId"], format.DivId.ToString());
			this.writer.aezq();
		}
		// For these toggles the element is written whenever the key exists. The extra attribute is
		// added only when the flag is false, so a bare element means the flag is set.
		if (format.HasKey(1050))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (!format.KeepFollow)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		if (format.HasKey(1040))
		{
			this.writer.aezt("KeepLines", this.tagNames["KeepLines"]);
			if (!format.KeepLines)
			{
				this.writer.aezq("KeepLines", "KeepLines", this.tagNames["KeepLines"], "KeepLines");
			}
			this.writer.aezq();
		}
		// Some properties are written only when the key exists and the flag has a given value:
		// OverflowPunc false, or TopLinePunctuation, SuppressLineNumbers or FrameSuppressOverlap
		// true.
		if (format.HasKey(1090) && !format.OverflowPunc)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			this.writer.aezq();
		}
		if (format.HasKey(1060))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (!format.PageBreakBefore)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		// A non-default frame goes to WriteParagraphProperties. Otherwise, a frame is written when
		// a cell paragraph in a non-frame table has a frame style but its own format is not a
		// frame. The null checks come first so that the Owner.Owner chain is reached only after
		// them.
		if (!format.Frame.IsDefault)
		{
			this.WriteParagraphProperties(format);
		}
		else if (paragraph != null && paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null
			&& paragraph.ParaStyle.ParagraphFormat.IsFrame && !format.IsFrame && paragraph.IsInCell
			&& paragraph.OwnerTextBody.Owner.Owner is Table
			&& !(paragraph.OwnerTextBody.Owner.Owner as Table).IsFrame)
		{
			this.WriteFrame(format, true);
		}
		if (format.HasKey(1080))
		{
			this.writer.aezt("NoWordWrap", this.tagNames["NoWordWrap"]);
			if (!format.WordWrap)
			{
				this.writer.aezq("Enabled", "Enabled", this.tagNames["Enabled"], "Enabled");
			}
			this.writer.aezq();
		}
		if (format.HasKey(1100) && format.TopLinePunctuation)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			this.writer.aezq();
		}
		if (format.HasKey(1130) && format.SuppressLineNumbers)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			this.writer.aezq();
		}
		if (format.HasKey(1660) && format.FrameSuppressOverlap)
		{
			this.writer.aezt("Overlap", this.tagNames["Overlap"]);
			this.writer.aezq();
		}
		// These properties always get an attribute. Its arguments are chosen in each branch by the
		// flag's value.
		if (format.HasKey(1470))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (format.IsWidowControl)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			else
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		if (format.HasKey(1240))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (format.AutoSpaceDE)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			else
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		if (format.HasKey(1250))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (format.AutoSpaceDN)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			else
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		if (format.HasKey(1270))
		{
			this.writer.aezt("AdjustRightIndent", this.tagNames["AdjustRightIndent"]);
			if (format.AdjustRightIndent)
			{
				this.writer.aezq("AdjustRightIndent", "AdjustRightIndent", this.tagNames["AdjustRightIndent"], "AdjustRightIndent");
			}
			else
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		if (format.HasKey(1260))
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)]);
			if (format.SnapToGrid)
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			else
			{
				this.writer.aezq(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), this.tagNames[WelriTec.BookmarkStart.b("", 4)], WelriTec.BookmarkStart.b("", 4));
			}
			this.writer.aezq();
		}
		// Any alignment other than Auto is written as the formatter's string for it, lower-cased.
		if (format.TextAlignment != TextAlignment.Auto)
		{
			this.writer.aezt("Frame", this.tagNames["Frame"]);
			this.writer.aezq("AlignH", "AlignH", this.tagNames["AlignH"], AlignmentFormatter.abji(format.TextAlignment).ToLower());
			this.writer.aezq();
		}
		// Lists are written only for paragraph-owned formats. In revision mode the list format
		// comes from the owner paragraph's list format revision, and the `as` cast may pass null
		// on to WriteListProperties.
		if (format.OwnerBase is Paragraph)
		{
			ListFormat listFormat;
			if (revision)
			{
				listFormat = (format.OwnerBase as Paragraph).ListFormat.FormatRevision.abwg() as ListFormat;
			}
			else
			{
				listFormat = paragraph.ListFormat;
			}
			this.WriteListProperties(listFormat, revision);
		}
		// These calls sit between specific elements, so moving them changes the element order in
		// the output.
		this.WriteBorders(format, 8);
		this.WriteShading(format);
		this.WriteParagraphDetails(format);
		if (format.HasKey(1560))
		{
			this.writer.aezt("BiDirection", this.tagNames["BiDirection"]);
			if (!format.IsBidi)
			{
				this.writer.aezq("BiDirection", "BiDirection", this.tagNames["BiDirection"], format.IsBidi.ToString().ToLower());
			}
			this.writer.aezq();
		}
		this.WriteSpacing(format);
		this.WriteParagraphIndents(format);
		if (format.HasKey(1022))
		{
			this.writer.aezt("ContextualSpacing", this.tagNames["ContextualSpacing"]);
			if (!format.IsContextualSpacing)
			{
				this.writer.aezq("ContextualSpacing", "ContextualSpacing", this.tagNames["ContextualSpacing"], "ContextualSpacing");
			}
			this.writer.aezq();
		}
		this.WriteSuppressAutoHyphens(format);
		this.WriteMirrorIndents(format);
		this.WriteParagraphAlignment(format, paragraphStyle);
		if (format.HasKey(1280))
		{
			this.writer.aezt("OutlineText", this.tagNames["OutlineText"]);
			// The outline level is cast to byte before ToString, so it is written as a plain
			// number.
			this.writer.aezp("Level", this.tagNames["Level"], ((byte)format.OutlineLevel).ToString());
			this.writer.aezq();
		}
		// The paragraph's break character format is written only when there is a paragraph.
		if (paragraph != null)
		{
			this.WriteRunProperties(paragraph.BreakCharacterFormat);
		}
		if (paragraph != null && paragraph.NextSibling == null && paragraph.OwnerTextBody != null
			&& paragraph.IsEndOfSection && paragraph.apc() == null)
		{
			section = paragraph.adpb();
			if (section != null && section.NextSibling != null)
			{
				text = this.NormalizeLineBreaks(paragraph.Text);
				if (!text.Contains("" + '\r'))
				{
					this.WriteSection(section);
				}
			}
		}
		// Revision data is written only for changed formats. WriteXmlProps always runs last.
		if (format.IsChangedFormat)
		{
			this.WriteFormatRevision(format);
		}
		this.WriteXmlProps(format);
	}
}
