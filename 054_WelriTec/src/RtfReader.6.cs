/*
 * Turns RTF parser state into document content by clearing section headers and footers, copying a
 * shape's fill into the document background, and routing each text token to the part of the
 * document it belongs to. ProcessText reads many reader flags that other members set, and checks
 * them in a fixed order, so the first matching state consumes the text. Plain body text goes into
 * the current paragraph via AppendItem, either merged into the previous text range or as a new
 * formatted range. ApplyBreakFormat carries the current formatting onto an empty paragraph's mark.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    #region Methods
    /// <summary>
    /// Empties every header and footer of the section but keeps the HeaderFooter objects
    /// themselves; a null section is ignored.
    /// </summary>
    private void ClearHeaderFooters(Section section)
    {
        if (section == null)
            return;
        foreach (HeaderFooter hf in section.HeadersFooters)
        {
            hf.ChildObjects.Clear();
        }
    }

    /// <summary>
    /// The fill type picks the background kind: picture, texture, gradient or solid color. Other
    /// fill types leave the background unchanged. Each branch casts the shape fill enum straight to
    /// the background fill enum, so the two enums' numeric values must line up.
    /// </summary>
    private void ApplyShapeBackground(ShapeObject shape)
    {
        switch (shape.Fill.FillType)
        {
            case WelriTec.Fields.Shape.FillType.Picture:
                {
                    // The bytes are loaded into a DocPicture so the background gets a decoded
                    // Image rather than raw bytes.
                    DocPicture pic = new DocPicture(document as WelriTec.Interface.IDocument);
                    pic.LoadImage(shape.Fill.ImageBytes);
                    document.Background.Type = WelriTec.Documents.BackgroundType.Picture;
                    document.Background.Picture = pic.Image;
                    document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)shape.Fill.FillType;
                }
                break;
            case WelriTec.Fields.Shape.FillType.Texture:
                {
                    document.Background.Type = WelriTec.Documents.BackgroundType.Texture;
                    document.Background.Color = shape.FillColor;
                    document.Background.ImageBytes = shape.Fill.ImageBytes;
                    document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)shape.Fill.FillType;
                    // The texture keeps its raw bytes and also registers them in document.Images.
                    // The loaded picture is used only to measure size and format for that image
                    // record; Size.Truncate drops fractions, e.g. 100.7 x 50.2 becomes 100 x 50.
                    DocPicture pic = new DocPicture(document as WelriTec.Interface.IDocument);
                    pic.LoadImage(document.Background.ImageBytes);
                    document.Background.ImageRecord = document.Images.AddImage(document.Background.ImageBytes);
                    document.Background.ImageRecord.SetSize(Size.Truncate(pic.Size));
                    document.Background.ImageRecord.SetFormat(pic.Image.RawFormat);
                    document.Background.ImageRecord.SetLength(document.Background.ImageBytes.Length);
                }
                break;
            case WelriTec.Fields.Shape.FillType.ShadeCenter:
            case WelriTec.Fields.Shape.FillType.ShadeShape:
            case WelriTec.Fields.Shape.FillType.ShadeScale:
                {
                    document.Background.Type = WelriTec.Documents.BackgroundType.Gradient;
                    document.Background.Color = shape.FillColor;
                    // The existing gradient object is changed in place rather than replaced.
                    BackgroundGradient backGradient = document.Background.Gradient;
                    backGradient.Color1 = shape.Fill.Color;
                    backGradient.Color2 = shape.Fill.Color2;
                    backGradient.ShadingStyle = ToShadingStyle(shape.Fill.Angle, shape.Fill.FillType);
                    backGradient.ShadingVariant = ToShadingVariant(shape.Fill.Focus);
                    document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)shape.Fill.FillType;
                }
                break;
            case WelriTec.Fields.Shape.FillType.Solid:
                {
                    document.Background.Type = WelriTec.Documents.BackgroundType.Color;
                    document.Background.Color = shape.FillColor;
                    document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)shape.Fill.FillType;
                }
                break;
        }
    }

    /// <summary>
    /// The fill type is checked first: ShadeCenter gives FromCorner and ShadeShape gives
    /// FromCenter. Only ShadeScale reaches the angle tests, which need exact values: -135 gives
    /// DiagonalUp, -90 Vertical, -45 DiagonalDown, and any other angle, such as 0 or -30,
    /// Horizontal.
    /// </summary>
    private WelriTec.Documents.GradientShadingStyle ToShadingStyle(double angle, WelriTec.Fields.Shape.FillType fillType)
    {
        if (fillType == WelriTec.Fields.Shape.FillType.ShadeCenter)
            return WelriTec.Documents.GradientShadingStyle.FromCorner;

        if (fillType == WelriTec.Fields.Shape.FillType.ShadeShape)
            return WelriTec.Documents.GradientShadingStyle.FromCenter;

        if (angle == -135)
            return WelriTec.Documents.GradientShadingStyle.DiagonalUp;

        if (angle == -90)
            return WelriTec.Documents.GradientShadingStyle.Vertical;

        if (angle == -45)
            return WelriTec.Documents.GradientShadingStyle.DiagonalDown;

        return WelriTec.Documents.GradientShadingStyle.Horizontal; //Horizontal is default
    }

    /// <summary>
    /// Focus needs an exact match: 100 gives ShadingUp, 50 ShadingMiddle, -50 ShadingOut. Any other
    /// value, including 0, gives ShadingDown.
    /// </summary>
    private WelriTec.Documents.GradientShadingVariant ToShadingVariant(int focus)
    {
        if (focus == 100)
            return WelriTec.Documents.GradientShadingVariant.ShadingUp;

        if (focus == 50)
            return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;

        if (focus == -50)
            return WelriTec.Documents.GradientShadingVariant.ShadingOut;

        return WelriTec.Documents.GradientShadingVariant.ShadingDown;
    }

    /// <summary>
    /// The name comes back unchanged when bookmarkName2 matches the marker string or the next token
    /// is text. Otherwise it returns null when currentText has at most one character, else drops
    /// the first character of name, e.g. "xabc" becomes "abc".
    /// </summary>
    private string TrimControlPrefix(string name)
    {
        if (bookmarkName2 == WelriTec.BookmarkStart.b("", 5))
            return name;
        if (tokenizer.LookAheadRtfTokenType() == WelriTec.Documents.RtfTokenType.Text)
            return name;
        if (currentText.Length <= 1)
            return null;
        name = name.Substring(1, name.Length - 1);
        return name;
    }

    /// <summary>
    /// True only when a group is pending, the reader is floating, and the tokenizer is at a
    /// paragraph start; ProcessText then treats the text as a picture token.
    /// </summary>
    private bool HasPendingContent()
    {
        if (hasPendingGroup && isFloating && tokenizer.IsParagraphStart())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each branch below consumes the text and returns, so their order sets priority: text inside a
    /// frame, for example, never reaches the list or font table handling.
    /// </summary>
    private void ProcessText(string text)
    {
        if (text.StartsWith(WelriTec.BookmarkStart.b("", 5)) && text.Contains(WelriTec.BookmarkStart.b("", 5))
            && tokenizer.CurrentText() == WelriTec.BookmarkStart.b("", 5))
            return;
        // While OLE data is read in the first paragraph, trimmed text pieces build up the source
        // name.
        if (isFirstParagraph2 && isOleData && currentOleObject != null)
        {
            currentSourceName += text.Trim();
            return;
        }
        // The end-of-document flag is used once. It is reset, the tokenizer skips the rest of the
        // group, and the text becomes the OLE type name when an object exists.
        if (isFirstParagraph2 && isEndOfDocument)
        {
            isEndOfDocument = false;
            tokenizer.SetSkipGroup(true);
            tokenizer.SetEndOfDocument(false);
            if (currentOleObject != null)
                currentOleObject.SetOleTypeName(text);
            return;
        }
        if (inFrame)
        {
            accumulatedText += text.Trim();
            return;
        }
        // This only marks the group to skip and does not return, so the text still goes through
        // the checks below.
        if (GetAttributes().ContainsKey(WelriTec.BookmarkStart.b("", 5)))
            tokenizer.SetSkipGroup(true);
        // Inside a list item the text becomes the bullet of the current level, and the level is
        // created on first use.
        if (inListItem)
        {
            if (text != null)
            {
                if (GetCurrentListLevel() == null)
                    SetCurrentListLevel(new ListLevel(document));
                GetCurrentListLevel().BulletCharacter = text;
            }
            return;
        }
        if (text == null)
            return;
        // The token type is recorded both on the reader and on the tokenizer before the content
        // branches run.
        currentTokenType = WelriTec.Documents.RtfTokenType.Text;
        tokenizer.SetTokenType(WelriTec.Documents.RtfTokenType.Text);
        if (!inParagraphGroup && HasPendingContent())
        {
            ProcessPictureToken();
            return;
        }
        // A font name may come in several text tokens, so each piece is appended. When the current
        // element is the referenced one, each token also adds a Normal style with that font at 12
        // points.
        if (GetTableType() == WelriTec.Documents.RtfTableType.FontTable && !isSkipping)
        {
            currentElementRef.SetFontName(currentElementRef.GetFontName() + text);
            if (currentElement == currentElementRef)
            {
                WelriTec.Documents.Style style = document.AddStyle(WelriTec.Documents.BuiltinStyle.Normal);
                style.CharacterFormat.FontName = currentElementRef.GetFontName();
                style.CharacterFormat.FontSize = 12f;
            }
            return;
        }
        // A deferred font-table token becomes the substitute for the current font; a repeated font
        // name replaces its earlier substitute instead of adding a second entry.
        if (GetTableType() == WelriTec.Documents.RtfTableType.FontTable && hasDeferredState)
        {
            string substitute = text;
            if (document.FontSubstitutionTable.ContainsKey(currentElementRef.GetFontName()))
                document.FontSubstitutionTable[currentElementRef.GetFontName()] = substitute;
            else
                document.FontSubstitutionTable.Add(currentElementRef.GetFontName(), substitute);
            return;
        }
        if (GetTableType() == WelriTec.Documents.RtfTableType.StyleSheet)
        {
            hyperlinkTarget += text;
            return;
        }
        if (isCellMerged)
        {
            collectedRawText += text;
            return;
        }
        if (isCollectingField)
        {
            collectedRawText += text;
            return;
        }
        if (isFirstCell)
        {
            borderValue += text;
            return;
        }
        if (isCollectingAlt)
        {
            borderValue += text;
            return;
        }
        // In these states the text itself is not stored; it only triggers writing custom or
        // built-in properties.
        if (inDrawing)
        {
            WriteCustomProperty();
            return;
        }
        if (inFieldResult)
        {
            ApplyBuiltinProperties();
            return;
        }
        if (isFontPending && builder != null)
        {
            ApplyFieldText(text);
            return;
        }
        // A piece that begins with a digit, unless it already starts with the marker, gets the
        // marker string inserted before it as it joins the collected bookmark.
        if (isFontPending && bookmarkName != WelriTec.BookmarkStart.b("", 5) && !hasPendingGroup && ignoreGroup)
        {
            if (!text.StartsWith(WelriTec.BookmarkStart.b("", 5)) && text.Length > 0 && char.IsNumber(text, 0))
                collectedBookmark = collectedBookmark + WelriTec.BookmarkStart.b("", 5) + text;
            else
                collectedBookmark += text;
            return;
        }
        if (hasFieldCode && !hasPendingGroup && !inParagraphGroup && ignoreGroup && !isHidden)
        {
            if (text == WelriTec.BookmarkStart.b("", 5))
                imageExtension += WelriTec.BookmarkStart.b("", 5);
            else
                imageExtension += text;
            return;
        }
        // Body text needs no table context and no pending or nested group. It must also be outside
        // field results and outside ignored groups, unless hidden. Hidden or skipped text is
        // allowed only inside a picture or a note reference.
        if (GetTableType() == WelriTec.Documents.RtfTableType.None
            && (!(isSkipping || isHidden) || (isSkipping && inPicture) || isNoteRef)
            && !inFieldResult && !hasPendingGroup
            && (!(ignoreGroup || isInsideGroup) || isHidden)
            && !hasNestedGroup)
        {
            if (bookmarkName != null && bookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 5)) && hasPendingBreak)
                hasPendingBreak = false;
            TextRange lastRange = null;
            // Text is merged only while the format state is unchanged and the last item is a
            // TextRange whose text is not the marker. For example, "Hel" then "lo" under the same
            // state give one range "Hello"; otherwise a new range gets formatting from
            // paragraphState.
            if (paragraphState == savedFormatState && GetOrCreateParagraph().Items.Count > 0
                && GetOrCreateParagraph().LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                lastRange = GetOrCreateParagraph().LastItem as TextRange;
            if (lastRange != null && lastRange.Text != WelriTec.BookmarkStart.b("", 5))
            {
                lastRange.Text += text;
            }
            else
            {
                currentTextRange = new TextRange(document);
                currentTextRange.Text = text;
                AppendItem(currentTextRange);
                ApplyCharacterFormat(currentTextRange.CharacterFormat, paragraphState);
            }
            // When the states differ, a clone is stored as the state that later text is compared
            // against.
            if (paragraphState != savedFormatState)
                savedFormatState = paragraphState.Clone2();
            isCollectingField = false;
            return;
        }
        // Shape text builds up in listOverrideText. Once it equals the marker, isFloating is set,
        // which HasPendingContent relies on.
        if (isInShape)
        {
            listOverrideText += text;
            if (listOverrideText == WelriTec.BookmarkStart.b("", 5))
                isFloating = true;
            return;
        }
        if (isHeaderRow)
        {
            fieldResultText += text;
            return;
        }
        // If no state claimed the text, it is kept only while boolStack has entries; otherwise it
        // is dropped.
        if (boolStack != null && boolStack.Count > 0)
            pendingText += text;
    }

    /// <summary>
    /// Both helpers go through GetOrCreateParagraph, so a paragraph exists before an item is added
    /// or inserted.
    /// </summary>
    private void AppendItem(WelriTec.Interface.IDocumentObject obj)
    {
        this.GetOrCreateParagraph().Items.Add(obj);
    }
    private void InsertItem(int index, WelriTec.Interface.IDocumentObject obj)
    {
        this.GetOrCreateParagraph().Items.Insert(index, obj);
    }

    /// <summary>
    /// Only an empty paragraph gets the current formatting on its break character, so the paragraph
    /// mark is formatted even when it has no text.
    /// </summary>
    private void ApplyBreakFormat()
    {
        if (GetOrCreateParagraph().Items.Count == 0)
        {
            ApplyCharacterFormat(GetOrCreateParagraph().BreakCharacterFormat, paragraphState);
        }
    }
    #endregion
}
