/*
 * Handles several steps of RTF import that share importer state: equal column widths from page
 * size and margins, text from setting keywords, shading values mapped to texture styles, and
 * formatting saved and restored around list levels and paragraph ends. StartListLevel saves the
 * current paragraph and character properties, then opens a blank paragraph with fresh level
 * formats. RestoreListFormat copies those level formats into the current list level when a break
 * is pending. Unless it returns early, it then finishes the paragraph and opens a new one that
 * inherits style, paragraph format and list settings. Fields such as isBreakPending,
 * baseParagraphFormat and savedParagraphState carry state between these calls.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfImporter : IDisposable
{
	/// <summary>
	/// Missing margins count as zero, and each gap between adjacent columns takes 36 units.
	/// Example: page width 612, margins 72 and 72, two columns gives 612 - 144 = 468, minus 36 =
	/// 432, so each column is 216. A columnCount of 0 makes the float division give a non-finite
	/// result.
	/// </summary>
	private float CalculateColumnWidth(int columnCount)
	{
		float leftMargin = this.ListContext.GetLeftMargin().HasValue ? this.ListContext.GetLeftMargin().Value : 0f;
		float rightMargin = this.ListContext.GetRightMargin().HasValue ? this.ListContext.GetRightMargin().Value : 0f;
		float availableWidth = this.ListContext.PageSize.Width - (leftMargin + rightMargin);
		float contentWidth = availableWidth - 36 * (columnCount - 1);
		return contentWidth / columnCount;
	}

	/// <summary>
	/// Acts only outside a paragraph, or inside a header or comment. The text's prefix picks how a
	/// value is derived, and only a non-null value reaches HandleTextInput.
	/// </summary>
	private void ParseSettingValue(string text)
	{
		string value = null;
		if (!this.IsInParagraph || this.IsInHeader || this.IsInComment)
		{
			// If the prefix count is positive, TryDecrementRemainingTabs consumes one and this
			// branch is skipped. Only when no count remains does the text mark a list and get
			// decoded.
			if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)) && !this.TryDecrementRemainingTabs())
			{
				this.IsInList = true;
				value = this.DecodeEscapedText(text);
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)) && text.Length > 3)
			{
				// Drops the first three characters: a five-character text keeps its last two.
				value = text.Substring(3, text.Length - 3);
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)) && text.Length > 3)
			{
				value = this.DecodeEscapedText(text);
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
			{
				value = text.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 4), '\u001e'.ToString());
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
			{
				value = text.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 4), '\u00a0'.ToString());
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
			{
				value = text;
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
			{
				value = text;
			}
			else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
			{
				// The second part of the split keyword supplies the separator characters. The
				// second non-empty piece of the text becomes the value, and with fewer pieces
				// nothing is forwarded.
				string[] parts = this.SplitKeyword(text);
				if (parts.Length == 2 && parts[1] != string.Empty)
				{
					string[] pieces = text.Split(parts[1].ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (pieces.Length > 1)
					{
						value = pieces[1];
					}
				}
			}
		}
		if (value != null)
		{
			this.HandleTextInput(value);
		}
	}

	private bool TryDecrementRemainingTabs()
	{
		// A count of zero or below is left unchanged and gives false. Otherwise the count drops by
		// one and the result is true, since it cannot then be negative.
		if (this.prefixLength <= 0)
		{
			return false;
		}
		this.prefixLength--;
		return this.prefixLength >= 0;
	}

	/// <summary>
	/// Values are hundredths of a percent in steps of 250, for example 1250 → 12.5%. Zero, off-step
	/// or out-of-range values give TextureNone.
	/// </summary>
	private TextureStyle ToTextureStyle(int value)
	{
		switch (value)
		{
			case 250:
				return TextureStyle.Texture2Pt5Percent;
			case 500:
				return TextureStyle.Texture5Percent;
			case 750:
				return TextureStyle.Texture7Pt5Percent;
			case 1000:
				return TextureStyle.Texture10Percent;
			case 1250:
				return TextureStyle.Texture12Pt5Percent;
			case 1500:
				return TextureStyle.Texture15Percent;
			case 1750:
				return TextureStyle.Texture17Pt5Percent;
			case 2000:
				return TextureStyle.Texture20Percent;
			case 2250:
				return TextureStyle.Texture22Pt5Percent;
			case 2500:
				return TextureStyle.Texture25Percent;
			case 2750:
				return TextureStyle.Texture27Pt5Percent;
			case 3000:
				return TextureStyle.Texture30Percent;
			case 3250:
				return TextureStyle.Texture32Pt5Percent;
			case 3500:
				return TextureStyle.Texture35Percent;
			case 3750:
				return TextureStyle.Texture37Pt5Percent;
			case 4000:
				return TextureStyle.Texture40Percent;
			case 4250:
				return TextureStyle.Texture42Pt5Percent;
			case 4500:
				return TextureStyle.Texture45Percent;
			case 4750:
				return TextureStyle.Texture47Pt5Percent;
			case 5000:
				return TextureStyle.Texture50Percent;
			case 5250:
				return TextureStyle.Texture52Pt5Percent;
			case 5500:
				return TextureStyle.Texture55Percent;
			case 5750:
				return TextureStyle.Texture57Pt5Percent;
			case 6000:
				return TextureStyle.Texture60Percent;
			case 6250:
				return TextureStyle.Texture62Pt5Percent;
			case 6500:
				return TextureStyle.Texture65Percent;
			case 6750:
				return TextureStyle.Texture67Pt5Percent;
			case 7000:
				return TextureStyle.Texture70Percent;
			case 7250:
				return TextureStyle.Texture72Pt5Percent;
			case 7500:
				return TextureStyle.Texture75Percent;
			case 7750:
				return TextureStyle.Texture77Pt5Percent;
			case 8000:
				return TextureStyle.Texture80Percent;
			case 8250:
				return TextureStyle.Texture82Pt5Percent;
			case 8500:
				return TextureStyle.Texture85Percent;
			case 8750:
				return TextureStyle.Texture87Pt5Percent;
			case 9000:
				return TextureStyle.Texture90Percent;
			case 9250:
				return TextureStyle.Texture92Pt5Percent;
			case 9500:
				return TextureStyle.Texture95Percent;
			case 9750:
				return TextureStyle.Texture97Pt5Percent;
			default:
				return TextureStyle.TextureNone;
		}
	}

	private void StartListLevel()
	{
		this.FontNameStack.Push(Spire.CompoundFile.Doc.ClipboardData.b("", 7));
		// When a break is pending and the keyword matches, numbering continues and the base
		// paragraph format is reapplied first.
		if (this.isBreakPending && this.CurrentKeyword2 == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
		{
			this.GetCurrentParagraph().ListFormat.ContinueListNumbering();
			this.CopyParagraphFormat(this.baseParagraphFormat, this.GetCurrentParagraph().Format);
		}
		// The paragraph and character properties are saved before CurrentFormat is reset, so later
		// code can restore them.
		this.listParagraph = this.GetCurrentParagraph().Clone() as Paragraph;
		this.savedListState = this.CurrentFormat.Clone2();
		this.CurrentFormat = new CharacterProperties();
		this.AddItem(new Paragraph(this.document));
		this.DisableWidowControl(this.GetCurrentParagraph().Format);
		// Fresh level formats collect the properties of the level being read, and
		// RestoreListFormat later copies them into the list level.
		this.levelCharacterFormat = new CharacterFormat(this.document);
		this.levelParagraphFormat = new ParagraphFormat(this.document);
		this.IsInSection = true;
	}

	private void RestoreListFormat()
	{
		this.inPictureDataGroup = false;
		this.ControlWordStack.Clear();
		// The character format is saved only once and is reused at the end to restore it.
		if (this.savedParagraphState == null)
		{
			this.savedParagraphState = this.CreateProperties();
			this.CopyTextFormat(this.CurrentFormat, this.savedParagraphState);
		}
		if (this.GetCurrentParagraph().ListFormat.CurrentListStyle != null && this.isBreakPending)
		{
			this.CopyParagraphFormat(this.levelParagraphFormat, this.GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat);
			this.CopyCharacterFormat(this.levelCharacterFormat, this.GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat);
		}
		this.cellSpanCount = 0;
		this.baseParagraphFormat = this.GetCurrentParagraph().Format;
		IParagraph previous = this.GetCurrentParagraph();
		// Inside a paragraph, or on the matching keyword, no new paragraph is started unless in a
		// table cell.
		if ((this.IsInParagraph || this.CurrentKeyword2 == Spire.CompoundFile.Doc.ClipboardData.b("", 3)) && !this.IsInTableCell)
		{
			return;
		}
		// Builds any table, closes the current paragraph, then starts a new one.
		this.BuildTable();
		this.FinishParagraph(this.GetCurrentParagraph());
		this.currentParagraph = new Paragraph(this.document);
		this.DisableWidowControl(this.currentParagraph.Format);
		if (previous != null && previous.StyleName != null)
		{
			((IStyleHolder)this.currentParagraph).ApplyStyle(previous.StyleName);
		}
		this.CopyParagraphFormat(this.baseParagraphFormat, this.GetCurrentParagraph().Format);
		// Tabs are cleared so the new paragraph does not carry the previous one's tab stops.
		this.currentParagraph.Format.Tabs.Clear();
		if (previous != null && previous.ListFormat.CurrentListStyle != null && this.isBreakPending && this.GetPreviousToken() != Spire.CompoundFile.Doc.ClipboardData.b("", 3))
		{
			this.GetCurrentParagraph().ListFormat.ImportFrom(previous.ListFormat);
		}
		// The saved character format is restored only when the next token matches.
		if (this.GetNextToken() != Spire.CompoundFile.Doc.ClipboardData.b("", 3))
		{
			return;
		}
		// Non-empty text color and highlight are captured first so that restoring the saved state
		// does not overwrite them.
		Color textColor = (this.CurrentFormat != null) ? this.CurrentFormat.TextColor : new Color();
		Color highlight = (this.CurrentFormat != null) ? this.CurrentFormat.Highlight : new Color();
		this.CopyTextFormat(this.savedParagraphState, this.CurrentFormat);
		if (!textColor.IsEmpty)
		{
			this.CurrentFormat.TextColor = textColor;
		}
		if (!highlight.IsEmpty)
		{
			this.CurrentFormat.Highlight = highlight;
		}
	}
}
