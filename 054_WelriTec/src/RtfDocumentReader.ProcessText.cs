/*
 * Part of the RTF reader that decides where each piece of text from the tokenizer goes, and that
 * turns a shape's fill into the document background. ProcessText tests the reader's state flags in
 * a fixed order. The first branch that matches either adds to a pending string buffer, fills a
 * table or style, or adds a TextRange to the container returned by wgl(). ApplyBackground uses
 * GetGradientShadingStyle and GetGradientShadingVariant to map gradient fills. The small helpers
 * at the end add items to that same wgl() container.
 */
using System;

internal partial class RtfDocumentReader
{
	#region Methods

	/// <summary>
	/// Empties the child objects of every header and footer in the section but keeps the header and
	/// footer objects themselves; a null section does nothing.
	/// </summary>
	private void ClearHeaderFooters(WelriTec.Section section)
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

	private void ApplyBackground(global::ShapeObject shape)
	{
		WelriTec.Fields.DocPicture docPicture;
		// Fill types without a case here leave the background as it was. Each case casts the shape
		// fill type to BackgroundFillType, which converts by the underlying enum value.
		switch (shape.Fill.FillType)
		{
			case WelriTec.Fields.Shape.FillType.Solid:
			{
				this.document.Background.Type = WelriTec.Documents.BackgroundType.Color;
				this.document.Background.Color = shape.FillColor;
				this.document.Background.FillType = (WelriTec.BackgroundFillType)shape.Fill.FillType;
				return;
			}
			case WelriTec.Fields.Shape.FillType.Picture:
			{
				// The DocPicture is used only to decode the bytes so its Image can be stored; it
				// is not added to the document.
				docPicture = new WelriTec.Fields.DocPicture(this.document);
				docPicture.LoadImage(shape.Fill.ImageBytes);
				this.document.Background.Type = WelriTec.Documents.BackgroundType.Picture;
				this.document.Background.Picture = docPicture.Image;
				this.document.Background.FillType = (WelriTec.BackgroundFillType)shape.Fill.FillType;
				return;
			}
			case WelriTec.Fields.Shape.FillType.Texture:
			{
				this.document.Background.Type = WelriTec.Documents.BackgroundType.Texture;
				this.document.Background.Color = shape.FillColor;
				this.document.Background.ImageBytes = shape.Fill.ImageBytes;
				this.document.Background.FillType = (WelriTec.BackgroundFillType)shape.Fill.FillType;
				// Texture keeps the raw bytes and also builds an image record. A throwaway
				// DocPicture supplies the size and format; Size.Truncate drops fractions, so 100.7
				// x 50.2 becomes 100 x 50.
				WelriTec.Fields.DocPicture docPicture1 = new WelriTec.Fields.DocPicture(this.document);
				docPicture1.LoadImage(this.document.Background.ImageBytes);
				this.document.Background.ImageRecord = this.document.Images.frt(this.document.Background.ImageBytes);
				this.document.Background.ImageRecord.SetSize(System.Drawing.Size.Truncate(docPicture1.Size));
				this.document.Background.ImageRecord.SetImageFormat(docPicture1.Image.RawFormat);
				this.document.Background.ImageRecord.SetByteLength(this.document.Background.ImageBytes.Length);
				return;
			}
			// All three shade fills become a gradient: the style comes from the angle and fill
			// type, the variant from the focus.
			case WelriTec.Fields.Shape.FillType.ShadeCenter:
			case WelriTec.Fields.Shape.FillType.ShadeShape:
			case WelriTec.Fields.Shape.FillType.ShadeScale:
			{
				this.document.Background.Type = WelriTec.Documents.BackgroundType.Gradient;
				this.document.Background.Color = shape.FillColor;
				global::WelriTec.BackgroundGradient gradient = this.document.Background.Gradient;
				gradient.Color1 = shape.Fill.Color;
				gradient.Color2 = shape.Fill.Color2;
				gradient.ShadingStyle = this.GetGradientShadingStyle(shape.Fill.Angle, shape.Fill.FillType);
				gradient.ShadingVariant = this.GetGradientShadingVariant(shape.Fill.Focus);
				this.document.Background.FillType = (WelriTec.BackgroundFillType)shape.Fill.FillType;
				return;
			}
		}
	}

