/*
 * Converts parsed XML/HTML nodes into document paragraphs and styles them from a per-node
 * CellStyleBuilder state. ProcessNode opens a paragraph, applies indent and style, then
 * ApplyNodeFormatting layers the builtin or explicit style, borders, the state's own paragraph
 * values and pending page-break flags, and finally recurses into the children. ApplyParagraphStyle
 * and ApplyNodeFormatting share currentParagraph and the one-shot flags IsParagraphOpen and
 * pageBreakPending, which are cleared once consumed. WrapCommentWithBookmark separately reorders
 * comment marks inside the current paragraph.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Formatting;

namespace WelriTec
{
	internal partial class HtmlDocumentImporter
	{
		/// <summary>
		/// Scans the paragraph for CommentEnd marks, remembering the position of the one matching
		/// commentId (insertIndex) and the one matching the comment's own id (markIndex); on
		/// duplicates the last match wins. The mark, the comment and the item two slots after the
		/// mark are then moved to insertIndex. It recurses while the paragraph's last Comment has
		/// another id, so every trailing comment is moved in turn.
		/// </summary>
		private void WrapCommentWithBookmark(Comment comment, int commentId, string bookmarkName)
		{
			CommentMark commentMark = null;
			int insertIndex = 0;
			int markIndex = 0;
			int index = 0;
			while (index < GetOrCreateParagraph().Items.Count)
			{
				CommentMark mark = GetOrCreateParagraph().Items[index] as CommentMark;
				if (mark != null && mark.Type == CommentMarkType.CommentEnd)
				{
					if (mark.CommentId == commentId)
					{
						insertIndex = index;
					}
					else if (mark.CommentId == comment.Format.CommentId)
					{
						markIndex = index;
					}
				}
				index++;
			}
			commentMark = GetOrCreateParagraph().Items[markIndex] as CommentMark;
			// Ensures an item exists at markIndex + 2 so the lookup below has something to read;
			// the new BookmarkEnd is appended at the end.
			if (GetOrCreateParagraph().Items.Count < markIndex + 3)
			{
				BookmarkEnd bookmarkEnd = new BookmarkEnd(GetOrCreateParagraph().Document, bookmarkName);
				GetOrCreateParagraph().Items.Add(bookmarkEnd);
			}
			BookmarkEnd bookmarkEnd2 = GetOrCreateParagraph().Items[markIndex + 2] as BookmarkEnd;
			// All three items are removed before any insert, and insertIndex was taken from the
			// scan before these removals.
			GetOrCreateParagraph().Items.Remove(bookmarkEnd2);
			GetOrCreateParagraph().Items.Remove(commentMark);
			GetOrCreateParagraph().Items.Remove(comment);
			// Inserting at the same index in reverse order leaves the final sequence as
			// commentMark, comment, bookmarkEnd2.
			GetOrCreateParagraph().Items.Insert(insertIndex, bookmarkEnd2);
			GetOrCreateParagraph().Items.Insert(insertIndex, comment);
			GetOrCreateParagraph().Items.Insert(insertIndex, commentMark);
			index = GetOrCreateParagraph().Items.Count - 1;
			// Walks back from the end to find the last Comment; index ends at -1 when the
			// paragraph holds none.
			while (index >= 0 && !(GetOrCreateParagraph().Items[index] is Comment))
			{
				index--;
			}
			if (index < 0)
			{
				return;
			}
			int lastCommentId = (GetOrCreateParagraph().Items[index] as Comment).Format.CommentId;
			if (lastCommentId == commentId)
			{
				return;
			}
			WrapCommentWithBookmark(GetOrCreateParagraph().Items[index] as Comment, commentId, bookmarkName);
		}

		/// <summary>
		/// True when the node is the sole child of a bookmarkstart element or wraps exactly one
		/// bookmarkstart child; names are compared case-insensitively.
		/// </summary>
		private bool IsBookmarkNode(XmlNode node)
		{
			if (node.ParentNode.Name.ToLower() == "bookmarkstart" && node.ParentNode.ChildNodes.Count == 1)
			{
				return true;
			}
			if (node.ChildNodes.Count == 1 && node.ChildNodes[0].Name.ToLower() == "bookmarkstart")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a size level to points: a digit string like "4" gives 13.5f and "6" gives 24f,
		/// levels at or below 1 clamp to 7.5f, and 7 or more clamp to 36f.
		/// </summary>
		private void ApplyHeadingFontSize(string size, CellStyleBuilder state)
		{
			bool increase = false;
			bool decrease = false;
			bool notNumeric = false;
			if (size.StartsWith("bookmarkstart"))
			{
				increase = true;
				size = size.Substring(1, size.Length - 1);
			}
			else if (size.StartsWith("bookmarkend"))
			{
				decrease = true;
				size = size.Substring(1, size.Length - 1);
			}
			for (int i = 0; i < size.Length; i++)
			{
				char c = size[i];
				if (!char.IsDigit(c))
				{
					notNumeric = true;
					break;
				}
			}
			// Any non-digit character falls back to 12f, the same size as level 3.
			if (notNumeric)
			{
				state.sme(12f);
				return;
			}
			int num = Convert.ToInt32(size);
			// A flagged prefix makes the number relative to 3, so a remainder of 2 gives 5 with
			// increase (18f) or 1 with decrease (7.5f).
			if (increase)
			{
				num = 3 + num;
			}
			else if (decrease)
			{
				num = 3 - num;
			}
			if (num <= 1)
			{
				state.sme(7.5f);
				return;
			}
			if (num >= 7)
			{
				state.sme(36f);
				return;
			}
			switch (num)
			{
			case 2:
				state.sme(10f);
				break;
			case 3:
				state.sme(12f);
				break;
			case 4:
				state.sme(13.5f);
				break;
			case 5:
				state.sme(18f);
				break;
			case 6:
				state.sme(24f);
				break;
			}
		}

		private void ApplyNodeFlags(bool isSet, XmlNode node, CellStyleBuilder state)
		{
			if (isSet)
			{
				state.slt = true;
			}
			else
			{
				state.sls = true;
			}
			if (node.ParentNode == null || node.ParentNode.Name == null)
			{
				return;
			}
			// A parent named bookmarkstart or with an empty name resets listLevel to -1.
			if (node.ParentNode.Name.ToLower() == "bookmarkstart" || node.ParentNode.Name.ToLower() == "")
			{
				listLevel = -1;
			}
		}

		private void ProcessNode(XmlNode node)
		{
			// A trailing break reuses the current paragraph instead of starting a new one.
			if (!IsTrailingBreak(node))
			{
				StartParagraph();
			}
			if (currentParagraph != null)
			{
				ApplyIndentForNode(currentParagraph.Format, ResolveState(), node);
				if (ResolveState().sme(25) && currentParagraph.ListFormat.CurrentListLevel != null)
				{
					currentParagraph.Format.LeftIndent += ResolveState().smo();
				}
			}
			ApplyParagraphStyle();
			// Node-level formatting is skipped when the first child is a bookmarkstart element;
			// the children are still processed.
			if (!node.HasChildNodes || node.FirstChild.Name.ToLower() != "bookmarkstart")
			{
				ApplyNodeFormatting(node);
			}
			ProcessNodes(node.ChildNodes);
		}

		/// <summary>
		/// Chooses one of three paths: an explicit ParagraphStyle, the Normal builtin mapped to
		/// NormalWeb, or another builtin whose style formats are copied back into the state.
		/// Whenever soc() holds, a centered bold clone is applied and smz(false) clears the request
		/// so later calls do not clone again.
		/// </summary>
		private void ApplyParagraphStyle()
		{
			CellStyleBuilder state = ResolveState();
			if (currentParagraph == null)
			{
				return;
			}
			if (ParagraphStyle != null)
			{
				if (state.soc())
				{
					currentParagraph.ApplyStyle(CloneParagraphStyle(ParagraphStyle).Name);
					state.smz(false);
				}
				else
				{
					currentParagraph.adnv(ParagraphStyle);
				}
				return;
			}
			if (state.slz == BuiltinStyle.Normal)
			{
				currentParagraph.ApplyStyle(WelriTec.Documents.BuiltinStyle.NormalWeb);
				if (state.soc())
				{
					currentParagraph.ApplyStyle(CloneParagraphStyle((IParagraphStyle)currentParagraph.ParaStyle).Name);
					state.smz(false);
				}
				return;
			}
			currentParagraph.ApplyStyle(state.slz);
			// When sob() is true the builtin style is applied without copying its formats into the
			// state.
			if (state.sob())
			{
				return;
			}
			BuiltinStyle builtinStyle = state.slz;
			string name = WelriTec.Documents.Style.iyj(builtinStyle);
			IStyle style = currentParagraph.Document.Styles.FindByName(name, StyleType.ParagraphStyle) as IParagraphStyle;
			if (!(style is WelriTec.Documents.ParagraphStyle))
			{
				return;
			}
			CopyParagraphFormat(state, ((WelriTec.Documents.ParagraphStyle)style).ParagraphFormat);
			ApplyCharacterStyle(state, ((WelriTec.Documents.ParagraphStyle)style).CharacterFormat);
			ResolveState().slz = builtinStyle;
			ResolveState().smf(true);
			if (state.soc())
			{
				currentParagraph.ApplyStyle(CloneParagraphStyle(style as IParagraphStyle).Name);
				state.smz(false);
			}
		}

		private WelriTec.Documents.ParagraphStyle CloneParagraphStyle(WelriTec.Interface.IParagraphStyle source)
		{
			WelriTec.Documents.ParagraphStyle paragraphStyle = new WelriTec.Documents.ParagraphStyle(currentParagraph.Document);
			// A GUID suffix keeps each clone's name distinct, so repeated clones can all be added
			// to the document's styles.
			paragraphStyle.Name = "TOCHeading" + Guid.NewGuid().ToString();
			source.ParagraphFormat.CopyPropertiesTo(paragraphStyle.ParagraphFormat);
			source.CharacterFormat.CopyPropertiesTo(paragraphStyle.CharacterFormat);
			paragraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
			paragraphStyle.CharacterFormat.Bold = true;
			currentParagraph.Document.Styles.Add(paragraphStyle);
			return paragraphStyle;
		}

		private bool ApplyNodeFormatting(XmlNode node)
		{
			if (currentParagraph == null)
			{
				return false;
			}
			// Paragraph format is applied unless this is the first run inside a table cell.
			if (!IsFirstRun || !currentParagraph.IsInCell)
			{
				ApplyParagraphFormat();
			}
			if (HasPendingParagraph)
			{
				ApplyNextParagraphFormat();
			}
			WelriTec.Formatting.ParagraphFormat paragraphFormat = currentParagraph.Format;
			CellStyleBuilder state = ResolveState();
			ApplyParagraphStyle();
			ApplyParagraphBorders(paragraphFormat, state);
			if (state.slz != BuiltinStyle.Normal)
			{
				currentParagraph.ApplyStyle(state.slz);
			}
			else if (ParagraphStyle != null)
			{
				currentParagraph.adnv(ParagraphStyle);
			}
			else
			{
				currentParagraph.ApplyStyle(WelriTec.Documents.BuiltinStyle.NormalWeb);
			}
			// Runs after the style is applied so values held in the state override the style's own
			// formatting.
			CopyParagraphFormat(state, paragraphFormat);
			if (IsParagraphOpen)
			{
				// IsParagraphOpen is consumed here, so only the first paragraph after it is set
				// gets a break before.
				paragraphFormat.PageBreakBefore = true;
				IsParagraphOpen = false;
			}
			// Inside a cell the pending break is not applied and stays pending for the next
			// paragraph outside a cell.
			if (pageBreakPending && !currentParagraph.IsInCell)
			{
				paragraphFormat.PageBreakAfter = true;
				pageBreakPending = false;
			}
			if (node.LocalName.ToLower() == "bookmarkend")
			{
				currentParagraph.Format.LeftIndent = 36f;
				currentParagraph.Format.LeftIndentBi = 36f;
			}
			ApplyParagraphAlignment(node);
			if (state.sme(37) && state.smi())
			{
				currentParagraph.BreakCharacterFormat.Hidden = state.smi();
			}
			if (node.LocalName.ToLower() == "cell" && (node.NextSibling == null || node.NextSibling.LocalName.ToLower() != "r"))
			{
				paragraphFormat.AfterAutoSpacing = true;
			}
			if (node.LocalName.ToLower() == "sectionpr" && (node.PreviousSibling == null || node.PreviousSibling.LocalName.ToLower() != "hyperlink"))
			{
				paragraphFormat.BeforeAutoSpacing = true;
			}
			if (IsTableStart)
			{
				// Indents by 36 points per level on top of the paragraph's indent; for example
				// indentLevel 2 over a 10-point indent gives 82.
				paragraphFormat.LeftIndent = GetOrCreateParagraph().Format.LeftIndent + indentLevel * 36f;
			}
			return true;
		}

		/// <summary>
		/// Copies only values the state marks as present, so unset properties keep what the style
		/// provided.
		/// </summary>
		private void CopyParagraphFormat(CellStyleBuilder state, WelriTec.Formatting.ParagraphFormat format)
		{
			if (state.sme(27))
			{
				format.IsBidi = state.snv();
			}
			if (state.sme(10))
			{
				format.HorizontalAlignment = state.snw();
			}
			if (state.snt())
			{
				format.AfterAutoSpacing = true;
				format.BeforeAutoSpacing = true;
			}
			if (state.sme(8))
			{
				format.LineSpacingRule = state.sns();
				format.LineSpacing = state.snr();
			}
			// In right-to-left paragraphs the leading indent snx() goes to RightIndent and snz()
			// to LeftIndent, mirroring the left-to-right case.
			if (state.snx() > 0f)
			{
				if (format.IsBidi)
				{
					format.RightIndent = state.snx();
				}
				else
				{
					format.LeftIndent = state.snx();
				}
			}
			if (state.smh() != 0f)
			{
				format.FirstLineIndent = state.smh();
			}
			if (state.snz() > 0f)
			{
				if (format.IsBidi)
				{
					format.LeftIndent = state.snz();
				}
				else
				{
					format.RightIndent = state.snz();
				}
			}
			// Negative spacing means unset; zero is a real value and is applied.
			if (state.soa() >= 0f)
			{
				format.AfterSpacing = state.soa();
			}
			if (state.smp() >= 0f)
			{
				format.BeforeSpacing = state.smp();
			}
			state.snl();
			// BackColor is assigned on every call, unlike the conditional properties above.
			format.BackColor = state.snl();
		}
	}
}
