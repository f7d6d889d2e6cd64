/*
 * Converts parsed rich-text tokens into document objects: it clears section headers and footers,
 * maps a shape's fill onto the document background, and routes each text token to a buffer or a
 * paragraph. ApplyBackground relies on GetGradientStyle and GetGradientVariant to turn fill angle
 * and focus values into shading settings. ProcessText is the central dispatcher: it checks many
 * parser flags and states shared across the class in a fixed order, and the first match decides
 * where the text goes. AppendItem, InsertItem and EnsureBreakFormat all act on whatever
 * CurrentParagraph returns at the time of the call.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentConverter : IDisposable
{
	/// <summary>
	/// Removes every child object from each header and footer of the section, keeping the
	/// containers themselves; a null section is ignored.
	/// </summary>
	private void ApplySectionHeaders(WelriTec.Section section)
	{
		if (section == null)
		{
			return;
		}
		foreach (WelriTec.HeaderFooter headerFooter in section.HeadersFooters)
		{
			headerFooter.ChildObjects.Clear();
		}
	}

	/// <summary>
	/// Copies a shape's fill onto the document background, choosing the background type from the
	/// fill type; fill types not listed leave the background untouched, and each handled branch
	/// stores the fill type through a numeric cast to BackgroundFillKind.
	/// </summary>
	private void ApplyBackground(ShapeObject shape)
	{
		DocPicture docPicture;
		BackgroundGradient gradient;
		switch (shape.Fill.FillType)
		{
			case EnumOptionValue.Solid:
				this.document.Background.Type = BackgroundType.Color;
				this.document.Background.Color = shape.FillColor;
				this.document.Background.FillType = (BackgroundFillKind)shape.Fill.FillType;
				return;
			case EnumOptionValue.Texture:
				this.document.Background.Type = BackgroundType.Texture;
				this.document.Background.Color = shape.FillColor;
				this.document.Background.ImageBytes = shape.Fill.ImageBytes;
				this.document.Background.FillType = (BackgroundFillKind)shape.Fill.FillType;
				// The bytes are loaded into a temporary picture only to read its size and format,
				// which are written onto the record GetOrAddRecord returns for those bytes.
				docPicture = new DocPicture(this.document);
				docPicture.LoadImage(this.document.Background.ImageBytes);
				this.document.Background.ImageRecord = this.document.Images.GetOrAddRecord(this.document.Background.ImageBytes);
				// Size.Truncate drops fractions, so a 100.7 by 50.2 picture is recorded as 100 by
				// 50.
				this.document.Background.ImageRecord.SetSize(Size.Truncate(docPicture.Size));
				this.document.Background.ImageRecord.SetImageFormat(docPicture.Image.RawFormat);
				this.document.Background.ImageRecord.SetByteLength(this.document.Background.ImageBytes.Length);
				return;
			case EnumOptionValue.Picture:
				// Picture fills keep the decoded image itself rather than an image record, and
				// leave the background color as it was.
				docPicture = new DocPicture(this.document);
				docPicture.LoadImage(shape.Fill.ImageBytes);
				this.document.Background.Type = BackgroundType.Picture;
				this.document.Background.Picture = docPicture.Image;
				this.document.Background.FillType = (BackgroundFillKind)shape.Fill.FillType;
				return;
			case EnumOptionValue.ShadeCenter:
			case EnumOptionValue.ShadeShape:
			case EnumOptionValue.ShadeScale:
				this.document.Background.Type = BackgroundType.Gradient;
				this.document.Background.Color = shape.FillColor;
				// The background's existing gradient object is modified in place rather than
				// replaced.
				gradient = this.document.Background.Gradient;
				gradient.Color1 = shape.Fill.Color;
				gradient.Color2 = shape.Fill.Color2;
				gradient.ShadingStyle = this.GetGradientStyle(shape.Fill.Angle, shape.Fill.FillType);
				gradient.ShadingVariant = this.GetGradientVariant(shape.Fill.Focus);
				this.document.Background.FillType = (BackgroundFillKind)shape.Fill.FillType;
				return;
		}
	}

	/// <summary>
	/// ShadeCenter and ShadeShape map directly; only other fill types use the angle, which is
	/// compared exactly, so -90.0 gives Vertical while -89.9 or 0 falls through to Horizontal.
	/// </summary>
	private GradientShadingStyle GetGradientStyle(double angle, EnumOptionValue fillType)
	{
		if (fillType == EnumOptionValue.ShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (fillType == EnumOptionValue.ShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		if (angle == -135.0)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (angle == -90.0)
		{
			return GradientShadingStyle.Vertical;
		}
		if (angle == -45.0)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Only focus values -50, 50 and 100 have their own variant; any other value, including 0,
	/// gives ShadingDown.
	/// </summary>
	private GradientShadingVariant GetGradientVariant(int focus)
	{
		switch (focus)
		{
			case -50:
				return GradientShadingVariant.ShadingOut;
			case 50:
				return GradientShadingVariant.ShadingMiddle;
			case 100:
				return GradientShadingVariant.ShadingUp;
			default:
				return GradientShadingVariant.ShadingDown;
		}
	}

	/// <summary>
	/// Returns the text unchanged when the active tag equals the decoded marker or the current
	/// token is text; otherwise returns null if the current style name has at most one character,
	/// else the text minus its first character, so "xabc" becomes "abc".
	/// </summary>
	private string TrimLeadingChar(string text)
	{
		if (this.ActiveTag == BookmarkStart.DecodeString("", 7))
		{
			return text;
		}
		if (this.Lexer.GetTokenType() == RtfTokenType.Text)
		{
			return text;
		}
		if (this.CurrentStyleName.Length <= 1)
		{
			return null;
		}
		text = text.Substring(1, text.Length - 1);
		return text;
	}

	/// <summary>
	/// True only while text is pending, an anchor is deferred and the lexer reports an open group;
	/// ProcessText then hands the token to ProcessPicture.
	/// </summary>
	private bool HasPendingGroup()
	{
		return this.hasPendingText && this.hasDeferredAnchor && this.Lexer.IsGroupOpen();
	}

	/// <summary>
	/// Each check returns once it handles the text, so reordering these branches changes where text
	/// ends up; most branches append to a pending buffer, and only the body branch below writes a
	/// TextRange into the paragraph.
	/// </summary>
	private void ProcessText(string text)
	{
		if (text.StartsWith(BookmarkStart.DecodeString("", 3)) && text.Contains(BookmarkStart.DecodeString("", 3)) && this.Lexer.GetKeyword() == BookmarkStart.DecodeString("", 3))
		{
			return;
		}
		if (this.isCompleted && this.isDefaultFont && this.oleObject != null)
		{
			this.LastValue += text.Trim();
			return;
		}
		if (this.isCompleted && this.isPendingBullet)
		{
			this.isPendingBullet = false;
			this.Lexer.SetSkipFlag(true);
			this.Lexer.SetTokenFlag(false);
			if (this.oleObject != null)
			{
				this.oleObject.AppendObjectData(text);
			}
			return;
		}
		if (this.isNoBreak)
		{
			this.CurrentUnit += text.Trim();
			return;
		}
		if (this.GetKeywordMap().ContainsKey(BookmarkStart.DecodeString("", 3)))
		{
			this.Lexer.SetSkipFlag(true);
		}
		// A pending run means the text is a bullet character, stored on the current list level,
		// which is created first if none exists.
		if (this.hasPendingRun || text == null)
		{
			if (this.hasPendingRun && text != null)
			{
				if (this.CurrentListLevel() == null)
				{
					this.AddListLevel(new ListLevel(this.document));
				}
				this.CurrentListLevel().BulletCharacter = text;
			}
			return;
		}
		// Both the converter and the lexer mark the token as text before the remaining branches
		// run, even those that only buffer it.
		this.lastTokenType = RtfTokenType.Text;
		this.Lexer.SetTokenType(RtfTokenType.Text);
		if (!this.IsNested && this.HasPendingGroup())
		{
			this.ProcessPicture();
			return;
		}
		// Early font-table text extends the current style's name; when that style is the current
		// font, a Normal style is added with that font name at 12 points.
		if (this.GetParseState() == ParseState.FontTable && !this.hasPendingParagraph)
		{
			this.CurrentStyle.SetName(this.CurrentStyle.GetName() + text);
			if (this.currentFont == this.CurrentStyle)
			{
				WelriTec.Documents.Style style = this.document.AddStyle(BuiltinStyle.Normal);
				style.CharacterFormat.FontName = this.CurrentStyle.GetName();
				style.CharacterFormat.FontSize = 12f;
			}
			return;
		}
		// Later font-table text becomes the substitute for the current name, overwriting any
		// earlier entry so a repeated name keeps the last value.
		if (this.GetParseState() == ParseState.FontTable && this.inFontTable)
		{
			if (this.document.FontSubstitutionTable.ContainsKey(this.CurrentStyle.GetName()))
			{
				this.document.FontSubstitutionTable[this.CurrentStyle.GetName()] = text;
			}
			else
			{
				this.document.FontSubstitutionTable.Add(this.CurrentStyle.GetName(), text);
			}
			return;
		}
		if (this.GetParseState() == ParseState.Footnote)
		{
			this.pendingFootnoteText += text;
			return;
		}
		if (this.isPendingParagraph)
		{
			this.PendingFieldResult += text;
			return;
		}
		if (this.isInBookmark)
		{
			this.PendingFieldResult += text;
			return;
		}
		if (this.isPendingList)
		{
			this.PendingFieldCode += text;
			return;
		}
		if (this.isPendingBreak)
		{
			this.PendingFieldCode += text;
			return;
		}
		if (this.IsBulletMode)
		{
			this.ApplyCustomProperty();
			return;
		}
		if (this.IsInlineMode)
		{
			this.ApplyBuiltinProperties();
			return;
		}
		if (this.hasLayout && this.formFieldSource != null)
		{
			this.EmitText(text);
			return;
		}
		if (this.hasLayout && this.currentBookmark != BookmarkStart.DecodeString("", 3) && !this.hasPendingText && this.hasCellSpacing)
		{
			// Text starting with a digit gets the decoded separator inserted before it is appended
			// to the picture data; other text is appended as is.
			if (!text.StartsWith(BookmarkStart.DecodeString("", 3)) && text.Length > 0 && char.IsNumber(text, 0))
			{
				this.pendingPictureData = this.pendingPictureData + BookmarkStart.DecodeString("", 3) + text;
			}
			else
			{
				this.pendingPictureData += text;
			}
			return;
		}
		if (this.hasCaption && !this.hasPendingText && !this.IsNested && this.hasCellSpacing && !this.isFieldOpen)
		{
			if (text == BookmarkStart.DecodeString("", 3))
			{
				this.textBuffer += BookmarkStart.DecodeString("", 3);
			}
			else
			{
				this.textBuffer += text;
			}
			return;
		}
		// Body text reaches the paragraph only when no pending text, inline mode or skipping is
		// active and the paragraph, field and cell-spacing flags allow it.
		if (this.GetParseState() == ParseState.Body
			&& ((!this.hasPendingParagraph && !this.isFieldOpen) || (this.hasPendingParagraph && this.isInline) || this.isInTextbox)
			&& !this.IsInlineMode
			&& !this.hasPendingText
			&& ((!this.hasCellSpacing && !this.isPendingSection) || this.isFieldOpen)
			&& !this.IsSkipping)
		{
			if (this.currentBookmark != null && this.currentBookmark.StartsWith(BookmarkStart.DecodeString("", 3)) && this.isEscaped)
			{
				this.isEscaped = false;
			}
			// When the builder matches the saved state and the paragraph ends in a text range that
			// differs from the decoded marker, the text is merged into that range instead of
			// starting a new run.
			if (this.CurrentBuilder == this.savedState
				&& this.CurrentParagraph().Items.Count != 0
				&& this.CurrentParagraph().LastItem.DocumentObjectType == DocumentObjectType.TextRange
				&& (this.CurrentParagraph().LastItem as TextRange).Text != BookmarkStart.DecodeString("", 3))
			{
				(this.CurrentParagraph().LastItem as TextRange).Text += text;
			}
			else
			{
				this.currentTextRange = new TextRange(this.document);
				this.currentTextRange.Text = text;
				this.AppendItem(this.currentTextRange);
				this.ApplyRunFormat(this.currentTextRange.CharacterFormat, this.CurrentBuilder);
			}
			// A clone of the current builder is saved whenever the two differ, giving the merge
			// test above its comparison value for the next token.
			if (this.CurrentBuilder != this.savedState)
			{
				this.savedState = this.CurrentBuilder.Clone();
			}
			this.isInBookmark = false;
			return;
		}
		// Style text accumulates in PendingText, and once it equals the decoded marker a deferred
		// anchor is flagged, which HasPendingGroup later reads.
		if (this.isPendingStyle)
		{
			this.PendingText += text;
			if (this.PendingText == BookmarkStart.DecodeString("", 3))
			{
				this.hasDeferredAnchor = true;
			}
			return;
		}
		if (this.isLocked)
		{
			this.PendingDestination += text;
			return;
		}
		// Text that matched no earlier branch is kept only while the flag stack holds entries;
		// otherwise it is dropped.
		if (this.flagStack != null && this.flagStack.Count > 0)
		{
			this.CurrentText += text;
		}
	}

	private void AppendItem(IDocumentObject item)
	{
		this.CurrentParagraph().Items.Add(item);
	}

	private void InsertItem(int index, IDocumentObject item)
	{
		this.CurrentParagraph().Items.Insert(index, item);
	}

	/// <summary>
	/// Only an empty paragraph gets the current run formatting applied to its break character, so
	/// its paragraph mark still carries that formatting.
	/// </summary>
	private void EnsureBreakFormat()
	{
		if (this.CurrentParagraph().Items.Count == 0)
		{
			this.ApplyRunFormat(this.CurrentParagraph().BreakCharacterFormat, this.CurrentBuilder);
		}
	}
}
