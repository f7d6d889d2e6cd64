/*
 * Part of a formatter that turns parsed tokens into document content. It clears the contents of a
 * section's headers and footers, and copies a shape's fill onto the document background, turning
 * gradient angle and focus values into a shading style and variant. ProcessToken sends each text
 * token to one destination, chosen by testing the parser's state flags in a fixed order, so the
 * first state that matches takes the text. Only the shape state writes text ranges into the
 * current paragraph, through AppendItem and ApplyCharacterFormat, with savedFormat holding the
 * format of the last run written.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;

internal partial class ListFormatter : IDisposable
{
	/// <summary>
	/// Empties every header and footer of the section but keeps the header and footer objects
	/// themselves; a null section is ignored.
	/// </summary>
	private void ClearHeadersFooters(Section section)
	{
		if (section == null)
			return;
		foreach (HeaderFooter headerFooter in section.HeadersFooters)
			headerFooter.ChildObjects.Clear();
	}

	private void ApplyShapeBackground(ShapeObject shape)
	{
		// Pattern and plain shade fills, and any kind not listed, leave the background unchanged;
		// every other case sets the background type and copies the fill kind by numeric cast, so
		// both enumerations must use matching values.
		switch (shape.Fill.FillType)
		{
			case WelriTec.Fields.Shape.FillType.Solid:
				document.Background.Type = BackgroundType.Color;
				document.Background.Color = shape.FillColor;
				document.Background.FillType = (BackgroundFillType) shape.Fill.FillType;
				return;
			case WelriTec.Fields.Shape.FillType.Pattern:
			case WelriTec.Fields.Shape.FillType.Shade:
				return;
			case WelriTec.Fields.Shape.FillType.Picture:
				DocPicture docPicture = new DocPicture(document);
				docPicture.LoadImage(shape.Fill.ImageBytes);
				document.Background.Type = BackgroundType.Picture;
				document.Background.Picture = docPicture.Image;
				document.Background.FillType = (BackgroundFillType) shape.Fill.FillType;
				return;
			// The texture bytes are loaded into a picture only to read its size and raw format,
			// which are copied onto the image record for those bytes along with their length.
			case WelriTec.Fields.Shape.FillType.Texture:
			{
				document.Background.Type = BackgroundType.Texture;
				document.Background.Color = shape.FillColor;
				document.Background.ImageBytes = shape.Fill.ImageBytes;
				document.Background.FillType = (BackgroundFillType) shape.Fill.FillType;
				DocPicture texturePicture = new DocPicture(document);
				texturePicture.LoadImage(document.Background.ImageBytes);
				document.Background.ImageRecord = document.Images.frt(document.Background.ImageBytes);
				document.Background.ImageRecord.SetSize(Size.Truncate(texturePicture.Size));
				document.Background.ImageRecord.SetImageFormat(texturePicture.Image.RawFormat);
				document.Background.ImageRecord.SetByteLength(document.Background.ImageBytes.Length);
				return;
			}
			case WelriTec.Fields.Shape.FillType.ShadeCenter:
			case WelriTec.Fields.Shape.FillType.ShadeShape:
			case WelriTec.Fields.Shape.FillType.ShadeScale:
				// The background color takes the shape's fill color, while the gradient's two
				// stops take the fill's first and second colors.
				document.Background.Type = BackgroundType.Gradient;
				document.Background.Color = shape.FillColor;
				BackgroundGradient gradientBackground = document.Background.Gradient;
				gradientBackground.Color1 = shape.Fill.Color;
				gradientBackground.Color2 = shape.Fill.Color2;
				gradientBackground.ShadingStyle = ToShadingStyle(shape.Fill.Angle, shape.Fill.FillType);
				gradientBackground.ShadingVariant = ToShadingVariant(shape.Fill.Focus);
				document.Background.FillType = (BackgroundFillType) shape.Fill.FillType;
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Center and shape shade kinds map by kind alone, whatever the angle. Otherwise only the exact
	/// angles -135, -90 and -45 give diagonal-up, vertical and diagonal-down; any other angle, such
	/// as 0 or -30, gives horizontal.
	/// </summary>
	private GradientShadingStyle ToShadingStyle(double dAngle, WelriTec.Fields.Shape.FillType eType)
	{
		if (eType == WelriTec.Fields.Shape.FillType.ShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (eType == WelriTec.Fields.Shape.FillType.ShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		if (dAngle == -135.0)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (dAngle == -90.0)
		{
			return GradientShadingStyle.Vertical;
		}
		if (dAngle == -45.0)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Only the exact focus values -50, 50 and 100 select out, middle and up; every other value, 0
	/// included, gives ShadingDown.
	/// </summary>
	private GradientShadingVariant ToShadingVariant(int iFocus)
	{
		switch (iFocus)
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
	/// Text passes unchanged for the matching marker or after a text token. Otherwise the first
	/// character is dropped ("xabc" becomes "abc"), and null is returned when the field currentText
	/// has one character or fewer.
	/// </summary>
	private string TrimControlPrefix(string text)
	{
		if (CurrentMarker == BookmarkStart.b("", 10) || tokenizer.TokenType == RtfTokenType.Text)
		{
			return text;
		}
		if (currentText.Length <= 1)
		{
			return null;
		}
		text = text.Substring(1, text.Length - 1);
		return text;
	}

	/// <summary>
	/// All three conditions must hold; ProcessToken then inserts a picture instead of storing the
	/// text.
	/// </summary>
	private bool CanContinueGroup()
	{
		return hasPendingEntry && hasPendingBreak && tokenizer.Finished;
	}

	private void ProcessToken(string text)
	{
		if (text.StartsWith(BookmarkStart.b("", 19)) && text.Contains(BookmarkStart.b("", 19)) && tokenizer.PeekNextChar() == BookmarkStart.b("", 19))
		{
			return;
		}
		// Inside a tab with an embedded object present, text is appended to currentStyleName with
		// its surrounding whitespace trimmed.
		if (inTab && inEmbeddedObject && oleObject != null)
		{
			currentStyleName += text.Trim();
			return;
		}
		// The frame flag is cleared and the tokenizer is reset to a started, unfinished state, so
		// only the first token in this state reaches the object.
		if (inTab && inFrame)
		{
			inFrame = false;
			tokenizer.AtStart = true;
			tokenizer.Finished = false;
			if (oleObject != null)
			{
				oleObject.zq(text);
			}
			return;
		}
		if (inComment)
		{
			accumulatedText2 += text.Trim();
			return;
		}
		if (GetKeywordTable().ContainsKey(BookmarkStart.b("", 19)))
		{
			tokenizer.AtStart = true;
		}
		// In a list the token becomes the current level's bullet character, creating a level first
		// if there is none. A null token is dropped here, which keeps it away from the string
		// operations below.
		if (inList || text == null)
		{
			if (inList && text != null)
			{
				if (GetCurrentListLevel() == null)
				{
					SetCurrentListLevel(new ListLevel(document));
				}
				GetCurrentListLevel().BulletCharacter = text;
			}
			return;
		}
		// Both the formatter and the tokenizer record that a text token was seen;
		// TrimControlPrefix reads the tokenizer's copy.
		currentTokenType = RtfTokenType.Text;
		tokenizer.TokenType = RtfTokenType.Text;
		if (!IsNested && CanContinueGroup())
		{
			InsertPicture();
			return;
		}
		// The text is appended to the current scope's name. When that scope is the current font, a
		// Normal style is added using the name at 12 points.
		if (GetFormFieldState() == FormFieldState.None && !hasBookmarks)
		{
			FontEntry2 scope = CurrentScope;
			scope.SetName(scope.GetName() + text);
			if (currentFont == CurrentScope)
			{
				Style style = document.AddStyle(BuiltinStyle.Normal);
				style.CharacterFormat.FontName = CurrentScope.GetName();
				style.CharacterFormat.FontSize = 12f;
			}
			return;
		}
		// Adds the substitution, or overwrites it if the key exists, so a repeated scope name
		// keeps the last text.
		if (GetFormFieldState() == FormFieldState.None && hasNumbering)
		{
			if (!document.FontSubstitutionTable.ContainsKey(CurrentScope.GetName()))
			{
				document.FontSubstitutionTable.Add(CurrentScope.GetName(), text);
				return;
			}
			document.FontSubstitutionTable[CurrentScope.GetName()] = text;
			return;
		}
		if (GetFormFieldState() == FormFieldState.StyleName)
		{
			generatedStyleName += text;
			return;
		}
		if (hasTable)
		{
			footerText += text;
			return;
		}
		if (hasOpenSection)
		{
			footerText += text;
			return;
		}
		if (isCaption)
		{
			headerText += text;
			return;
		}
		if (inHeader)
		{
			headerText += text;
			return;
		}
		if (PendingParagraphBreak)
		{
			ApplyCustomProperty();
			return;
		}
		if (IsInlineMode)
		{
			ApplyBuiltinProperty();
			return;
		}
		if (inBookmark && fieldContext != null)
		{
			ApplyTextProperty(text);
			return;
		}
		if (inBookmark && currentKey != BookmarkStart.b("", 19) && !hasPendingEntry && inTable2)
		{
			// A token that starts with a digit gets the marker string put in front of it before it
			// joins pendingText.
			if (!text.StartsWith(BookmarkStart.b("", 19)) && text.Length > 0 && char.IsNumber(text, 0))
			{
				pendingText = pendingText + BookmarkStart.b("", 19) + text;
				return;
			}
			pendingText += text;
			return;
		}
		if (inHyperlink && !hasPendingEntry && !IsNested && inTable2 && !inPicture)
		{
			if (text == BookmarkStart.b("", 19))
			{
				accumulatedText += BookmarkStart.b("", 19);
				return;
			}
			accumulatedText += text;
			return;
		}
		// Text becomes paragraph content only in the shape state, and only when no inline,
		// pending-entry or suppressed flag is set and the bookmark, picture, table and text-box
		// flags fall in one of the allowed combinations.
		if (GetFormFieldState() == FormFieldState.Shape
			&& ((!hasBookmarks && !inPicture) || (hasBookmarks && inPageBreak) || inBorder)
			&& !IsInlineMode
			&& !hasPendingEntry
			&& (!(inTable2 || inTextBox) || inPicture)
			&& !IsSuppressed)
		{
			if (currentKey != null && currentKey.StartsWith(BookmarkStart.b("", 19)) && isFirstRun)
			{
				isFirstRun = false;
			}
			// If the format has not changed and the paragraph ends in a text range other than the
			// marker, the text is merged into that run; otherwise a new formatted range is
			// appended.
			if (activeBlock == savedFormat
				&& GetCurrentParagraph().Items.Count != 0
				&& GetCurrentParagraph().LastItem.DocumentObjectType == DocumentObjectType.TextRange
				&& (GetCurrentParagraph().LastItem as TextRange).Text != BookmarkStart.b("", 19))
			{
				(GetCurrentParagraph().LastItem as TextRange).Text += text;
			}
			else
			{
				currentRange = new TextRange(document);
				currentRange.Text = text;
				AppendItem((IDocumentObject)currentRange);
				ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
			}
			if (activeBlock != savedFormat)
			{
				savedFormat = activeBlock.Clone();
			}
			// Writing content clears hasOpenSection, so later text no longer goes to footerText
			// through that branch.
			hasOpenSection = false;
			return;
		}
		if (hasPendingLayout)
		{
			// altText grows across tokens, and the break is flagged only when the whole
			// accumulated string equals the marker; that flag feeds CanContinueGroup.
			altText += text;
			if (altText == BookmarkStart.b("", 19))
			{
				hasPendingBreak = true;
			}
			return;
		}
		if (inStyle)
		{
			captionText += text;
			return;
		}
		// Text that matches no state is buffered only while groups are open; otherwise it is
		// dropped.
		if (groupStack != null && groupStack.Count > 0)
		{
			bufferedTail += text;
		}
	}

	private void AppendItem(IDocumentObject item)
	{
		GetCurrentParagraph().Items.Add(item);
	}

	private void InsertItem(int index, IDocumentObject item)
	{
		GetCurrentParagraph().Items.Insert(index, item);
	}

	private void EnsureBreakFormat()
	{
		// In an empty paragraph the active format goes onto the break character, so the paragraph
		// mark carries the current formatting; once the paragraph has items, nothing is changed.
		if (GetCurrentParagraph().Items.Count == 0)
		{
			ApplyCharacterFormat(GetCurrentParagraph().BreakCharacterFormat, activeBlock);
		}
	}
}
