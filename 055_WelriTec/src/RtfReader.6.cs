/*
 * Turns parsed RTF input into document objects: a background shape becomes the document
 * background, and text tokens are routed to the part of the reader state that is currently
 * collecting them. ApplyBackground maps the shape's fill type to a solid, texture, picture or
 * gradient background, and uses ToShadingStyle and ToShadingVariant to turn the gradient angle and
 * focus into enum values. ProcessText checks the reader's flags in a fixed order, and the first
 * match takes the text. Its targets include font and style names, bookmarks, list bullets,
 * form-field properties through DispatchKeyword, and text ranges in the current paragraph.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Documents;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class RtfReader
{
    /// <summary>
    /// Copies the shape's fill onto the document background; fill types other than the cases below
    /// leave the background unchanged. In every handled case the background FillType is the shape's
    /// fill type, cast by numeric value to the background enum.
    /// </summary>
    private void ApplyBackground(RtfShape A_0)
    {
        switch (A_0.LineFormat().GetFillType())
        {
            case WelriTec.Fields.Shape.FillType.Solid:
                document.Background.Type = BackgroundType.Color;
                document.Background.Color = A_0.LineColor();
                document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.LineFormat().GetFillType();
                break;

            // The texture bytes are loaded into a temporary DocPicture so that the image record,
            // fetched from the document's image collection for those same bytes, can be given the
            // decoded pixel size, the image format and the byte length.
            case WelriTec.Fields.Shape.FillType.Texture:
                document.Background.Type = BackgroundType.Texture;
                document.Background.Color = A_0.LineColor();
                document.Background.ImageBytes = A_0.LineFormat().GetImageBytes();
                document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.LineFormat().GetFillType();
                DocPicture texture = new DocPicture(document);
                texture.LoadImage(document.Background.ImageBytes);
                document.Background.ImageRecord = document.Images.GetImageRecord(document.Background.ImageBytes);
                document.Background.ImageRecord.SetSize(Size.Truncate(texture.Size));
                document.Background.ImageRecord.SetFormat(texture.Image.RawFormat);
                document.Background.ImageRecord.SetLength(document.Background.ImageBytes.Length);
                break;

            // A picture fill keeps only the decoded Image. No image record is created, unlike the
            // texture case.
            case WelriTec.Fields.Shape.FillType.Picture:
                DocPicture picture = new DocPicture(this.document);
                picture.LoadImage(A_0.LineFormat().GetImageBytes());
                this.document.Background.Type = BackgroundType.Picture;
                this.document.Background.Picture = picture.Image;
                this.document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.LineFormat().GetFillType();
                break;

            // All three shade fill types become a gradient: the fore color and back color become
            // the two gradient colors, and the angle, fill type and focus choose the style and
            // variant.
            case WelriTec.Fields.Shape.FillType.ShadeCenter:
            case WelriTec.Fields.Shape.FillType.ShadeShape:
            case WelriTec.Fields.Shape.FillType.ShadeScale:
                document.Background.Type = BackgroundType.Gradient;
                document.Background.Color = A_0.LineColor();
                BackgroundGradient gradient = document.Background.Gradient;
                gradient.Color1 = A_0.LineFormat().GetForeColor();
                gradient.Color2 = A_0.LineFormat().GetBackColor();
                gradient.ShadingStyle = this.ToShadingStyle((double)A_0.LineFormat().GetAngle(), A_0.LineFormat().GetFillType());
                gradient.ShadingVariant = this.ToShadingVariant(A_0.LineFormat().GetFocus());
                document.Background.FillType = (WelriTec.Core.DataStreamParser.Escher.BackgroundFillType)A_0.LineFormat().GetFillType();
                break;
        }
    }
    /// <summary>
    /// The fill type is checked before the angle, so ShadeCenter always gives FromCorner and
    /// ShadeShape always gives FromCenter. For other fills only the exact angles -45, -90 and -135
    /// are recognized. For example, ShadeScale at -90 gives Vertical, while +90 or -60 falls
    /// through to Horizontal.
    /// </summary>
    private GradientShadingStyle ToShadingStyle(double A_0, WelriTec.Fields.Shape.FillType A_1)
    {
        if (A_1 == WelriTec.Fields.Shape.FillType.ShadeCenter)
        {
            return GradientShadingStyle.FromCorner;
        }
        else if (A_1 == WelriTec.Fields.Shape.FillType.ShadeShape)
        {
            return GradientShadingStyle.FromCenter;
        }
        else if (A_0 == -45d)
        {
            return GradientShadingStyle.DiagonalDown;
        }
        else if (A_0 == -90d)
        {
            return GradientShadingStyle.Vertical;
        }
        else if (A_0 == -135d)
        {
            return GradientShadingStyle.DiagonalUp;
        }
        else
        {
            return GradientShadingStyle.Horizontal;
        }
    }
    /// <summary>
    /// Maps the gradient focus to a variant by exact match: 50 gives ShadingMiddle, 100 gives
    /// ShadingUp and -50 gives ShadingOut. Any other value, including 0, gives ShadingDown.
    /// </summary>
    private GradientShadingVariant ToShadingVariant(int A_0)
    {
        int factor = A_0;
        if (factor == 50)
        {
            return GradientShadingVariant.ShadingMiddle;
        }
        else if (factor == 100)
        {
            return GradientShadingVariant.ShadingUp;
        }
        else if (factor == -50)
        {
            return GradientShadingVariant.ShadingOut;
        }
        else
        {
            return GradientShadingVariant.ShadingDown;
        }
    }
    /// <summary>
    /// Returns the text unchanged when the attribute name is a single space or the lexer's last
    /// token was text. Otherwise it returns null when CurrentStyleName has at most one character,
    /// and in the remaining case it drops the text's first character.
    /// </summary>
    private string TrimLeadingMarker(string A_0)
    {
        if (this.AttributeName == " " || this.Lexer.TokenType() == RtfTokenType.Text)
        {
            return A_0;
        }
        if (this.CurrentStyleName.Length <= 1)
        {
            return null;
        }
        return A_0.Substring(1, A_0.Length - 1);
    }
    /// <summary>
    /// True only when all three hold: the reader is in a field result, the pending-break flag is
    /// set and the lexer reports pending input.
    /// </summary>
    private bool HasPendingContent()
    {
        if (!this.IsFieldResult || !this.hasPendingBreak)
        {
            return false;
        }

        if (this.Lexer.HasPending())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The branches are tried in order and the first one that applies takes the text, so moving a
    /// check changes where text ends up.
    /// </summary>
    private void ProcessText(string A_0)
    {
        if (this.IsRowDefined)
        {
            // For symbol text with an open OLE object, the trimmed text is added to the field
            // code.
            if (this.IsSymbolText && this.currentOleObject != null)
            {
                this.CurrentFieldCode += A_0.Trim();
                return;
            }
            // The first text after a reset is used once as the OLE object's class name, and the
            // reset flag is cleared so that later text passes on.
            if (this.needsReset)
            {
                this.needsReset = false;
                this.Lexer.Collecting(true);
                this.Lexer.HasPending(false);
                if (this.currentOleObject != null)
                {
                    this.currentOleObject.SetClassName(A_0);
                }
                return;
            }
        }
        if (this.IsFontTableOpen)
        {
            this.PendingFieldCode += A_0.Trim();
            return;
        }
        // A lone "?" (surrounding whitespace ignored) is dropped before any other handler sees it.
        if (!string.IsNullOrEmpty(A_0) && A_0.Trim().Length == 1 && A_0.Trim()[0] == '?')
        {
            return;
        }
        if (this.GetKeywordTable().ContainsKey(""))
        {
            this.Lexer.Collecting(true);
        }
        // Text in this state becomes the bullet character of the current list level, and a new
        // ListLevel is created first if none exists.
        if (this.HasPendingBreak)
        {
            if (A_0 != null)
            {
                if (this.CurrentListLevel() == null)
                {
                    this.SetCurrentListLevel(new ListLevel(this.document));
                }
                this.CurrentListLevel().BulletCharacter = A_0;
            }
            return;
        }
        if (A_0 == null)
        {
            return;
        }
        this.currentTokenType = RtfTokenType.Text;
        this.Lexer.TokenType(RtfTokenType.Text);
        // The token type is recorded before this check, so HasPendingContent and later passes see
        // that text was last.
        if (!this.IsFieldResult2 && this.HasPendingContent())
        {
            this.ApplyPictureField();
            return;
        }
        // With no table type set and no text being collected, the text is added to the current
        // font's name. When that font is the base style, a Normal style is also added with that
        // font name at 12 points.
        if (this.CurrentTableType() == default(RtfTableType) && !this.IsCollectingText)
        {
            RtfFontInfo font = this.CurrentFont;
            font.SetFontName(string.Concat(font.GetFontName(), A_0));
            if (this.baseStyle == this.CurrentFont)
            {
                WelriTec.Documents.Style style = this.document.AddStyle(BuiltinStyle.Normal);
                style.CharacterFormat.FontName = this.CurrentFont.GetFontName();
                style.CharacterFormat.FontSize = 12f;
            }
            return;
        }
        if (this.CurrentTableType() == RtfTableType.StyleSheet)
        {
            this.styleBaseName += A_0;
            return;
        }
        if (this.isBookmarkPending)
        {
            this.CurrentParagraph().AppendBookmarkStart(A_0);
            this.isBookmarkPending = false;
            return;
        }
        // Ends a bookmark with this name unless the paragraph's last child is already a
        // BookmarkEnd of the same name, which prevents a duplicate end marker.
        if (this.isAwaitingValue)
        {
            BookmarkEnd bookmarkEnd = this.CurrentParagraph().ChildObjects.LastItem as BookmarkEnd;
            if (bookmarkEnd == null || bookmarkEnd.Name != A_0)
            {
                this.CurrentParagraph().AppendBookmarkEnd(A_0);
            }
            this.isAwaitingValue = false;
            return;
        }
        if (this.IsParagraphMarked)
        {
            this.WriteCustomProperty();
            return;
        }
        if (this.IsSectionBreak)
        {
            this.WriteBuiltinProperties();
            return;
        }
        if (this.IsPaused && this.Items != null)
        {
            this.DispatchKeyword(A_0);
            return;
        }
        if (this.IsPaused && this.TagName != "" && !this.IsFieldResult && this.HasPendingTag)
        {
            // Text that starts with a digit is stored with a "{" before it. All other text is
            // appended as it is.
            if (!A_0.StartsWith("?") && A_0.Length > 0 && char.IsNumber(A_0, 0))
            {
                this.PendingText = string.Concat(this.PendingText, "{", A_0);
            }
            else
            {
                this.PendingText += A_0;
            }
            return;
        }
        if (this.IsTrimmed && !this.IsFieldResult && !this.IsFieldResult2 && this.HasPendingTag && !this.IsFootnote)
        {
            if (A_0 == "\u000f")
            {
                this.FieldArgument += "";
            }
            else
            {
                this.FieldArgument += A_0;
            }
            return;
        }
        // Text may reach the paragraph only outside tables, and inside collected or footnote text
        // only when level text is being collected or the character-format flag is set.
        bool canWrite = this.CurrentTableType() == RtfTableType.None;
        if (canWrite && (this.IsCollectingText || this.IsFootnote))
        {
            canWrite = (this.IsCollectingText && this.IsLevelText) || this.isCharFormatOpen;
        }
        if (canWrite && !this.IsFieldResult && ((!this.HasPendingTag && !this.isDocumentOpen) || this.IsFootnote) && !this.IsDone)
        {
            if (this.TagName != null && this.TagName.StartsWith("") && this.IsControlWordPending)
            {
                this.IsControlWordPending = false;
            }
            // When the formatting matches the saved snapshot and the last paragraph item is a
            // non-empty TextRange, the text is joined onto that run instead of starting a new one.
            // For example, "ab" followed by "cd" in the same format gives one "abcd" run.
            if (this.CurrentFrame == this.savedFormat
                && this.CurrentParagraph().Items.Count > 0
                && this.CurrentParagraph().LastItem.DocumentObjectType == DocumentObjectType.TextRange
                && (this.CurrentParagraph().LastItem as TextRange).Text != "")
            {
                (this.CurrentParagraph().LastItem as TextRange).Text += A_0;
            }
            else
            {
                currentRange = new TextRange(this.document);
                currentRange.Text = A_0;
                AppendItem(currentRange);
                this.ApplyCharacterFormat(currentRange.CharacterFormat, CurrentFrame);
            }
            // A copy of the formatting is saved after it changes, and the next piece of text
            // compares against it to decide whether to merge.
            if (this.CurrentFrame != this.savedFormat)
            {
                this.savedFormat = this.CurrentFrame.Clone();
            }
            this.isAwaitingValue = false;
            return;
        }
        if (this.isColorTable)
        {
            this.LastToken += A_0;
            if (this.LastToken == "")
            {
                this.hasPendingBreak = true;
            }
            return;
        }
        // Text that no earlier branch took is kept in suspendedText while flow is suspended. In
        // any other state it is discarded.
        if (this.isFlowSuspended)
        {
            this.suspendedText += A_0;
        }
    }
    private void AppendItem(WelriTec.Interface.IDocumentObject A_0)
    {
        CurrentParagraph().Items.Add(A_0);
    }
    private void InsertItem(int A_0, WelriTec.Interface.IDocumentObject A_1)
    {
        CurrentParagraph().Items.Insert(A_0, A_1);
    }
    /// <summary>
    /// Formats the paragraph-break character only while the paragraph has no items yet.
    /// </summary>
    private void ApplyBreakFormat()
    {
        if (CurrentParagraph().Items.Count == 0)
        {
            ApplyCharacterFormat(CurrentParagraph().BreakCharacterFormat, CurrentFrame);
        }
    }
    /// <summary>
    /// Leading whitespace is trimmed from CurrentStyleName even though the switch tests TagName.
    /// Each recognized tag sends the text to one property of Items, the list-entry tag adds it as a
    /// new list item, and an unknown tag ignores it.
    /// </summary>
    private void DispatchKeyword(string A_0)
    {
        this.CurrentStyleName = this.CurrentStyleName.TrimStart();
        switch (this.TagName)
        {
            case @"\'8e":
                {
                    this.Items.SetDefaultText(A_0);
                    return;
                }
            case @"\'81":
                {
                    this.Items.SetName(A_0);
                    return;
                }
            case @"\'8a":
                {
                    this.Items.SetFormat(A_0);
                    return;
                }
            case @"\'9c":
                {
                    this.Items.SetEntryMacro(A_0);
                    return;
                }
            case @"\'9f":
                {
                    this.Items.SetHelpText(A_0);
                    return;
                }
            case @"\'9a":
                {
                    this.Items.SetExitMacro(A_0);
                    return;
                }
            case @"\'9d":
                {
                    this.Items.ListItems.Add(A_0);
                    return;
                }
            case @"\'9e":
                {
                    this.Items.SetStatusText(A_0);
                    return;
                }
            default:
                return;
        }
    }
}
