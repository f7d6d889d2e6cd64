/*
 * Handles two steps of reading the token stream. ParseToken takes the current control-word text in
 * CurrentStyleName, cuts trailing text off it, drops its first character, passes the name and the
 * parts from SplitFieldParts to HandleToken, and sends any remaining text to ProcessText.
 * ApplyParagraphState runs when the lexer is told a group has started. It saves the converter's
 * current state onto many stacks: colors, code page, builder, property bag and paragraph format.
 * The two methods share charOffset, IndentStack, isPendingNumber, hasPendingParagraph and
 * ListNameStack.
 */
using System;
using System.Drawing.Text;
using System.Web;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Collections;
using System.Xml;
using System.Drawing.Imaging;
using WelriTec.Drawing;

partial class DocumentConverter: IDisposable
{
	private void ParseToken()
	{
		int key = 13;
		string leftOver = string.Empty;
		this.isEscaped = false;
		// The token is first marked as a control word; it is re-marked as text only when the
		// parser is idle and the second character is a quote or tilde.
		this.Lexer.noj(RtfTokenType.ControlWord);
		if (this.whq() == ParseState.Idle && this.CurrentStyleName.Length > 1 && (this.CurrentStyleName[1] == '\'' || this.CurrentStyleName[1] == '~'))
		{
			this.Lexer.noj(RtfTokenType.Text);
			if (this.isObjectMode && this.hasPendingParagraph)
			{
				this.hasPendingParagraph = false;
			}
		}
		else
		{
			if (this.CurrentStyleName.EndsWith(BookmarkStart.b("È\u00d5\u00d7\u00d6\u00ce", key)))
			{
				this.CurrentStyleName = this.CurrentStyleName.TrimEnd(new char[]
				{
					'?'
				});
				// A match here sets isPendingNumber, which later lowers charOffset by one for the
				// trailing text.
				if (this.CurrentStyleName.StartsWith(BookmarkStart.b("\u00d5\u00dc\u00d3\u00d8\u00d6\u00da", key)))
				{
					this.isPendingNumber = true;
				}
			}
			else if (this.CurrentStyleName.Contains(BookmarkStart.b("Ú¿", key)))
			{
				leftOver = this.CurrentStyleName.Substring(this.CurrentStyleName.IndexOf(BookmarkStart.b("±", key)));
				this.CurrentStyleName = this.CurrentStyleName.Substring(0, this.CurrentStyleName.IndexOf(BookmarkStart.b("²", key)));
				if (this.CurrentStyleName.StartsWith(BookmarkStart.b("ÈÓ××ÄÒÑÔÕÒÓÚÑÐ", key)) && leftOver.StartsWith(BookmarkStart.b("\u0011", key)))
				{
					this.isPendingNumber = true;
					leftOver = leftOver.Substring(1);
				}
			}
			else if (this.CurrentStyleName.Contains(BookmarkStart.b("ÄÐÔ", key)))
			{
				// Splits at the first space, or past an empty second word. For "abc def" the words
				// are ["abc","def"], so splitAt is 4, leftOver is "def" and the name becomes "abc
				// ". For "abc  def" the words are ["abc","","def"], so splitAt is 3+0+1=4 and
				// leftOver is " def". A single word leaves splitAt at -1 and nothing is cut.
				string[] words = this.CurrentStyleName.Split(new char[]
				{
					' '
				}, StringSplitOptions.None);
				int splitAt = -1;
				if (words.Length == 2 && !string.IsNullOrEmpty(words[1].Trim()))
				{
					splitAt = words[0].Length + 1;
				}
				else if (words.Length > 2)
				{
					if (string.IsNullOrEmpty(words[1].Trim()))
					{
						splitAt = words[0].Length + words[1].Length + 1;
					}
					else
					{
						splitAt = words[0].Length + 1;
					}
				}
				if (splitAt > 0)
				{
					leftOver = this.CurrentStyleName.Substring(splitAt);
					this.CurrentStyleName = this.CurrentStyleName.Substring(0, splitAt);
				}
			}
			// Trimming removes the space left at the end of the name by the split above.
			this.CurrentStyleName = this.CurrentStyleName.Trim();
		}
		// Removes the leading character in both branches, so "\par" becomes "par". The checks
		// before this line therefore read the second character at index 1.
		this.CurrentStyleName = this.CurrentStyleName.Substring(1);
		if (this.CurrentStyleName == BookmarkStart.b("", key) || this.CurrentStyleName == BookmarkStart.b("", key) || this.CurrentStyleName == BookmarkStart.b("", key))
		{
			this.ProcessText(this.CurrentStyleName);
		}
		if (this.CurrentStyleName == BookmarkStart.b("í£©É", key))
		{
			if (!this.hasPendingParagraph)
			{
				this.ListNameStack.Push(BookmarkStart.b("", key));
			}
			this.hasPendingParagraph = true;
		}
		// SplitFieldParts must return at least three entries: parts[0] and parts[1] are passed to
		// HandleToken and saved in fields, and parts[2] holds any trailing text.
		string[] parts = this.SplitFieldParts(this.CurrentStyleName);
		if (this.CurrentStyleName == BookmarkStart.b("÷ª¬·ª»½¤¤", key))
		{
			this.whw()[BookmarkStart.b("", key)] = string.Empty;
			this.Lexer.nok(false);
		}
		this.HandleToken(this.CurrentStyleName, parts[0], parts[1]);
		this.controlWordName = parts[0];
		this.charCodeText = parts[1];
		if (!string.IsNullOrEmpty(leftOver))
		{
			// The leftover text is shifted by the same charOffset the trailing-text path uses.
			leftOver = leftOver.Substring(this.charOffset);
			this.ProcessText(leftOver);
		}
		if (string.IsNullOrEmpty(parts[2]) || parts[0].StartsWith(BookmarkStart.b("", key)))
		{
			return;
		}
		if (parts[0] == BookmarkStart.b("", key))
		{
			// charOffset is reset from the top of IndentStack, which ApplyParagraphState fills
			// with SectionCounter. A pending number then lowers it once, for example from 2 to 1,
			// before the text is cut.
			if (this.IndentStack.Count > 0)
			{
				this.charOffset = this.IndentStack.Peek();
			}
			if (this.isPendingNumber)
			{
				this.charOffset--;
				this.isPendingNumber = false;
			}
			this.ProcessText(parts[2].Substring(this.charOffset));
			return;
		}
		if (this.CurrentStyleName.StartsWith(BookmarkStart.b("", key))
			|| this.CurrentStyleName.StartsWith(BookmarkStart.b("", key))
			|| this.CurrentStyleName.StartsWith(BookmarkStart.b("", key))
			|| this.CurrentStyleName.StartsWith(BookmarkStart.b("", key)))
		{
			return;
		}
		this.ProcessText(parts[2]);
	}
	/// <summary>
	/// True when the parser is not idle or when any of the three run, inline or bullet flags is
	/// set.
	/// </summary>
	private bool IsTextPending()
	{
		return this.whq() != ParseState.Idle || this.hasPendingRun || this.IsInlineMode || this.IsBulletMode;
	}
	private void ApplyParagraphState()
	{
		int key = 13;
		// A table that is still open when the document has ended, outside a footnote, is closed
		// before the new group's state is saved.
		if (this.currentTable != null && !this.isFootnote && this.isDocumentEnded)
		{
			this.CloseTable(0);
			this.isDocumentEnded = false;
		}
		if (this.IsTableMode && this.whq() == ParseState.Idle)
		{
			this.StyleNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.HiddenStack.Count > 0)
		{
			this.HiddenStack.Push(false);
		}
		// Stacks that may still be null are created on first use; their marker pushes below depend
		// on their own mode flags.
		if (this.textStack == null)
		{
			this.textStack = new Stack<string>();
		}
		if (this.flagStack != null && this.flagStack.Count > 0)
		{
			this.flagStack.Push(true);
		}
		this.textStack.Push(BookmarkStart.b("", key));
		// Every call pushes exactly one entry onto ColorTableStack, DrawingStack, IndentStack,
		// LevelStack, PropertyBagStack and ParagraphFormatStack.
		this.ColorTableStack.Push(this.CloneLevelMap(this.ColorTable));
		this.DrawingStack.Push(this.breakKind);
		if (this.GroupNames != null && this.GroupNames.Count > 0)
		{
			this.GroupNames.Push(BookmarkStart.b("", key));
		}
		if (this.footerStack == null)
		{
			this.footerStack = new Stack<string>();
		}
		if (this.isCompleted && this.isDefaultFont && this.footerStack != null)
		{
			this.footerStack.Push(BookmarkStart.b("", key));
		}
		if (this.ValueStack == null)
		{
			this.ValueStack = new Stack<string>();
		}
		if (this.isCompleted && this.ValueStack != null)
		{
			this.ValueStack.Push(BookmarkStart.b("", key));
		}
		if (this.UnitStack == null)
		{
			this.UnitStack = new Stack<string>();
		}
		if (this.isNoBreak && this.UnitStack != null)
		{
			this.UnitStack.Push(BookmarkStart.b("", key));
		}
		if (this.ParagraphStyleStack != null)
		{
			this.ParagraphStyleStack.Push(BookmarkStart.b("", key));
		}
		this.Lexer.noj(RtfTokenType.GroupStart);
		this.IndentStack.Push(this.SectionCounter);
		// Without an encoding, 0 is saved in place of a code page.
		if (this.codePageEncoding != null)
		{
			this.LevelStack.Push(this.codePageEncoding.CodePage);
		}
		else
		{
			this.LevelStack.Push(0);
		}
		if (this.IsTextPending())
		{
			this.StyleNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.hasPendingText)
		{
			this.FontNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.isPendingSection2)
		{
			this.KeywordStack.Push(BookmarkStart.b("", key));
		}
		if (this.hasPendingParagraph)
		{
			this.ListNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.isInColumns || this.hasPendingBreak)
		{
			this.ShadingNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.isInline)
		{
			this.FontStack.Push(BookmarkStart.b("", key));
		}
		// With cell spacing, the builder goes to SavedBuilderStack, and only when LanguageStack's
		// top matches. Without cell spacing it goes to BuilderStack at the lines below. So a call
		// with cell spacing and no match saves no builder.
		if (this.hasCellSpacing)
		{
			if (this.LanguageStack.Peek() == BookmarkStart.b("", key))
			{
				this.SavedBuilderStack.Push(this.CurrentBuilder.wku());
			}
			this.LanguageStack.Push(BookmarkStart.b("", key));
		}
		if (this.isHyperlink)
		{
			this.levelStack.Push(BookmarkStart.b("", key));
		}
		if (this.isFieldOpen)
		{
			this.ShapeNameStack.Push(BookmarkStart.b("", key));
		}
		if (this.IsSkipping)
		{
			this.TextStack.Push(BookmarkStart.b("", key));
		}
		if (this.hasTabStops)
		{
			this.HeaderStack.Push(BookmarkStart.b("", key));
		}
		if (!this.hasCellSpacing)
		{
			this.BuilderStack.Push(this.CurrentBuilder.wku());
		}
		this.PropertyBagStack.Push(new Dictionary<string, object>());
		// The current paragraph's format is copied into a new ParagraphFormat through
		// ImportContainer and jea. Null is pushed when there is no paragraph, so this stack still
		// gains one entry per call.
		if (this.currentParagraph != null)
		{
			WelriTec.Formatting.ParagraphFormat paragraphFormat = new WelriTec.Formatting.ParagraphFormat(this.document);
			paragraphFormat.ImportContainer(this.currentParagraph.Format);
			paragraphFormat.jea(this.currentParagraph.Format);
			this.ParagraphFormatStack.Push(paragraphFormat);
		}
		else
		{
			this.ParagraphFormatStack.Push(null);
		}
	}
}