	/// <summary>
	/// ShadeCenter and ShadeShape decide the style no matter what the angle is. Other fills match
	/// the angle exactly, so -90.0 gives Vertical but -89.9, 0 or 45 fall through to Horizontal.
	/// </summary>
	private WelriTec.Documents.GradientShadingStyle GetGradientShadingStyle(double angle, WelriTec.Fields.Shape.FillType fillType)
	{
		if (fillType == WelriTec.Fields.Shape.FillType.ShadeCenter)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCorner;
		}
		if (fillType == WelriTec.Fields.Shape.FillType.ShadeShape)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCenter;
		}
		if (angle == -135)
		{
			return WelriTec.Documents.GradientShadingStyle.DiagonalUp;
		}
		if (angle == -90)
		{
			return WelriTec.Documents.GradientShadingStyle.Vertical;
		}
		if (angle == -45)
		{
			return WelriTec.Documents.GradientShadingStyle.DiagonalDown;
		}
		return WelriTec.Documents.GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Only the exact focus values -50, 50 and 100 have their own variant; any other focus,
	/// including 0, gives ShadingDown.
	/// </summary>
	private WelriTec.Documents.GradientShadingVariant GetGradientShadingVariant(int focus)
	{
		if (focus == -50)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingOut;
		}
		if (focus == 50)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;
		}
		if (focus == 100)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingUp;
		}
		return WelriTec.Documents.GradientShadingVariant.ShadingDown;
	}

	/// <summary>
	/// Returns the text unchanged when the control word matches a fixed string or the token is
	/// Text. Otherwise it drops the first character, so "xabc" gives "abc". The null result depends
	/// on the length of currentText, not of text.
	/// </summary>
	private string StripLeadingChar(string text)
	{
		if (this.controlWord == WelriTec.BookmarkStart.b("＀狀㻂⅄っ䑆", 8) || this.tokenizer.TokenType == WelriTec.Documents.RtfTokenType.Text)
		{
			return text;
		}
		if (this.currentText.Length <= 1)
		{
			return null;
		}
		text = text.Substring(1, text.Length - 1);
		return text;
	}

	/// <summary>
	/// True only when a break is pending, the end mark has been seen and the tokenizer has
	/// finished, all three at once.
	/// </summary>
	private bool ShouldFlushText()
	{
		if (!this.hasPendingBreak)
		{
			return false;
		}
		if (!this.hasEndMark)
		{
			return false;
		}
		if (!this.tokenizer.Finished)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each branch consumes the text and returns, so the order of the checks decides where text
	/// ends up; moving a branch changes that routing.
	/// </summary>
	private void ProcessText(string text)
	{
		// Text is dropped when it starts with one fixed string, contains another and the next
		// character matches a third.
		if (text.StartsWith(WelriTec.BookmarkStart.b("＀氂㻄⅁ぁ㙃て", 0))
			&& text.Contains(WelriTec.BookmarkStart.b("＀氂㻄⅁ぁ㕃㭅㑇ウえ", 0))
			&& this.tokenizer.PeekNextChar() == WelriTec.BookmarkStart.b("＀氂㻄⅁ぁ㙃よ", 0))
		{
			return;
		}
		if (this.inBorder && this.inSpacing && this.currentOleObject != null)
		{
			this.currentFontName += text.Trim();
			return;
		}
		// Clears the pending break and resets the tokenizer so that reading restarts. The text
		// goes to currentOleObject if there is one and is dropped otherwise.
		if (this.inBorder && this.pendingBreak)
		{
			this.pendingBreak = false;
			this.tokenizer.AtStart = true;
			this.tokenizer.Finished = false;
			if (this.currentOleObject != null)
			{
				this.currentOleObject.zq(text);
			}
			return;
		}
		if (this.inSection2)
		{
			this.currentLanguage += text.Trim();
			return;
		}
		// Sets AtStart without returning, so the text still runs through the checks below.
		if (this.whb().ContainsKey(WelriTec.BookmarkStart.b("＀氂㻄⅄っ䑆ྈ", 0)))
		{
			this.tokenizer.AtStart = true;
		}
		// Null text stops here, so every later branch can assume the text is not null. Inside a
		// field, the text replaces (not appends to) the bullet character, and a ListLevel is
		// created first if wgq() has none.
		if (this.inField || text == null)
		{
			if (this.inField && text != null)
			{
				if (this.wgq() == null)
				{
					this.wgn(new WelriTec.Documents.ListLevel(this.document));
				}
				this.wgq().BulletCharacter = text;
			}
			return;
		}
		// Setting the tokenizer token type to Text also makes later StripLeadingChar calls return
		// text unchanged.
		this.currentTokenType = WelriTec.Documents.RtfTokenType.Text;
		this.tokenizer.TokenType = WelriTec.Documents.RtfTokenType.Text;
		// When a flush is due, ProcessPicture runs in place of storing this text.
		if (!this.skipFlush && this.ShouldFlushText())
		{
			this.ProcessPicture();
			return;
		}
		// Appends to the current entry's value. When that entry is lastFont, a Normal style is
		// added using the value built so far as its font name, at 12 points.
		if (this.wgv() == ShapeKind.Default && !this.inParagraph)
		{
			this.currentEntry.wnr(string.Concat(this.currentEntry.wnq(), text));
			if (this.lastFont == this.currentEntry)
			{
				WelriTec.Documents.Style style = this.document.AddStyle(BuiltinStyle.Normal);
				style.CharacterFormat.FontName = this.currentEntry.wnq();
				style.CharacterFormat.FontSize = 12f;
			}
			return;
		}
		// Keyed by the current entry's value: an existing key is overwritten, so for a repeated
		// key the last text wins.
		if (this.wgv() == ShapeKind.Default && this.fontTableOpen)
		{
			string fontName = text;
			if (this.document.FontSubstitutionTable.ContainsKey(this.currentEntry.wnq()))
			{
				this.document.FontSubstitutionTable[this.currentEntry.wnq()] = fontName;
			}
			else
			{
				this.document.FontSubstitutionTable.Add(this.currentEntry.wnq(), fontName);
			}
			return;
		}
		if (this.wgv() == ShapeKind.Caption)
		{
			this.pendingCaption += text;
			return;
		}
		if (this.inListLevel)
		{
			this.pendingComment += text;
			return;
		}
		if (this.inBookmark)
		{
			this.pendingComment += text;
			return;
		}
		if (this.inShape)
		{
			this.pendingNotes += text;
			return;
		}
		if (this.inStyleBlock)
		{
			this.pendingNotes += text;
			return;
		}
		// These property helpers take no argument, so the text itself is not passed on.
		if (this.hasPendingState)
		{
			this.ApplyCustomProperty();
			return;
		}
		if (this.inTable)
		{
			this.ApplyBuiltinProperty();
			return;
		}
		if (this.inList && this.listFormat != null)
		{
			this.ApplyCharacterProperty(text);
			return;
		}
		if (this.inList && this.currentName != WelriTec.BookmarkStart.b("＀氂㻄⅄っ䑆ࡈ", 0) && !this.hasPendingBreak && this.inHyperlink)
		{
			// The length test runs before char.IsNumber, which keeps an empty string from being
			// indexed. Text that starts with a digit gets a fixed separator placed in front of it.
			if (text.StartsWith(WelriTec.BookmarkStart.b("＀戂㻄⅄っ䑆", 0)) || text.Length <= 0 || !char.IsNumber(text, 0))
			{
				this.pendingFieldCode += text;
			}
			else
			{
				this.pendingFieldCode = string.Concat(this.pendingFieldCode, WelriTec.BookmarkStart.b("＀氂㻄⅄ⅆ㩆㱈㝊㹌粎", 0), text);
			}
			return;
		}
		if (this.inPicture && !this.hasPendingBreak && !this.skipFlush && this.inHyperlink && !this.hasOverride)
		{
			// One specific value is swapped for a fixed replacement string; any other text is
			// appended as it is.
			if (text == WelriTec.BookmarkStart.b("＀戂㻄⅃っ䑆ࡈ", 0))
			{
				this.pendingHeaderText += WelriTec.BookmarkStart.b("＀氂㻄⅁ぁ㙃㭅㑇㽉", 0);
			}
			else
			{
				this.pendingHeaderText += text;
			}
			return;
		}
		if (this.wgv() == ShapeKind.Text
			&& ((!this.inParagraph && !this.hasOverride) || (this.inParagraph && this.inNumbering) || this.inRow)
			&& !this.inTable
			&& !this.hasPendingBreak
			&& (!(this.inHyperlink || this.inSection) || this.hasOverride)
			&& !this.flagSet)
		{
			if (this.currentName != null && this.currentName.StartsWith(WelriTec.BookmarkStart.b("＀氂㻄⅁ぁ㑅㙇㝉㕋み", 0)) && this.hasContent)
			{
				this.hasContent = false;
			}
			// Text is merged into the last TextRange when the context equals previousFormat and
			// that range is not a fixed marker text. Otherwise a new TextRange is added and
			// formatted from currentContext.
			if (this.currentContext == this.previousFormat
				&& this.wgl().Items.Count > 0
				&& this.wgl().LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange
				&& (this.wgl().LastItem as WelriTec.Fields.TextRange).Text != WelriTec.BookmarkStart.b("＀氂㻄⅁っ䑆ቇ㩉⭋籍翏向ㅓ歕㙗㑙㥛ろ佝ⱟ罡ӣץ䅧", 0))
			{
				(this.wgl().LastItem as WelriTec.Fields.TextRange).Text += text;
			}
			else
			{
				this.currentTextRange = new WelriTec.Fields.TextRange(this.document);
				this.currentTextRange.Text = text;
				this.AddDocumentObject(this.currentTextRange);
				this.ApplyCharacterFormat(this.currentTextRange.CharacterFormat, this.currentContext);
			}
			// previousFormat is refreshed from currentContext after a change, and the merge test
			// above compares against it.
			if (this.currentContext != this.previousFormat)
			{
				this.previousFormat = this.currentContext.wjz();
			}
			this.inBookmark = false;
			return;
		}
		if (this.hasPendingShape)
		{
			// Builds up lastFontName. Once it equals a fixed string, hasEndMark is set, which is
			// one of the three conditions ShouldFlushText needs.
			this.lastFontName += text;
			if (this.lastFontName == WelriTec.BookmarkStart.b("＀戂㻄⅃っ䑆", 0))
			{
				this.hasEndMark = true;
			}
			return;
		}
		if (this.inTextBox)
		{
			this.lastColorName += text;
			return;
		}
		// Last resort: text is kept in currentText2 only while formatStack has entries; otherwise
		// it is dropped.
		if (this.formatStack != null && this.formatStack.Count > 0)
		{
			this.currentText2 += text;
		}
	}

	private void AddDocumentObject(WelriTec.Interface.IDocumentObject item)
	{
		this.wgl().Items.Add(item);
	}

	private void InsertDocumentObject(int index, WelriTec.Interface.IDocumentObject item)
	{
		// The index must lie between 0 and Items.Count inclusive.
		this.wgl().Items.Insert(index, item);
	}

	private void FlushBreakFormat()
	{
		// The break character format is applied only while the container has no items, so an empty
		// container still carries the current character formatting.
		if (this.wgl().Items.Count == 0)
		{
			this.ApplyCharacterFormat(this.wgl().BreakCharacterFormat, this.currentContext);
		}
	}

	#endregion
}
