/*
 * Moves parsed RTF content into the document model. ApplyShapeBackground turns a shape's fill into
 * the document background, and it uses GetGradientShadingStyle and GetGradientShadingVariant to
 * turn a gradient's angle and focus into enum values. ProcessTextToken sends each text token to
 * one target, chosen by the reader's flags: the font table, the style sheet, bookmarks,
 * properties, list records, footnote or header text, or text runs in the current paragraph. Its
 * checks run in a fixed order, and the first one that matches handles the token and returns. The
 * methods share the reader's document, tokenizer, current paragraph and the
 * characterStyle/previousStyle pair.
 */
using System;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Each handled fill type sets Background.Type and copies the fill type into
	/// Background.FillType by a numeric cast, so the two enums must match value for value; Pattern
	/// and Shade fills leave the background unchanged.
	/// </summary>
	private void ApplyShapeBackground(WelriTec.Fields.ShapeObject A_0)
	{
		switch (A_0.Fill.GetFillType())
		{
		case WelriTec.Fields.Shape.FillType.Solid:
			document.Background.Type = WelriTec.Documents.BackgroundType.Color;
			document.Background.Color = A_0.FillColor;
			document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.Fill.GetFillType();
			break;
		case WelriTec.Fields.Shape.FillType.Pattern:
		case WelriTec.Fields.Shape.FillType.Shade:
			break;
		case WelriTec.Fields.Shape.FillType.Texture:
		{
			document.Background.Type = WelriTec.Documents.BackgroundType.Texture;
			document.Background.Color = A_0.FillColor;
			document.Background.ImageBytes = A_0.Fill.GetImageBytes();
			document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.Fill.GetFillType();
			// The DocPicture loads the same bytes only to read the pixel size and raw format for
			// the image record that is registered in document.Images; Size.Truncate drops
			// fractions, so 100.7 x 50.2 becomes 100 x 50.
			WelriTec.Fields.DocPicture docPicture2 = new WelriTec.Fields.DocPicture(document);
			docPicture2.LoadImage(document.Background.ImageBytes);
			document.Background.ImageRecord = document.Images.AddImage(document.Background.ImageBytes);
			document.Background.ImageRecord.SetSize(System.Drawing.Size.Truncate(docPicture2.Size));
			document.Background.ImageRecord.SetFormat(docPicture2.Image.RawFormat);
			document.Background.ImageRecord.SetLength(document.Background.ImageBytes.Length);
			break;
		}
		case WelriTec.Fields.Shape.FillType.Picture:
		{
			// Unlike Texture, Picture stores the loaded Image itself and sets no color and no
			// image record.
			WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(document);
			docPicture.LoadImage(A_0.Fill.GetImageBytes());
			document.Background.Type = WelriTec.Documents.BackgroundType.Picture;
			document.Background.Picture = docPicture.Image;
			document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.Fill.GetFillType();
			break;
		}
		case WelriTec.Fields.Shape.FillType.ShadeScale:
		case WelriTec.Fields.Shape.FillType.ShadeCenter:
		case WelriTec.Fields.Shape.FillType.ShadeShape:
		{
			document.Background.Type = WelriTec.Documents.BackgroundType.Gradient;
			document.Background.Color = A_0.FillColor;
			WelriTec.BackgroundGradient gradient = document.Background.Gradient;
			gradient.Color1 = A_0.Fill.GetForeColor();
			gradient.Color2 = A_0.Fill.GetBackColor();
			gradient.ShadingStyle = GetGradientShadingStyle(A_0.Fill.GetAngle(), A_0.Fill.GetFillType());
			gradient.ShadingVariant = GetGradientShadingVariant(A_0.Fill.GetFocus());
			document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.Fill.GetFillType();
			break;
		}
		}
	}

	/// <summary>
	/// The fill type is tested before the angle, so ShadeCenter and ShadeShape ignore the angle;
	/// angles are compared exactly, so -45.0 gives DiagonalDown, but -44.9, 0 or 45 falls through
	/// to Horizontal.
	/// </summary>
	private WelriTec.Documents.GradientShadingStyle GetGradientShadingStyle(double A_0, WelriTec.Fields.Shape.FillType A_1)
	{
		if (A_1 == WelriTec.Fields.Shape.FillType.ShadeCenter)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCorner;
		}
		if (A_1 == WelriTec.Fields.Shape.FillType.ShadeShape)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCenter;
		}
		if (A_0 == -45.0)
		{
			return WelriTec.Documents.GradientShadingStyle.DiagonalDown;
		}
		if (A_0 == -90.0)
		{
			return WelriTec.Documents.GradientShadingStyle.Vertical;
		}
		if (A_0 == -135.0)
		{
			return WelriTec.Documents.GradientShadingStyle.DiagonalUp;
		}
		return WelriTec.Documents.GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Only the exact focus values -50, 50 and 100 have their own variant; any other value, such as
	/// 0 or 75, gives ShadingDown.
	/// </summary>
	private WelriTec.Documents.GradientShadingVariant GetGradientShadingVariant(int A_0)
	{
		int num = A_0;
		if (num == -50)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingOut;
		}
		if (num == 50)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;
		}
		if (num == 100)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingUp;
		}
		return WelriTec.Documents.GradientShadingVariant.ShadingDown;
	}

	/// <summary>
	/// Returns A_0 unchanged when currentTag is empty or the token is text, returns null when
	/// currentKeyword has at most one character, and otherwise drops the first character, so "x123"
	/// becomes "123".
	/// </summary>
	private string ReadControlArgument(string A_0)
	{
		if (currentTag == "")
		{
			return A_0;
		}
		if (tokenizer.GetTokenType() == WelriTec.Documents.RtfTokenType.Text)
		{
			return A_0;
		}
		if (currentKeyword.Length <= 1)
		{
			return null;
		}
		A_0 = A_0.Substring(1, A_0.Length - 1);
		return A_0;
	}

	/// <summary>
	/// True only when both hasPendingLevel and hasPicture are set and the tokenizer reports an
	/// active group.
	/// </summary>
	private bool CanEmitText2()
	{
		if (hasPendingLevel && hasPicture)
		{
			if (tokenizer.IsGroupActive())
			{
				return true;
			}
		}
		return false;
	}

	private void ProcessTextToken(string A_0)
	{
		// While a hyperlink's background is pending on an OLE object, the tokens are trimmed and
		// collected into lastText instead of being placed in the document.
		if (isHyperlink && isBackgroundPending && currentOleObject != null)
		{
			lastText += A_0.Trim();
			return;
		}
		// The first text after the background-fill flag becomes the OLE object's type; clearing
		// the flag means only that one token is used this way.
		if (isHyperlink && isBackgroundFill)
		{
			isBackgroundFill = false;
			tokenizer.SetInField(true);
			tokenizer.SetBreak(false);
			if (currentOleObject != null)
			{
				currentOleObject.SetObjectType(A_0);
			}
			return;
		}
		// A token that is only '?' after trimming, such as " ? ", is dropped.
		if (!string.IsNullOrEmpty(A_0) && A_0.Trim().Length == 1 && A_0.Trim()[0] == '?')
		{
			return;
		}
		if (GetControlWordMap().ContainsKey(""))
		{
			tokenizer.SetInField(true);
		}
		// Hidden text becomes the bullet character of the current list level, and a level is
		// created first if there is none; null tokens stop here, so the branches below get a
		// non-null A_0.
		if (isHidden || A_0 == null)
		{
			if (isHidden && A_0 != null)
			{
				if (GetCurrentListLevel() == null)
				{
					AddListLevel(new WelriTec.Documents.ListLevel(document));
				}
				GetCurrentListLevel().BulletCharacter = A_0;
			}
			return;
		}
		// The token type is recorded on both the reader and the tokenizer before any target is
		// chosen.
		lastTokenType = WelriTec.Documents.RtfTokenType.Text;
		tokenizer.SetTokenType(WelriTec.Documents.RtfTokenType.Text);
		if (!isPictureData && CanEmitText2())
		{
			ProcessFieldCode();
			return;
		}
		if (GetTableType() == WelriTec.Documents.RtfTableType.FontTable && !hasPendingList)
		{
			// Font names are built by joining tokens; when currentFont is also currentText, a
			// Normal style is added that uses this font at 12 pt.
			currentFont.SetName(currentFont.GetName() + A_0);
			if (currentText == currentFont)
			{
				WelriTec.Documents.Style style = document.AddStyle(WelriTec.Documents.BuiltinStyle.Normal);
				style.CharacterFormat.FontName = currentFont.GetName();
				style.CharacterFormat.FontSize = 12f;
			}
			return;
		}
		if (GetTableType() == WelriTec.Documents.RtfTableType.StyleSheet)
		{
			footnoteText += A_0;
			return;
		}
		if (isBookmarkPending)
		{
			CurrentParagraph().AppendBookmarkStart(A_0);
			isBookmarkPending = false;
			return;
		}
		if (isParagraphPending)
		{
			// The end is skipped if the paragraph's last child is already a BookmarkEnd with the
			// same name, so the same end is not added twice.
			WelriTec.BookmarkEnd bookmarkEnd = CurrentParagraph().ChildObjects.LastItem as WelriTec.BookmarkEnd;
			if (bookmarkEnd == null || bookmarkEnd.Name != A_0)
			{
				CurrentParagraph().AppendBookmarkEnd(A_0);
			}
			isParagraphPending = false;
			return;
		}
		if (isBinary)
		{
			// The binary and open-group cases write custom or built-in properties from the
			// reader's state, and A_0 is not passed on.
			WriteCustomProperty();
			return;
		}
		if (isGroupOpen)
		{
			WriteBuiltinProperty();
			return;
		}
		// Needs currentStyleRecord, because DispatchListProperty writes into it without checking.
		if (isFootnote && currentStyleRecord != null)
		{
			DispatchListProperty(A_0);
			return;
		}
		if (isFootnote && CurrentStyleName != "" && !hasPendingLevel && isDocumentOpen)
		{
			if (!A_0.StartsWith("") && A_0.Length > 0 && char.IsNumber(A_0, 0))
			{
				paragraphText = paragraphText + "" + A_0;
			}
			else
			{
				paragraphText += A_0;
			}
			return;
		}
		if (isHeaderPart && !hasPendingLevel && !isPictureData && isDocumentOpen && !hasPendingSpacing)
		{
			if (A_0 == "")
			{
				bodyText += "";
			}
			else
			{
				bodyText += A_0;
			}
			return;
		}
		// Appending needs no open table; when a list is pending, isHeaderFooter must also be set,
		// otherwise hasPendingSpacing must be clear; hasTextBox lifts both of those conditions.
		bool canAppend = GetTableType() == WelriTec.Documents.RtfTableType.None && ((hasPendingList ? isHeaderFooter : !hasPendingSpacing) || hasTextBox);
		if (canAppend && !isGroupOpen && !hasPendingLevel && (!(isDocumentOpen || isShadeFill) || hasPendingSpacing) && !isInfoBlock)
		{
			if (CurrentStyleName != null && CurrentStyleName.StartsWith(", ") && hasPendingControl)
			{
				hasPendingControl = false;
			}
			// Text joins the last run when the style is the same and that run is a non-empty
			// TextRange, so "Hel" and then "lo" in one style make a single run, "Hello"; otherwise
			// a new styled run is appended.
			if (characterStyle == previousStyle && CurrentParagraph().Items.Count > 0 && CurrentParagraph().LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange && ((WelriTec.Fields.TextRange)CurrentParagraph().LastItem).Text != "")
			{
				((WelriTec.Fields.TextRange)CurrentParagraph().LastItem).Text += A_0;
			}
			else
			{
				WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document);
				pendingTextRange = textRange;
				pendingTextRange.Text = A_0;
				AppendObject(textRange);
				ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
			}
			if (characterStyle != previousStyle)
			{
				// previousStyle takes Clone2's result, not characterStyle itself, so the next
				// comparison is against this state.
				previousStyle = characterStyle.Clone2();
			}
			isParagraphPending = false;
			return;
		}
		// In a section break the text collects in bulletText, and hasPicture is set when the
		// collected text matches the compared value.
		if (isSectionBreak)
		{
			bulletText += A_0;
			if (bulletText == "")
			{
				hasPicture = true;
			}
			return;
		}
		if (isColorTable)
		{
			fieldResultText += A_0;
		}
	}

	private void AppendObject(WelriTec.Interface.IDocumentObject A_0)
	{
		CurrentParagraph().Items.Add(A_0);
	}

	private void InsertObject(int A_0, WelriTec.Interface.IDocumentObject A_1)
	{
		CurrentParagraph().Items.Insert(A_0, A_1);
	}

	/// <summary>
	/// Break formatting is applied only while the paragraph has no items, so the first item decides
	/// it.
	/// </summary>
	private void FlushBreakFormat()
	{
		if (CurrentParagraph().Items.Count == 0)
		{
			ApplyCharacterStyle(CurrentParagraph().BreakCharacterFormat, characterStyle);
		}
	}

	private void DispatchListProperty(string A_0)
	{
		// The map is built on first use and then reused; CurrentStyleName is looked up in it, and
		// a name not found changes nothing.
		currentKeyword = currentKeyword.TrimStart();
		if (CurrentStyleName != null)
		{
			if (KeywordTable.ListPropertyIndex == null)
			{
				KeywordTable.ListPropertyIndex = new System.Collections.Generic.Dictionary<string, int>(8)
				{
					{ "\u00a1", 0 },
					{ "\u00a2", 1 },
					{ "\u00a3", 2 },
					{ "\u00a4", 3 },
					{ "\u00a5", 4 },
					{ "\u00a6", 5 },
					{ "\u00a7", 6 },
					{ "\u00a8", 7 }
				};
			}
			if (KeywordTable.ListPropertyIndex.TryGetValue(CurrentStyleName, out var value))
			{
				switch (value)
				{
				case 0:
					currentStyleRecord.SetListName(A_0);
					break;
				case 1:
					currentStyleRecord.SetSimple(A_0);
					break;
				case 2:
					currentStyleRecord.SetStyleId(A_0);
					break;
				case 3:
					currentStyleRecord.SetHybrid(A_0);
					break;
				case 4:
					currentStyleRecord.SetListId(A_0);
					break;
				case 5:
					currentStyleRecord.SetTemplateId(A_0);
					break;
				case 6:
					currentStyleRecord.SetRestart(A_0);
					break;
				case 7:
					// Index 7 is the only one that adds to a list; every other index sets a single
					// field on the record.
					currentStyleRecord.Values.Add(A_0);
					break;
				}
			}
		}
	}
}
