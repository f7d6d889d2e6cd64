/*
 * Turns parsed RTF content into document objects. A shape's fill becomes the document background,
 * with gradient angle and focus mapped to a shading style and variant. Text tokens are routed by
 * parser state to font names, styles, bookmarks, form-field properties, footnote and body buffers,
 * or text ranges in the current paragraph. HandleTextInput checks state flags in a fixed priority
 * order, and the first matching branch consumes the text and returns, so reordering those checks
 * changes where text ends up. The methods share importer state such as Reader, CurrentFormat,
 * PreviousFormat and the current paragraph with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Core.DataStreamParser.Escher;
using Spire.CompoundFile.Doc;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Maps the fill type to a background kind. Solid copies the fill colour. Picture decodes the
    /// image bytes through a DocPicture only to take its Image. Texture also registers the bytes in
    /// the document's image collection. The three shade kinds become a gradient. Any other fill
    /// type leaves the background untouched. Each FillType cast relies on the two enums sharing
    /// numeric values.
    /// </summary>
    private void ApplyBackground(ShapeItem shape)
    {
        WelriTec.Fields.Shape.FillType fillType = shape.GetFill().GetFillType();
        switch (fillType)
        {
            case WelriTec.Fields.Shape.FillType.Solid:
                document.Background.Type = BackgroundType.Color;
                document.Background.Color = shape.GetFillColor();
                document.Background.FillType = (BackgroundFillType)shape.GetFill().GetFillType();
                break;
            case WelriTec.Fields.Shape.FillType.Picture:
                DocPicture picture = new DocPicture(document);
                picture.LoadImage(shape.GetFill().GetImageBytes());
                document.Background.Type = BackgroundType.Picture;
                document.Background.Picture = picture.Image;
                document.Background.FillType = (BackgroundFillType)shape.GetFill().GetFillType();
                break;
            case WelriTec.Fields.Shape.FillType.Texture:
                document.Background.Type = BackgroundType.Texture;
                document.Background.Color = shape.GetFillColor();
                document.Background.ImageBytes = shape.GetFill().GetImageBytes();
                document.Background.FillType = (BackgroundFillType)shape.GetFill().GetFillType();
                // The texture is decoded here only so that its size and raw image format can be
                // copied onto the new image record.
                DocPicture texture = new DocPicture(document);
                texture.LoadImage(document.Background.ImageBytes);
                document.Background.ImageRecord = document.Images.AddImageRecord(document.Background.ImageBytes);
                // Size.Truncate drops fractions, so a decoded size of 100.7 x 50.2 is stored as
                // 100 x 50.
                document.Background.ImageRecord.SetSize(Size.Truncate(texture.Size));
                document.Background.ImageRecord.SetFormat(texture.Image.RawFormat);
                document.Background.ImageRecord.SetLength(document.Background.ImageBytes.Length);
                break;
            case WelriTec.Fields.Shape.FillType.ShadeCenter:
            case WelriTec.Fields.Shape.FillType.ShadeShape:
            case WelriTec.Fields.Shape.FillType.ShadeScale:
                document.Background.Type = BackgroundType.Gradient;
                document.Background.Color = shape.GetFillColor();
                BackgroundGradient gradient = document.Background.Gradient;
                gradient.Color1 = shape.GetFill().GetColor();
                gradient.Color2 = shape.GetFill().GetColor2();
                gradient.ShadingStyle = ResolveShadingStyle(shape.GetFill().GetAngle(), shape.GetFill().GetFillType());
                gradient.ShadingVariant = ResolveShadingVariant(shape.GetFill().GetFocus());
                document.Background.FillType = (BackgroundFillType)shape.GetFill().GetFillType();
                break;
        }
    }

    /// <summary>
    /// The fill type is tested before the angle, so ShadeCenter always gives FromCorner and
    /// ShadeShape always gives FromCenter. Only other types, here ShadeScale, reach the angle
    /// tests. Angles must match exactly: -90.0 gives Vertical, while -60.0 or 0.0 falls through to
    /// Horizontal.
    /// </summary>
    private GradientShadingStyle ResolveShadingStyle(double angle, WelriTec.Fields.Shape.FillType fillType)
    {
        if (fillType == WelriTec.Fields.Shape.FillType.ShadeCenter)
        {
            return GradientShadingStyle.FromCorner;
        }
        if (fillType == WelriTec.Fields.Shape.FillType.ShadeShape)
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
    /// Focus must match exactly: -50 gives ShadingOut, 50 gives ShadingMiddle and 100 gives
    /// ShadingUp. Any other value, including 0, gives ShadingDown.
    /// </summary>
    private GradientShadingVariant ResolveShadingVariant(int focus)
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
    /// Returns the value unchanged when the target name matches a fixed string or when the reader's
    /// current token is text. Otherwise it returns null if CurrentKeyword has at most one
    /// character, and else drops the value's first character, so "xabc" becomes "abc". The length
    /// test reads CurrentKeyword, not the value.
    /// </summary>
    private string ReadTextValue(string value)
    {
        if (TargetName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
        {
            return value;
        }
        if (Reader.TokenType() == RtfTokenType.Text)
        {
            return value;
        }
        if (CurrentKeyword.Length <= 1)
        {
            return null;
        }
        value = value.Substring(1, value.Length - 1);
        return value;
    }

    /// <summary>
    /// True only when all three conditions hold: a text group is active, the background flag has
    /// been set, and the reader's Pending2 state is true.
    /// </summary>
    private bool CanContinueGroup()
    {
        if (!IsTextGroup)
        {
            return false;
        }
        if (!IsBackgroundSet)
        {
            return false;
        }
        if (!Reader.Pending2())
        {
            return false;
        }
        return true;
    }

    private void HandleTextInput(string text)
    {
        // Inside a picture, the first text after an OLE object starts becomes its trimmed object
        // type; clearing the flag sends later text elsewhere.
        if (IsInPicture && IsOleObjectPending && CurrentOleObject != null)
        {
            CurrentOleObject.ObjectType = text.Trim();
            IsOleObjectPending = false;
            return;
        }
        // A pending reset inside a picture clears itself, sets both reader flags and appends the
        // raw text to the OLE object's data, if one exists.
        if (IsInPicture && IsResetPending)
        {
            IsResetPending = false;
            Reader.KeepText2(true);
            Reader.Pending2(false);
            if (CurrentOleObject != null)
            {
                CurrentOleObject.AppendData(text);
            }
            return;
        }
        // A token that is only a question mark once trimmed, such as " ? ", is dropped.
        if (!string.IsNullOrEmpty(text) && text.Trim().Length == 1 && text.Trim()[0] == '?')
        {
            return;
        }
        if (GetControlWords().ContainsKey(Spire.CompoundFile.Doc.ClipboardData.b("", 11)))
        {
            Reader.KeepText2(true);
        }
        // Null text stops here. Inside a section, the text becomes the bullet character of the
        // current list level, which is created first if there is none.
        if (IsInSection || text == null)
        {
            if (IsInSection && text != null)
            {
                if (GetCurrentListLevel() == null)
                {
                    SetCurrentListLevel(new WelriTec.Documents.ListLevel(document));
                }
                GetCurrentListLevel().BulletCharacter = text;
            }
            return;
        }
        // The text token type is recorded on both the importer and the reader before any of the
        // routing branches below run.
        LastTokenType = RtfTokenType.Text;
        Reader.TokenType(RtfTokenType.Text);
        // When the group can continue, pending pictures are inserted instead and the text itself
        // is not stored.
        if (!IsInFieldResult && CanContinueGroup())
        {
            InsertPictures();
            return;
        }
        // Font-table text is appended to the current font name because a name can arrive in
        // several pieces. When the current state is that font, a Normal style is added using the
        // name at 12 points.
        if (GetTableType() == RtfTableType.FontTable && !IsInParagraph)
        {
            CurrentFont.SetName(string.Concat(CurrentFont.GetName(), text));
            if (ReferenceEquals(CurrentState, CurrentFont))
            {
                WelriTec.Documents.Style style = document.AddStyle(BuiltinStyle.Normal);
                style.CharacterFormat.FontName = CurrentFont.GetName();
                style.CharacterFormat.FontSize = 12f;
            }
            return;
        }
        if (GetTableType() == RtfTableType.StyleSheet)
        {
            FooterText += text;
            return;
        }
        // With a bookmark open, the text is its name; the flag is cleared so later text is treated
        // normally.
        if (IsBookmarkOpen)
        {
            GetCurrentParagraph().AppendBookmarkStart(text);
            IsBookmarkOpen = false;
            return;
        }
        // Adds a bookmark end unless the paragraph already ends with a BookmarkEnd of the same
        // name, so a repeated end is not added twice.
        if (IsFieldOpen)
        {
            if (!(GetCurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkEnd)
                || (GetCurrentParagraph().ChildObjects.LastItem as WelriTec.BookmarkEnd).Name != text)
            {
                GetCurrentParagraph().AppendBookmarkEnd(text);
            }
            IsFieldOpen = false;
            return;
        }
        // Text in these two states is not stored; it only triggers applying custom or built-in
        // document properties.
        if (IsInStyle)
        {
            ApplyCustomProperty();
            return;
        }
        if (IsInInfoGroup)
        {
            ApplyBuiltinProperties();
            return;
        }
        // In a header with a form-field sink, the text is a form-field property, routed by
        // keyword.
        if (IsInHeader && TextSink != null)
        {
            DispatchDestination(text);
            return;
        }
        // Footnote run text is buffered. Text that starts with the fixed marker, is empty, or does
        // not start with a digit is appended as is; otherwise the marker is inserted before it.
        if (IsInHeader && CurrentKeyword2 != Spire.CompoundFile.Doc.ClipboardData.b("", 11) && !IsTextGroup && IsInFootnote)
        {
            if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 11)) || text.Length <= 0 || !char.IsNumber(text, 0))
            {
                PendingRunText += text;
            }
            else
            {
                PendingRunText = string.Concat(PendingRunText, Spire.CompoundFile.Doc.ClipboardData.b("", 11), text);
            }
            return;
        }
        if (IsInComment && !IsTextGroup && !IsInFieldResult && IsInFootnote && !IsInTableCell)
        {
            if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            {
                BodyText += Spire.CompoundFile.Doc.ClipboardData.b("", 11);
            }
            else
            {
                BodyText += text;
            }
            return;
        }
        if (GetTableType() == RtfTableType.None)
        {
            // Inside a paragraph, text counts as body text only in a list level; outside a
            // paragraph, only when not in a table cell.
            bool isBodyText = IsInParagraph ? IsInListLevel : !IsInTableCell;
            if ((isBodyText || IsInCaption) && !IsInInfoGroup && !IsTextGroup
                && (IsInTableCell || (!IsInFootnote && !IsInShape)) && !IsIgnoringGroup)
            {
                if (CurrentKeyword2 != null && CurrentKeyword2.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 11)) && IsInList)
                {
                    IsInList = false;
                }
                // Consecutive text is merged into the last run only when the format is the same
                // object as PreviousFormat, the paragraph has items, and the last item is a text
                // range whose text differs from the fixed marker.
                if (ReferenceEquals(CurrentFormat, PreviousFormat)
                    && GetCurrentParagraph().Items.Count != 0
                    && GetCurrentParagraph().LastItem.DocumentObjectType == DocumentObjectType.TextRange
                    && (GetCurrentParagraph().LastItem as WelriTec.Fields.TextRange).Text != Spire.CompoundFile.Doc.ClipboardData.b("", 11))
                {
                    (GetCurrentParagraph().LastItem as WelriTec.Fields.TextRange).Text += text;
                }
                else
                {
                    // A new run is added to the paragraph before its character format is applied,
                    // and the TextRange property is updated to point at it.
                    WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange(document);
                    TextRange = range;
                    range.Text = text;
                    AddItem(range);
                    ApplyCharacterFormat(range.CharacterFormat, CurrentFormat);
                }
                // When the format object differs, PreviousFormat receives a clone of it rather
                // than the reference itself.
                if (!ReferenceEquals(CurrentFormat, PreviousFormat))
                {
                    PreviousFormat = CurrentFormat.Clone2();
                }
                IsFieldOpen = false;
                return;
            }
        }
        // Row-property text accumulates, and once the total equals the fixed marker the background
        // flag is set, which CanContinueGroup requires.
        if (IsInRowProps)
        {
            CurrentText += text;
            if (CurrentText == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            {
                IsBackgroundSet = true;
            }
            return;
        }
        // Numbering text accumulates; text matching none of the branches above is discarded.
        if (IsInNumbering)
        {
            AccumulatedText += text;
        }
    }

    private void AddItem(IDocumentObject item)
    {
        GetCurrentParagraph().Items.Add(item);
    }

    private void InsertItem(int index, IDocumentObject item)
    {
        GetCurrentParagraph().Items.Insert(index, item);
    }

    /// <summary>
    /// Formats the paragraph's break character from the current format only while the paragraph has
    /// no items.
    /// </summary>
    private void ApplyBreakFormat()
    {
        if (GetCurrentParagraph().Items.Count != 0)
        {
            return;
        }
        else
        {
            ApplyCharacterFormat(GetCurrentParagraph().BreakCharacterFormat, CurrentFormat);
            return;
        }
    }

    /// <summary>
    /// The keyword's leading whitespace is trimmed, but the lookup uses CurrentKeyword2. A null or
    /// unknown keyword makes the call do nothing.
    /// </summary>
    private void DispatchDestination(string value)
    {
        CurrentKeyword = CurrentKeyword.TrimStart();
        string keyword = CurrentKeyword2;
        if (keyword == null)
        {
            return;
        }
        // The keyword table is built on first use and kept on AlignmentLookup, so later calls
        // reuse it. Indexes 0 to 7 select the sink member.
        if (AlignmentLookup.FormFieldKeywords == null)
        {
            Dictionary<string, int> keywords = new Dictionary<string, int>(8);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 0);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 1);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 2);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 3);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 4);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 5);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 6);
            keywords.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 7);
            AlignmentLookup.FormFieldKeywords = keywords;
        }
        int index;
        if (!AlignmentLookup.FormFieldKeywords.TryGetValue(keyword, out index))
        {
            return;
        }
        // Index 7 appends to the drop-down item list; every other index sets one property on the
        // sink.
        switch (index)
        {
            case 0:
                TextSink.Name(value);
                return;
            case 1:
                TextSink.Format(value);
                return;
            case 2:
                TextSink.Macro(value);
                return;
            case 3:
                TextSink.Title(value);
                return;
            case 4:
                TextSink.HelpText(value);
                return;
            case 5:
                TextSink.Description(value);
                return;
            case 6:
                TextSink.Placeholder(value);
                return;
            case 7:
                TextSink.DropDownItems.Add(value);
                return;
        }
    }
}
