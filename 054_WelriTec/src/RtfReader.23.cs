/*
 * Converts parsed RTF state into document-model formatting for a reader that builds its document
 * section by section. AddSection appends a section and redirects currentBody, which is where later
 * content is written. ApplyParagraphFormat adjusts only the first paragraph it receives, tracked
 * by the isFirstParagraph3 flag. ApplyBreakFormat and ApplyCharacterFormat copy values from holder
 * objects such as paragraphState onto a paragraph's break format or a CharacterFormat, skipping
 * values left at their unset markers. TwipsToPoints, SplitFontFields and IsSignedNumberAt are
 * string helpers, and ApplyShapeOptions copies a shape's geometry and wrapping into a FieldState.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using System;
using System.Xml.Schema;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields.Shape;
using System.Drawing.Text;
using System.IO.Compression;
using WelriTec.Documents.Converters;
using System.Security.Cryptography;
using System.Xml.Serialization;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Resets layout properties of the first paragraph to their defaults unless the format's HasKey
    /// check reports them as explicitly stored. The flag is cleared on the first non-null call, so
    /// every later call does nothing. A null argument leaves the flag untouched, so the next real
    /// paragraph still counts as the first.
    /// </summary>
    private void ApplyParagraphFormat(IParagraph A_0)
    {
        if (A_0 != null)
        {
            if (this.isFirstParagraph3)
            {
                this.isFirstParagraph3 = false;
                // Each check below follows the same pattern: a property is reset only when it
                // differs from its default and HasKey for its key is false, so explicitly stored
                // values survive.
                if ((A_0.Format.HorizontalAlignment != HorizontalAlignment.Left) && !A_0.Format.HasKey(0x3fc))
                {
                    A_0.Format.HorizontalAlignment = HorizontalAlignment.Left;
                }
                if ((A_0.Format.LeftIndent != 0f) && !A_0.Format.HasKey(0x488))
                {
                    A_0.Format.LeftIndent = 0f;
                }
                if ((A_0.Format.RightIndent != 0f) && !A_0.Format.HasKey(0x47e))
                {
                    A_0.Format.RightIndent = 0f;
                }
                if ((A_0.Format.FirstLineIndent != 0f) && !A_0.Format.HasKey(0x492))
                {
                    A_0.Format.FirstLineIndent = 0f;
                }
                if ((A_0.Format.AfterSpacing != 0f) && !A_0.Format.HasKey(0x4c4))
                {
                    A_0.Format.AfterSpacing = 0f;
                }
                if ((A_0.Format.BeforeSpacing != 0f) && !A_0.Format.HasKey(0x4b0))
                {
                    A_0.Format.BeforeSpacing = 0f;
                }
                if (A_0.Format.AfterAutoSpacing && !A_0.Format.HasKey(0x4ce))
                {
                    A_0.Format.AfterAutoSpacing = false;
                }
                if (A_0.Format.BeforeAutoSpacing && !A_0.Format.HasKey(0x4ba))
                {
                    A_0.Format.BeforeAutoSpacing = false;
                }
                if (A_0.Format.KeepLines && !A_0.Format.HasKey(0x410))
                {
                    A_0.Format.KeepLines = false;
                }
                // For line spacing, the first key that reports a value without a HasKey entry
                // wins. Spacing becomes Multiple at 12 and the method returns, so the second key
                // is examined only when the first does not match.
                if (A_0.Format.HasValue(0x677) && !A_0.Format.HasKey(0x677))
                {
                    A_0.Format.LineSpacingRule = LineSpacingRule.Multiple;
                    A_0.Format.LineSpacing = 12f;
                    return;
                }
                if (A_0.Format.HasValue(0x672) && !A_0.Format.HasKey(0x672))
                {
                    A_0.Format.LineSpacingRule = LineSpacingRule.Multiple;
                    A_0.Format.LineSpacing = 12f;
                }
            }
        }
    }

    /// <summary>
    /// The section is added first and currentBody is read from document.LastSection afterwards, so
    /// later content goes into the body of the section just added.
    /// </summary>
    private void AddSection(ISection A_0)
    {
        this.document.ChildObjects.Add(A_0);
        this.currentBody = this.document.LastSection.Body;
    }

    /// <summary>
    /// Divides an integer twip count by 20, so "300" becomes 15 points and "-30" becomes -1.5.
    /// Convert.ToInt32 throws FormatException for text that is not an integer.
    /// </summary>
    private float TwipsToPoints(string A_0)
    {
        int num = Convert.ToInt32(A_0);
        return Convert.ToSingle((float)(((float)num) / 20f));
    }

    /// <summary>
    /// Splits a string into the text before the first number, the number itself, and the rest.
    /// Tracing "f-12abc": 'f' goes to slot 0, '-' counts as part of the number because a digit
    /// follows, "12" continues slot 1, and "abc" fills slot 2, giving ["f","-12","abc"]. Slots that
    /// are never reached stay null, and an empty string gives three nulls.
    /// </summary>
    private string[] SplitFontFields(string A_0)
    {
        string[] strArray = new string[3];
        bool flag = false;
        int startIndex = 0;
        while (startIndex < A_0.Length)
        {
            char ch = A_0[startIndex];
            // Digits that come after the first number still join slot 1, so "f1a2" yields
            // ["f","12","a"]. A '-' that is not followed by a digit is treated as ordinary text.
            if (char.IsDigit(ch) || this.IsSignedNumberAt(A_0, startIndex))
            {
                strArray[1] = strArray[1] + ch;
                // Once set, flag stays true, so no later character can reach slot 0.
                flag = true;
            }
            else if (flag)
            {
                strArray[2] = strArray[2] + ch;
            }
            else
            {
                strArray[0] = strArray[0] + ch;
            }
            startIndex++;
        }
        return strArray;
    }

    /// <summary>
    /// Returns true only when the character at A_1 is '-', it is not the last character, and the
    /// next character is a digit. A trailing '-' gives false without reading past the end.
    /// </summary>
    private bool IsSignedNumberAt(string A_0, int A_1)
    {
        if ((A_1 < (A_0.Length - 1)) && (A_0[A_1] == '-'))
        {
            return char.IsDigit(A_0[A_1 + 1]);
        }
        return false;
    }

    private void ApplyBreakFormat(IParagraph A_0)
    {
        // Clearing first means any property not set below keeps its cleared default instead of a
        // value left from earlier formatting.
        A_0.BreakCharacterFormat.ClearFormatting();
        if (this.paragraphState.FontSize > 0f)
        {
            A_0.BreakCharacterFormat.FontSize = this.paragraphState.FontSize;
        }
        if (this.paragraphState.IsItalic)
        {
            // The text color comes from TopBorder through RtfColor.ToColor; further down, the
            // background color comes from BottomBorder and the highlight from LeftBorder.
            A_0.BreakCharacterFormat.SetTextColor(RtfColor.ToColor(this.paragraphState.TopBorder));
        }
        if (this.paragraphState.FontName.Length > 0)
        {
            A_0.BreakCharacterFormat.FontName = this.paragraphState.FontName;
        }
        // Only ThreeState.True is applied in these checks; False and Unknown both leave the
        // cleared default.
        if (this.paragraphState.BoldState == ThreeState.True)
        {
            A_0.BreakCharacterFormat.Bold = true;
        }
        if (this.paragraphState.ItalicState == ThreeState.True)
        {
            A_0.BreakCharacterFormat.Italic = true;
        }
        if (this.paragraphState.StrikeState == ThreeState.True)
        {
            A_0.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        }
        if (this.paragraphState.HiddenState == ThreeState.True)
        {
            A_0.BreakCharacterFormat.AllCaps = true;
        }
        if (this.paragraphState.SmallCapsState == ThreeState.True)
        {
            A_0.BreakCharacterFormat.IsSmallCaps = true;
        }
        if (this.paragraphState.IsStrike)
        {
            A_0.BreakCharacterFormat.TextBackgroundColor = RtfColor.ToColor(this.paragraphState.BottomBorder);
        }
        if (this.paragraphState.IsCaps)
        {
            A_0.BreakCharacterFormat.HighlightColor = RtfColor.ToColor(this.paragraphState.LeftBorder);
        }
    }

    /// <summary>
    /// Copies the values held in A_1 onto A_0, touching only those that A_1 marks as set: sizes
    /// above zero, a FirstOffset other than int.MinValue, widths other than float.MaxValue, and
    /// ThreeState values other than Unknown.
    /// </summary>
    private void ApplyCharacterFormat(CharacterFormat A_0, CharacterFormat2 A_1)
    {
        string[] strArray = null;
        int stringKey = 12;
        if (A_1.FontSize > 0f)
        {
            A_0.FontSize = A_1.FontSize;
            // When ShadowState is True the size is also copied to FontSizeBidi. ShadowState
            // likewise chooses LocaleIdBi over LocaleIdASCII further down.
            if (A_1.ShadowState == ThreeState.True)
            {
                A_0.FontSizeBidi = A_1.FontSize;
            }
        }
        if (A_1.IsItalic)
        {
            A_0.SetTextColor(RtfColor.ToColor(A_1.TopBorder));
        }
        if (A_1.IsStrike)
        {
            A_0.TextBackgroundColor = RtfColor.ToColor(A_1.BottomBorder);
        }
        if (A_1.IsCaps)
        {
            A_0.HighlightColor = RtfColor.ToColor(A_1.LeftBorder);
        }
        if (!string.IsNullOrEmpty(A_1.FontName))
        {
            if (A_1.FontName.Contains(BookmarkStart.DecryptString("", stringKey)) && A_1.FontName.Contains(BookmarkStart.DecryptString("", stringKey)))
            {
                // Turns '(' into '|', removes the marker text and splits on '|', dropping empty
                // parts. With two or more parts, the first part, trimmed, becomes the font name
                // and the second is passed to GetLanguageId. With a single part, the whole
                // FontName is used unchanged.
                strArray = A_1.FontName.Replace('(', '|').Replace(BookmarkStart.DecryptString("", stringKey), string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (strArray.Length > 1)
                {
                    A_0.FontName = strArray[0].Trim();
                    if (A_1.ShadowState == ThreeState.True)
                    {
                        A_0.LocaleIdBi = this.GetLanguageId(strArray[1].Trim());
                    }
                    else
                    {
                        A_0.LocaleIdASCII = this.GetLanguageId(strArray[1].Trim());
                    }
                }
                else
                {
                    A_0.FontName = A_1.FontName;
                }
            }
            else
            {
                A_0.FontName = A_1.FontName;
            }
            if ((A_1.FontName == BookmarkStart.DecryptString("", stringKey)) || (A_1.FontName == BookmarkStart.DecryptString("", stringKey)))
            {
                A_0.Italic = true;
            }
        }
        if (A_1.FirstOffset != int.MinValue)
        {
            if (A_1.ShadowState == ThreeState.True)
            {
                // The cast to short keeps only the low 16 bits, so values outside the short range
                // wrap.
                A_0.LocaleIdBi = (short) A_1.FirstOffset;
            }
            else
            {
                A_0.LocaleIdASCII = (short) A_1.FirstOffset;
            }
        }
        if (A_1.BoldState != ThreeState.Unknown)
        {
            if (A_1.BoldState == ThreeState.True)
            {
                A_0.Bold = true;
            }
            else
            {
                A_0.Bold = false;
            }
        }
        if (A_1.ItalicState != ThreeState.Unknown)
        {
            if (A_1.ItalicState == ThreeState.True)
            {
                A_0.Italic = true;
            }
            else
            {
                A_0.Italic = false;
            }
        }
        if (A_1.HiddenState != ThreeState.Unknown)
        {
            if (A_1.HiddenState == ThreeState.True)
            {
                A_0.AllCaps = true;
            }
            else
            {
                A_0.AllCaps = false;
            }
        }
        if (A_1.SmallCapsState != ThreeState.Unknown)
        {
            if (A_1.SmallCapsState == ThreeState.True)
            {
                A_0.IsSmallCaps = true;
            }
            else
            {
                A_0.IsSmallCaps = false;
            }
        }
        // StrikeState drives UnderlineStyle. True uses UnderlineMode, falling back to Single when
        // that is None; False forces None; Unknown leaves the target's style as it is.
        if (A_1.StrikeState == ThreeState.True)
        {
            if (A_1.UnderlineMode != UnderlineStyle.None)
            {
                A_0.UnderlineStyle = A_1.UnderlineMode;
            }
            else
            {
                A_0.UnderlineStyle = UnderlineStyle.Single;
            }
        }
        else if (A_1.StrikeState == ThreeState.False)
        {
            A_0.UnderlineStyle = UnderlineStyle.None;
        }
        if (A_1.CapsState != ThreeState.Unknown)
        {
            if (A_1.CapsState == ThreeState.True)
            {
                A_0.IsStrikeout = true;
            }
            else
            {
                A_0.IsStrikeout = false;
            }
        }
        if (A_1.ShadowState != ThreeState.Unknown)
        {
            if (A_1.ShadowState == ThreeState.True)
            {
                A_0.Bidi = true;
            }
            else
            {
                A_0.Bidi = false;
            }
        }
        if (A_1.HasShadow != A_0.IsShadow)
        {
            A_0.IsShadow = A_1.HasShadow;
        }
        if (A_1.HasOutline != A_0.Hidden)
        {
            A_0.Hidden = true;
        }
        if (A_1.Script != SubSuperScript.None)
        {
            A_0.SubSuperScript = A_1.Script;
        }
        if (A_1.MinWidth != float.MaxValue)
        {
            A_0.CharacterSpacing = A_1.MinWidth;
        }
        if (A_1.MaxWidth != float.MaxValue)
        {
            A_0.Position = A_1.MaxWidth;
        }
        // TextScale is assigned unconditionally, unlike the other properties, so A_1.Scaling
        // always replaces the target's value.
        A_0.TextScale = A_1.Scaling;
        // An insertion takes priority: when IsHidden is true only an insertion mark is created,
        // and otherwise a deletion mark is created only when IsSmallCaps is true. Both marks take
        // their author from Label and skip the date when Timestamp is DateTime.MinValue.
        if (!A_1.IsHidden)
        {
            if (A_1.IsSmallCaps)
            {
                A_0.IsDeleteRevision = A_1.IsSmallCaps;
                A_0.DeleteRevision = new RevisionMark(EditRevisionType.Deletion);
                A_0.DeleteRevision.SetAuthor(A_1.Label);
                if (A_1.Timestamp != DateTime.MinValue)
                {
                    A_0.DeleteRevision.SetDateTime(A_1.Timestamp);
                }
            }
        }
        else
        {
            A_0.IsInsertRevision = A_1.IsHidden;
            A_0.InsertRevision = new RevisionMark(EditRevisionType.Insertion);
            A_0.InsertRevision.SetAuthor(A_1.Label);
            if (A_1.Timestamp != DateTime.MinValue)
            {
                A_0.InsertRevision.SetDateTime(A_1.Timestamp);
            }
        }
    }

    /// <summary>
    /// Copies a shape's size, anchors, alignment, position, lock and wrapping settings into A_1,
    /// resetting both scale factors to 100.
    /// </summary>
    private void ApplyShapeOptions(ShapeBase A_0, FieldState A_1)
    {
        A_1.SetWidth((float) A_0.Width);
        A_1.SetHeight((float) A_0.Height);
        A_1.SetScaleX(100f);
        A_1.SetScaleY(100f);
        A_1.VerticalAnchor = A_0.VerticalOrigin;
        A_1.HorizontalAnchor = A_0.HorizontalOrigin;
        A_1.HorizontalAlignment = A_0.HorizontalAlignment;
        A_1.VerticalAlignment = A_0.VerticalAlignment;
        // Inside a group (shapeGroup not null), Top and Left are divided by 20 and Left is also
        // offset by the group's Left, so Left 2000 in a group at 10 gives 110. Outside a group
        // both values are copied unchanged.
        A_1.Height = (this.shapeGroup != null) ? ((float) (A_0.Top / 20.0)) : ((float) A_0.Top);
        A_1.Width = (this.shapeGroup != null) ? ((float) ((A_0.Left / 20.0) + this.shapeGroup.Left)) : ((float) A_0.Left);
        A_1.WrappingStyle = (TextWrappingStyle) A_0.GetShapeAttribute(0x1001);
        A_1.IsLocked = A_0.BehindText;
        A_1.WrappingType = A_0.TextWrappingType;
        A_1.LayoutFlags = A_0.ZOrder;
    }
}
