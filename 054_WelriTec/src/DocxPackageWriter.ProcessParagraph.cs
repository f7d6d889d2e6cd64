/*
 * Writes text runs, line-split paragraphs, line-styled entries and a table-of-contents field into
 * the output through the writer's aext, aexu and aexs calls, with names taken from BookmarkStart.b
 * and namespaceMap. ProcessParagraph filters a paragraph item, gives the single-character runs in
 * footnotes and comments their own output, and passes normal text to WriteTextSegment, which
 * splits it at control characters and sends plain pieces to WriteText. When a run holds a carriage
 * return, ProcessParagraph also changes the document model: it cuts the run, creates a new
 * paragraph after the owner, and uses MoveChildObject to move the later siblings into it.
 * ApplyLineFormatting reads the PendingRange and StyleNames state, and it clears the page-break
 * flags on the owner paragraph while it writes.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Reflection.Emit;
using System.Windows.Forms;

using WelriTec;
using WelriTec.Interface;
using WelriTec.Actions;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;



partial class DocxPackageWriter : IDisposable
    {
		private void ProcessParagraph(ParagraphBase item)
			{
				// Only TextRange items produce output, and three early exits skip a run: one
				// placed two siblings after a file-name field, one that HasHyperlinkField claims,
				// and one with null or empty text.
				if (!(item is TextRange)) return;
				if (item.PreviousSibling != null && (item.PreviousSibling.PreviousSibling is Field) && (item.PreviousSibling.PreviousSibling as Field).Type == FieldType.FieldFileName) 
					return;
				if (HasHyperlinkField(item))
					return;

				TextRange textRange = item as TextRange;
				if (string.IsNullOrEmpty(textRange.Text)) return;

				Footnote footnote = null;
				Comment comment = null;
				// footnote and comment stay null unless the run's text body is owned by a Footnote
				// or a Comment, and they decide how the marker characters below are written.
				if (textRange.OwnerParagraph != null && textRange.OwnerParagraph.OwnerTextBody != null) {
					footnote = textRange.OwnerParagraph.OwnerTextBody.Owner as Footnote;
					comment = textRange.OwnerParagraph.OwnerTextBody.Owner as Comment;
				}

				if (textRange.Text == '\u0002'.ToString()) {
					if (footnote != null) {
						writer.aext(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
						WriteCharacterProperties(textRange.CharacterFormat);
						if (footnote.FootnoteType == FootnoteType.Endnote)
							writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
						else
							writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
						writer.aexs();
						writer.aexs();
					}
					else {
						writer.aext(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
						WriteCharacterProperties(textRange.CharacterFormat);
						writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
						writer.aexs();
						writer.aexs();
					}
					return;
				}

				if (comment != null && textRange.Text == '\u0005'.ToString()) {
					writer.aext(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
					WriteCharacterProperties(textRange.CharacterFormat);
					writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
					writer.aexs();
					writer.aexs();
					return;
				}

				var text = NormalizeLineBreaks(textRange.Text);
				// Only the first '\r' is split here; for "a\rb\rc" the current run writes "a" and
				// the new run gets "b\rc" unchanged.
				var pos = text.IndexOf('\r');
				// Without an owner paragraph there is nowhere to insert a new paragraph, so the
				// whole text, carriage returns included, is written as one run.
				if (pos == -1 || textRange.OwnerParagraph == null) {
					writer.aext(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
					WriteCharacterProperties(textRange.CharacterFormat);
					WriteTextSegment(text, textRange.CharacterFormat.IsDeleteRevision);
					writer.aexs();
					return;
				}

				string firstStr = text.Substring(0, pos);
				string secondStr = text.Substring(pos + 1);
				writer.aext(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
				WriteCharacterProperties(textRange.CharacterFormat);
				WriteTextSegment(firstStr, textRange.CharacterFormat.IsDeleteRevision);
				writer.aexs();
				// Shortening the model run to the written part keeps the text after the break from
				// being emitted twice.
				textRange.Text = firstStr;	

				//创建新段落
				Paragraph newPara = new Paragraph(document);
				// Paragraph format, list format, style and break-character format are copied from
				// the old paragraph so the split-off line looks the same.
				TextRange newText = new TextRange(document);
				Paragraph prevPara = textRange.OwnerParagraph;
				// The split requires the owner paragraph to sit directly in a Body; otherwise this
				// cast yields null.
				Body body = textRange.OwnerParagraph.Owner as Body;

				newPara.Format.ImportContainer(prevPara.Format);
				newPara.Format.CopyFormatFrom(prevPara.Format);
				newPara.ListFormat.ImportContainer(prevPara.ListFormat);
				if (prevPara.StyleName != null) {
					newPara.ApplyStyle(prevPara.StyleName);
				}

				newPara.BreakCharacterFormat.ImportContainer(prevPara.BreakCharacterFormat);
				newPara.BreakCharacterFormat.CopyFormatFrom(prevPara.BreakCharacterFormat);
				int insertIndex = prevPara.Index + 1;
				body.ChildObjects.Insert(insertIndex, newPara);
				newText.Text = secondStr;
				newText.CharacterFormat.ImportContainer(textRange.CharacterFormat);
				newText.CharacterFormat.CopyFormatFrom(textRange.CharacterFormat);
				newPara.Items.Insert(0, newText);
				// newText is inserted before the move so it stays first; with source children [A,
				// T, B, C] and T at index 1, B and C follow newText.
				MoveChildObject(newPara, prevPara, textRange.Index + 1);
			}
			
			void ApplyLineFormatting() {
				CharacterFormat characterFormat = PendingRange.CharacterFormat;
				Paragraph ownerParagraph = PendingRange.OwnerParagraph;
				string str = string.Empty;

				// Starting at 1 skips StyleNames[0]; with ["x","y",""] and paragraph text not
				// ending in '\n', only "y" is written, because an empty last entry is skipped.
				for (int i = 1, count = StyleNames.Length; i < count; i++) {
					str = StyleNames[i];
					if (i == count - 1 && string.IsNullOrEmpty(str) && !ownerParagraph.Text.EndsWith(('\n').ToString()))
						continue;

					// The page-break flags are cleared on the model paragraph before
					// WriteParagraphFormat reads them, so the written entries carry no page
					// breaks.
					ownerParagraph.Format.PageBreakAfter = false;
					ownerParagraph.Format.PageBreakBefore = false;
					writer.aexu(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
					writer.aexu(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
					WriteParagraphFormat(ownerParagraph.Format, ownerParagraph);
					writer.aexs();
					writer.aexu(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
					WriteCharacterProperties(characterFormat);
					if (characterFormat.IsDeleteRevision) {
						WriteTextSegment(str, true);
					} else WriteTextSegment(str, false);
					writer.aexs();
					writer.aexs();
				}
			}
			
			private void WriteTextSegment(string text, bool isDeleted) {
				// Each character in this set ends the plain text before it and gets its own writer
				// call; (char)26 matches the default case, so it is removed and nothing is written
				// for it.
				var specialCharacters = new char[] {'\f', '\x000b', '\t', '\0', (char)30, (char)31, '\x0003', (char)26};
				int pos = text.IndexOfAny(specialCharacters);
				// For "a\tb" this writes "a" through WriteText, then the tab case, then "b" after
				// the loop; empty pieces between adjacent special characters are skipped.
				while (pos != -1) {
					string firstStr = text.Substring(0, pos);
					char cha = text[pos];
					if (firstStr != string.Empty)
						WriteText(firstStr, isDeleted);

					switch (cha) {
						case '\0':
							writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						case '\x0003':
							writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						case '\t':
							writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						case '\n':
							break;
						case '\x000b':
							writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						case '\f':
							writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
							writer.aexs();
							break;
						case (char)30:
							writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						case (char)31:
							writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
							writer.aexs();
							break;
						default:
							break;
					}

					text = text.Substring(pos + 1);
					pos = text.IndexOfAny(specialCharacters);
				}
				if (text != string.Empty)
					WriteText(text, isDeleted);
			}
			
			private void MoveChildObject(Paragraph target, Paragraph source, int index) {
				// The loop always reads position index, so it relies on each move taking the child
				// out of source; the count comes from Items while the reads use ChildObjects.
				int count = source.Items.Count - index;
				for (int i = 0; i < count; i++) {
					IDocumentObject child = source.ChildObjects[index];
					// Non-merge fields and form fields are moved through the inner lists, and
					// their owner and StartPos are set by hand.
					if ((child is Field && !(child is MergeField)) || child is FormField) {
						target.ChildObjects.InnerList.Add(child);
						source.ChildObjects.InnerList.RemoveAt(index);
						target.LastChild.SetOwner(target);
						ParagraphBase paragraphItem = child as ParagraphBase;
						// StartPos continues from the EndPos of the child just before it in
						// target, or is 0 when the field is the only child.
						paragraphItem.StartPos = target.ChildObjects.Count > 1 ? 
									   (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos : 0;
					}
					else {
						target.ChildObjects.Add(child);
					}
				}
			}

			/// <summary>
			/// The element is built the same way whatever isDeleted is; the text itself goes out
			/// through the single-argument aext call.
			/// </summary>
			void WriteText(string text, bool isDeleted) {
				if (isDeleted) {
					writer.aexu(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
				}
				else {
					writer.aexu(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
				}
				writer.aexs(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
				writer.aext(text);
				writer.aexs();
			}
			
			/// <summary>
			/// Writes two groups, each with the TOC field's character properties: the first adds a
			/// second four-argument aexs call when the field is locked, and the second carries the
			/// TOC field code.
			/// </summary>
			void WriteTableOfContents(TableOfContent toc) {
				writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
				WriteCharacterProperties(toc.TOCField.CharacterFormat);
				writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
				writer.aexs(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
				if (toc.TOCField.IsLocked) {
					writer.aexs(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
				}
				writer.aexs();
				writer.aexs();
				writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
				WriteCharacterProperties(toc.TOCField.CharacterFormat);
				writer.aext(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
				writer.aext(GetFieldCode(FieldType.FieldTOC));
				// UpdateFormattingString must run before FormattingString is read, so the written
				// switches match the current TOC settings.
				toc.UpdateFormattingString();
				
				writer.aext(BookmarkStart.b("", 19) + toc.FormattingString);
				writer.aexs();
				writer.aexs();
			}
    }
