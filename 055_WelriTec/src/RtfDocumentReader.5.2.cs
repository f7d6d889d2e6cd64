/*
 * Maps parsed RTF state onto the document model: a shape's fill becomes the document background,
 * and each text token is routed by the reader's flags to the place it belongs. ProcessToken is the
 * hub for text tokens. It tests the flags in a fixed order, and the first branch that matches
 * handles the text and returns. Targets include OLE object data, list bullets, the font and style
 * tables, bookmarks, properties, form-field data, field text and text ranges in the current
 * paragraph. ApplyKeyword fills form-field data from a keyword table that is built once and kept
 * in StyleTables.
 */
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using FillType = WelriTec.Fields.Shape.FillType;

/// <summary>
/// Defines all methods for parsing RTF text into the Doc DOM
/// </summary>
internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Applies the Shape Fill Style to Document Background
	/// </summary>
	/// <param name="props">FillStyle properties</param>
	private void ApplyBackground(ShapeParagraph props)
	{
		// Pattern, Shade and any fill type without a case leave the background unchanged.
		FillType fillType = props.GetFillFormat().GetFillType();
		switch (fillType)
		{
			case FillType.Solid:
			{
				this.document.Background.Type = BackgroundType.Color;
				this.document.Background.Color = props.GetFillColor();
				// The numeric FillType value is cast straight into BackgroundFillType.
				this.document.Background.FillType = (BackgroundFillType)props.GetFillFormat().GetFillType();
				break;
			}
			case FillType.Pattern:
			case FillType.Shade:
			{
				break;
			}
			case FillType.Texture:
			{
				this.document.Background.Type = BackgroundType.Texture;
				this.document.Background.Color = props.GetFillColor();
				this.document.Background.ImageBytes = props.GetFillFormat().GetImageBytes();
				this.document.Background.FillType = (BackgroundFillType)props.GetFillFormat().GetFillType();
				// The DocPicture is loaded only to read the image's size and format for the image
				// record. The raw bytes stay on the background and are registered in the
				// document's image collection. Size.Truncate drops fractions, so 100.7 x 50.2
				// becomes 100 x 50.
				DocPicture docPicture = new DocPicture(this.document);
				docPicture.LoadImage(this.document.Background.ImageBytes);
				this.document.Background.ImageRecord = this.document.Images.AddImage(this.document.Background.ImageBytes);
				this.document.Background.ImageRecord.SetSize(Size.Truncate(docPicture.Size));
				this.document.Background.ImageRecord.SetFormat(docPicture.Image.RawFormat);
				this.document.Background.ImageRecord.SetLength(this.document.Background.ImageBytes.Length);
				break;
			}
			case FillType.Picture:
			{
				// Unlike Texture, this case stores only the decoded image; it sets no bytes,
				// colour or image record.
				DocPicture docPicture1 = new DocPicture(this.document);
				docPicture1.LoadImage(props.GetFillFormat().GetImageBytes());
				this.document.Background.Type = BackgroundType.Picture;
				this.document.Background.Picture = docPicture1.Image;
				this.document.Background.FillType = (BackgroundFillType)props.GetFillFormat().GetFillType();
				break;
			}
			case FillType.ShadeCenter:
			case FillType.ShadeShape:
			case FillType.ShadeScale:
			{
				// The fore colour becomes Color1 and the back colour Color2. The angle and fill
				// type choose the shading style, and the focus chooses the variant.
				this.document.Background.Type = BackgroundType.Gradient;
				this.document.Background.Color = props.GetFillColor();
				BackgroundGradient gradient = this.document.Background.Gradient;
				gradient.Color1 = props.GetFillFormat().GetForeColor();
				gradient.Color2 = props.GetFillFormat().GetBackColor();
				gradient.ShadingStyle = this.GetShadingStyle(props.GetFillFormat().GetAngle(), props.GetFillFormat().GetFillType());
				gradient.ShadingVariant = this.GetShadingVariant(props.GetFillFormat().GetFocus());
				this.document.Background.FillType = (BackgroundFillType)props.GetFillFormat().GetFillType();
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// The fill type is tested before the angle, so ShadeCenter and ShadeShape ignore the angle.
	/// Otherwise the angle must equal exactly -135, -90 or -45. Any other value, such as 0 or 90,
	/// gives Horizontal.
	/// </summary>
	private GradientShadingStyle GetShadingStyle(double angle, FillType fillType)
	{
		if (fillType == FillType.ShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (fillType == FillType.ShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		if (angle == -135)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (angle == -90)
		{
			return GradientShadingStyle.Vertical;
		}
		if (angle == -45)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Only the exact focus values -50, 50 and 100 are recognised; any other value, such as 0 or
	/// 25, gives ShadingDown.
	/// </summary>
	private GradientShadingVariant GetShadingVariant(int focus)
	{
		if (focus == -50)
		{
			return GradientShadingVariant.ShadingOut;
		}
		if (focus == 50)
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		if (focus == 100)
		{
			return GradientShadingVariant.ShadingUp;
		}
		return GradientShadingVariant.ShadingDown;
	}

	/// <summary>
	/// Returns text unchanged when altKey equals a fixed key or the current token is plain text.
	/// Returns null when currentSource has at most one character. Otherwise it drops the first
	/// character, so "xabc" becomes "abc".
	/// </summary>
	private string StripControlPrefix(string text)
	{
		if (this.altKey == BookmarkStart.b("", 17))
		{
			return text;
		}
		if (this.tokenizer.GetTokenType() == RtfTokenType.Text)
		{
			return text;
		}
		if (this.currentSource.Length <= 1)
		{
			return null;
		}
		text = text.Substring(1, text.Length - 1);
		return text;
	}

	/// <summary>
	/// True only when both pending flags are set and the tokenizer still holds a token.
	/// </summary>
	private bool IsTokenAvailable()
	{
		if (!this.hasPendingBreak)
		{
			return false;
		}
		if (!this.hasPendingBody)
		{
			return false;
		}
		return this.tokenizer.HasToken();
	}

	/// <summary>
	/// Processes a text token
	/// </summary>
	/// <param name="text">text</param>
	private void ProcessToken(string text)
	{
		Style style;
		// The OLE object type is taken from the first text token only, because the flag is cleared
		// after it.
		if (this.isCharacterOpen && this.isObjectTypePending && this.currentOleObject != null)
		{
			this.currentOleObject.ObjectType = text.Trim();
			this.isObjectTypePending = false;
			return;
		}
		// The tokenizer is switched to skip mode and out of text mode before the OLE data is
		// stored, so the tokens that follow are skipped.
		if (this.isCharacterOpen && this.isOleStartPending)
		{
			this.isOleStartPending = false;
			this.tokenizer.SetSkipMode(true);
			this.tokenizer.SetTextMode(false);
			if (this.currentOleObject != null)
			{
				this.currentOleObject.SetOleData(text);
			}
			return;
		}
		// A token that is a lone "?" after trimming, such as " ? ", is dropped.
		if (!string.IsNullOrEmpty(text) && text.Trim().Length == 1 && text.Trim()[0] == '?')
		{
			return;
		}
		// Only switches the tokenizer to skip mode; the token itself is still routed below.
		if (this.GetControlWords().ContainsKey(BookmarkStart.b("", 6)))
		{
			this.tokenizer.SetSkipMode(true);
		}
		// While isAtEnd is set, text becomes the bullet character of the current list level. A
		// list level is created if none exists.
		if (this.isAtEnd)
		{
			if (text != null)
			{
				if (this.GetCurrentListLevel() == null)
				{
					this.SetCurrentListLevel(new ListLevel(this.document));
				}
				this.GetCurrentListLevel().BulletCharacter = text;
			}
			return;
		}
		if (text == null)
		{
			return;
		}
		// The token type is recorded on both the reader and the tokenizer before any branch below
		// runs.
		this.tokenType = RtfTokenType.Text;
		this.tokenizer.SetTokenType(RtfTokenType.Text);
		if (!this.isInTextFrame && this.IsTokenAvailable())
		{
			this.ProcessPictureField();
			return;
		}
		// Text is added to the current font's name. When currentFont is the same object as
		// previousTextBuffer, the Normal style takes that name and a 12-point size.
		if (this.GetTableType() == RtfTableType.None && !this.hasEscape)
		{
			this.currentFont.SetText(string.Concat(this.currentFont.GetText(), text));
			if (this.previousTextBuffer == this.currentFont)
			{
				style = this.document.AddStyle(BuiltinStyle.Normal);
				style.CharacterFormat.FontName = this.currentFont.GetText();
				style.CharacterFormat.FontSize = 12f;
			}
			return;
		}
		if (this.GetTableType() == RtfTableType.StyleSheet)
		{
			this.pendingStyleName += text;
			return;
		}
		// The disposed flag acts here as a one-shot signal: the text names a new bookmark start.
		if (this.disposed)
		{
			this.GetCurrentParagraph().AppendBookmarkStart(text);
			this.disposed = false;
			return;
		}
		if (this.isBookmarkEndPending)
		{
			// A BookmarkEnd is skipped when the paragraph already ends with one of the same name.
			BookmarkEnd bookmarkEnd = this.GetCurrentParagraph().ChildObjects.LastItem as BookmarkEnd;
			if (bookmarkEnd == null || bookmarkEnd.Name != text)
			{
				this.GetCurrentParagraph().AppendBookmarkEnd(text);
			}
			this.isBookmarkEndPending = false;
			return;
		}
		if (this.isGroupPending)
		{
			this.WriteCustomProperty();
			return;
		}
		if (this.isFieldOpen)
		{
			this.ApplyBuiltinProperties();
			return;
		}
		if (this.isFlagged && this.formData != null)
		{
			this.ApplyKeyword(text);
			return;
		}
		// If the text starts with a digit and not with the fixed key, the key is inserted first.
		// For example, "A" followed by "5" becomes "A", then the key, then "5".
		if (this.isFlagged && this.currentKey != BookmarkStart.b("", 6) && !this.hasPendingBreak && this.isFieldOpen2)
		{
			if (!text.StartsWith(BookmarkStart.b("", 6)) && text.Length > 0 && char.IsNumber(text, 0))
			{
				this.accumulatedText = string.Concat(this.accumulatedText, BookmarkStart.b("", 6), text);
			}
			else
			{
				this.accumulatedText += text;
			}
			return;
		}
		if (this.isEscaped && !this.hasPendingBreak && !this.isInTextFrame && this.isFieldOpen2 && !this.isFormatLocked)
		{
			this.accumulatedText2 += text;
			return;
		}
		// Inside an escape, text counts as body text only within a shape; outside one, it counts
		// unless the format is locked.
		bool isBodyText = this.hasEscape ? this.isInShape : !this.isFormatLocked;
		if (this.GetTableType() == RtfTableType.None
			&& (isBodyText || this.isInFootnote)
			&& !this.hasPendingBreak
			&& (!(this.isFieldOpen2 || this.isPictureOpen) || this.isFormatLocked)
			&& !this.forceVisible)
		{
			if (this.currentKey != null && this.currentKey.StartsWith(BookmarkStart.b("", 6)) && this.isStyleOverridden)
			{
				this.isStyleOverridden = false;
			}
			// A new run is started when the format has changed, the paragraph is empty, its last
			// item is not a TextRange, or that run's text equals the fixed key. Otherwise the text
			// is added to the last run.
			if (this.currentFormat != this.previousFormat
				|| this.GetCurrentParagraph().Items.Count == 0
				|| this.GetCurrentParagraph().LastItem.DocumentObjectType != DocumentObjectType.TextRange
				|| (this.GetCurrentParagraph().LastItem as TextRange).Text == BookmarkStart.b("", 6))
			{
				this.currentRange = new TextRange(this.document);
				this.currentRange.Text = text;
				this.AddObject(this.currentRange);
				this.ApplyCharacterFormat(this.currentRange.CharacterFormat, this.currentFormat);
			}
			else
			{
				(this.GetCurrentParagraph().LastItem as TextRange).Text += text;
			}
			// A clone is stored so that later changes to currentFormat still compare as different.
			if (this.currentFormat != this.previousFormat)
			{
				this.previousFormat = this.currentFormat.Clone2();
			}
			this.isBookmarkEndPending = false;
			return;
		}
		// When the collected name equals the fixed key, hasPendingBody is set; IsTokenAvailable
		// needs this flag.
		if (this.isInHeader)
		{
			this.CurrentFontName += text;
			if (this.CurrentFontName == BookmarkStart.b("", 6))
			{
				this.hasPendingBody = true;
			}
			return;
		}
		if (this.isInFooter)
		{
			this.CurrentStyleName += text;
		}
	}

	/// <summary>
	/// Adds item to Doc DOM model
	/// </summary>
	/// <param name="item">item</param>
	private void AddObject(IDocumentObject item)
	{
		// Items are always added at the end of the current paragraph.
		this.GetCurrentParagraph().Items.Add(item);
	}

	/// <summary>
	/// Inserts item at the specified position 
	/// </summary>
	/// <param name="index">index</param>
	/// <param name="item">new entry</param>
	private void InsertObject(int index, IDocumentObject item)
	{
		this.GetCurrentParagraph().Items.Insert(index, item);
	}

	/// <summary>
	/// Applies break with font style
	/// </summary>
	private void ResetBreakFormat()
	{
		// The break format is set only while the paragraph has no items.
		if (this.GetCurrentParagraph().Items.Count == 0)
		{
			this.ApplyCharacterFormat(this.GetCurrentParagraph().BreakCharacterFormat, this.currentFormat);
		}
	}

	/// <summary>
	/// Assigns the text to the form field property named by the current keyword
	/// </summary>
	/// <param name="text">text</param>
	private void ApplyKeyword(string text)
	{
		int keywordId;
		// TrimStart with an empty array removes leading white space.
		this.currentSource = this.currentSource.TrimStart(new char[0]);
		if (this.currentKey != null)
		{
			// The table is built lazily on first use and shared through the static
			// StyleTables.KeywordIds. A null or unknown currentKey does nothing.
			if (StyleTables.KeywordIds == null)
			{
				Dictionary<string, int> keywordIds = new Dictionary<string, int>(8)
				{
					{ BookmarkStart.b("", 8), 0 },
					{ BookmarkStart.b("", 8), 1 },
					{ BookmarkStart.b("", 8), 2 },
					{ BookmarkStart.b("", 8), 3 },
					{ BookmarkStart.b("", 8), 4 },
					{ BookmarkStart.b("", 8), 5 },
					{ BookmarkStart.b("", 8), 6 },
					{ BookmarkStart.b("", 8), 7 }
				};
				StyleTables.KeywordIds = keywordIds;
			}
			if (StyleTables.KeywordIds.TryGetValue(this.currentKey, out keywordId))
			{
				// Ids 0 to 6 each overwrite a single property. Id 7 appends to Entries, so
				// repeated tokens build a list.
				switch (keywordId)
				{
					case 0:
					{
						this.formData.SetName(text);
						return;
					}
					case 1:
					{
						this.formData.SetDefaultText(text);
						return;
					}
					case 2:
					{
						this.formData.SetFormat(text);
						return;
					}
					case 3:
					{
						this.formData.SetHelpText(text);
						return;
					}
					case 4:
					{
						this.formData.SetStatusText(text);
						return;
					}
					case 5:
					{
						this.formData.SetEntryMacro(text);
						return;
					}
					case 6:
					{
						this.formData.SetExitMacro(text);
						return;
					}
					case 7:
					{
						this.formData.Entries.Add(text);
						return;
					}
					default:
					{
						return;
					}
				}
			}
		}
	}
}
