/*
 * Copies formatting collected while reading HTML onto the document model: character settings from
 * the current element state go onto a text range, and paragraph settings from either the current
 * state or the active frame go onto the current paragraph. Most settings are copied only when the
 * state reports the matching key through HasKey, so an unset property leaves the target's existing
 * value in place. The methods share the importer's fields currentParagraph, currentState,
 * activeFrame, ShouldFlush and hasPendingParagraph. The paragraph methods return at once when
 * their source is null. A static helper swaps left and right alignment for right-to-left text.
 */
using System;
using System.Globalization;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : sprᾧ, IDisposable
{

    /// <summary>
    /// Reads the element state from GetOrCreateState and writes each keyed property onto the
    /// range's CharacterFormat in place; nothing is returned.
    /// </summary>
    private void ApplyCharacterFormat(ITextRange textRange)
    {
        // The hyperlink style is applied before the early return below, so even a range that skips
        // the rest of the formatting still gets it.
        ApplyHyperlinkStyle(textRange);
        if (!ShouldFlush || !currentParagraph.IsInCell)
        {
            InitializeTextRange(textRange);
        }
        CharacterFormat characterFormat = textRange.CharacterFormat;
        HtmlDocumentImporter.ElementState state = GetOrCreateState();
        // When both Visible2 and IsLoaded are set, the range keeps whatever format it already has
        // past this point.
        if (state.Visible2 && state.IsLoaded)
        {
            return;
        }
        // Bold from the element is applied only if the paragraph style's character format lacks
        // key 60, so that key in the paragraph style takes precedence over the element's bold.
        if ((CurrentParagraphStyle == null || !CurrentParagraphStyle.CharacterFormat.HasKey(60)) && state.HasKey(2))
        {
            characterFormat.Bold = state.Bold;
        }
        if (state.HasKey(27))
        {
            // Bidi is written before the font size step, which reads characterFormat.Bidi to
            // decide whether to also set the bidi font size.
            characterFormat.Bidi = state.KeepWithNext;
        }
        if (state.HasKey(4))
        {
            characterFormat.Italic = state.StrikeThrough;
        }
        if (state.HasKey(3) && state.Italic)
        {
            characterFormat.UnderlineStyle = UnderlineStyle.Single;
        }
        if (state.HasKey(5) && state.Hidden)
        {
            characterFormat.IsStrikeout = true;
        }
        if (state.HasKey(6) && state.ForeColor != Color.Empty)
        {
            characterFormat.TextColor = state.ForeColor;
        }
        if (state.HasKey(1) && state.FontName.Length > 0)
        {
            // The character with code 39 is trimmed from both ends of the name before it is
            // stored.
            characterFormat.FontName = state.FontName.Trim(new char[]
            {
                Convert.ToChar(39)
            });
        }
        // Font size falls through three sources in turn: the element state (key 0), then the
        // paragraph style if it has key 190, then, only when the range has no key 190 of its own,
        // a style found by the current culture's name, or 12 if there is none. For example, with
        // no state size, no keyed paragraph style and culture "en-US" but no style named "en-US",
        // the size becomes 12.
        if (state.HasKey(0))
        {
            characterFormat.FontSize = state.FontSize;
            // The bidi size is filled only when the range has no key 350, so an explicit bidi size
            // is not overwritten.
            if (characterFormat.Bidi && !characterFormat.HasKey(350))
            {
                characterFormat.FontSizeBidi = state.FontSize;
            }
        }
        else if (GetOrCreateParagraph().ParaStyle != null && GetOrCreateParagraph().ParaStyle.CharacterFormat.HasKey(190))
        {
            characterFormat.FontSize = GetOrCreateParagraph().ParaStyle.CharacterFormat.FontSize;
        }
        else if (!characterFormat.HasKey(190))
        {
            var style = textRange.Document.Styles.FindByName(CultureInfo.CurrentCulture.Name) as ParagraphStyle;
            if (style != null)
            {
                characterFormat.FontSize = style.CharacterFormat.FontSize;
            }
            else
            {
                characterFormat.FontSize = 12f;
            }
        }
        if (state.HasKey(7) && state.BackColor != Color.Empty)
        {
            Color backColor = state.BackColor;
            // A color whose alpha is 0 is fully transparent and is skipped, so for example
            // FromArgb(0, 255, 0, 0) leaves the background unchanged.
            if (backColor.A != 0)
            {
                characterFormat.TextBackgroundColor = state.BackColor;
            }
        }
        // None means the element specifies no position, so any existing sub- or superscript
        // setting on the range stays.
        if (state.ScriptPosition != SubSuperScript.None)
        {
            characterFormat.SubSuperScript = state.ScriptPosition;
        }
        if (state.HasKey(28))
        {
            characterFormat.AllCaps = state.KeepTogether;
        }
        if (state.HasKey(37))
        {
            characterFormat.Hidden = state.Visible;
        }
        // Locked is checked first, so a state that is both Locked and Protected becomes an
        // insertion revision only. In both branches the author comes from StyleName (key 38) and
        // the time from LastModified (key 39).
        if (state.Locked)
        {
            characterFormat.IsInsertRevision = true;
            characterFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion);
            if (state.HasKey(38))
            {
                characterFormat.InsertRevision.Author = state.StyleName;
            }
            if (state.HasKey(39))
            {
                characterFormat.InsertRevision.DateTime = state.LastModified;
            }
        }
        else if (state.Protected)
        {
            // A new deletion revision object replaces any earlier one on the format before its
            // author and time are filled.
            characterFormat.IsDeleteRevision = true;
            characterFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion);
            if (state.HasKey(38))
            {
                characterFormat.DeleteRevision.Author = state.StyleName;
            }
            if (state.HasKey(39))
            {
                characterFormat.DeleteRevision.DateTime = state.LastModified;
            }
        }
    }

    private void InitializeTextRange(ITextRange textRange)
    {
    }

    /// <summary>
    /// Left and Right are mirrored when isRightToLeft is true, for example Left becomes Right. Any
    /// other alignment, such as centered, is returned unchanged.
    /// </summary>
    internal static HorizontalAlignment ResolveAlignment(HorizontalAlignment alignment, bool isRightToLeft)
    {
        switch (alignment)
        {
            case HorizontalAlignment.Left:
                return isRightToLeft ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            case HorizontalAlignment.Right:
                return isRightToLeft ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            default:
                return alignment;
        }
    }

    private void ApplyParagraphFormat()
    {
        // Without a current element state there is nothing to copy, and the paragraph keeps its
        // format.
        if (currentState == null)
        {
            return;
        }
        ParagraphFormat format = currentParagraph.Format;
        if (currentState.HasKey(7))
        {
            format.BackColor = currentState.BackColor;
        }
        if (currentState.HasKey(12))
        {
            format.LeftIndent = currentState.LeftIndent;
        }
        // SpaceBefore is added to the indent already set above, so an indent of 10 with
        // SpaceBefore 5 ends at 15. Because this is an addition, running it twice on one paragraph
        // would add the space twice.
        if (ShouldFlush && currentState.HasKey(25))
        {
            format.LeftIndent += currentState.SpaceBefore;
        }
        if (currentState.HasKey(27))
        {
            format.IsBidi = currentState.KeepWithNext;
        }
        if (currentState.HasKey(10))
        {
            format.HorizontalAlignment = currentState.Alignment;
        }
        // When all four sides carry a style, each side's type is copied. Colors default to Silver
        // when AllColor is empty, and widths default to 1 when AllWidth is -1.
        if (currentState.Borders.AllStyle != BorderStyle.None)
        {
            format.Borders.Bottom.BorderType = currentState.Borders.BottomStyle;
            format.Borders.Top.BorderType = currentState.Borders.TopStyle;
            format.Borders.Left.BorderType = currentState.Borders.LeftStyle;
            format.Borders.Right.BorderType = currentState.Borders.RightStyle;
            if (currentState.Borders.AllColor != Color.Empty)
            {
                format.Borders.Bottom.Color = currentState.Borders.BottomColor;
                format.Borders.Top.Color = currentState.Borders.TopColor;
                format.Borders.Left.Color = currentState.Borders.LeftColor;
                format.Borders.Right.Color = currentState.Borders.RightColor;
            }
            else
            {
                format.Borders.Top.Color = (format.Borders.Bottom.Color = (format.Borders.Left.Color = (format.Borders.Right.Color = Color.Silver)));
            }
            if (currentState.Borders.AllWidth != -1f)
            {
                format.Borders.Bottom.LineWidth = currentState.Borders.BottomWidth;
                format.Borders.Top.LineWidth = currentState.Borders.TopWidth;
                format.Borders.Left.LineWidth = currentState.Borders.LeftWidth;
                format.Borders.Right.LineWidth = currentState.Borders.RightWidth;
            }
            else
            {
                format.Borders.Bottom.LineWidth = 1f;
                format.Borders.Top.LineWidth = 1f;
                format.Borders.Left.LineWidth = 1f;
                format.Borders.Right.LineWidth = 1f;
            }
        }
        // These per-side steps run after the block above, so for the bottom and top sides they
        // replace the Silver color and width 1 defaults with that side's own color and width.
        if (currentState.Borders.BottomStyle != BorderStyle.None)
        {
            format.Borders.Bottom.BorderType = currentState.Borders.BottomStyle;
            format.Borders.Bottom.LineWidth = currentState.Borders.BottomWidth;
            format.Borders.Bottom.Color = currentState.Borders.BottomColor;
        }
        if (currentState.Borders.TopStyle != BorderStyle.None)
        {
            format.Borders.Top.BorderType = currentState.Borders.TopStyle;
            format.Borders.Top.LineWidth = currentState.Borders.TopWidth;
            format.Borders.Top.Color = currentState.Borders.TopColor;
        }
        // Border spacing takes its values from different state fields: left from SpaceBefore,
        // right from LineSpacing, top from SpaceAfter and bottom from Indent.
        if (currentState.HasKey(25))
        {
            format.Borders.Left.Space = currentState.SpaceBefore;
        }
        if (currentState.HasKey(30))
        {
            format.Borders.Right.Space = currentState.LineSpacing;
        }
        if (currentState.HasKey(31))
        {
            format.Borders.Top.Space = currentState.SpaceAfter;
        }
        if (currentState.HasKey(32))
        {
            format.Borders.Bottom.Space = currentState.Indent;
        }
        // The flag is cleared once it is used, so only the first paragraph formatted after it was
        // set gets the page break.
        if (hasPendingParagraph)
        {
            format.PageBreakBefore = true;
            hasPendingParagraph = false;
        }
        // The paragraph mark's hidden flag is always set from Visible, with no key check.
        currentParagraph.BreakCharacterFormat.Hidden = currentState.Visible;
    }

    private void ApplyStyleFormat()
    {
        // Without an active frame the paragraph keeps its format.
        if (activeFrame == null)
        {
            return;
        }
        ParagraphFormat format;
        // When no paragraph is current, GetOrCreateParagraph supplies one, so the frame's
        // formatting is never discarded for lack of a target.
        if (currentParagraph != null)
        {
            format = currentParagraph.Format;
        }
        else
        {
            format = GetOrCreateParagraph().Format;
        }
        // Unlike the element-state path, these four values are copied without any key check, so
        // the frame always overwrites them.
        format.BackColor = activeFrame.BackColor;
        format.LeftIndent = activeFrame.LeftIndent;
        format.IsBidi = activeFrame.KeepWithNext;
        format.HorizontalAlignment = activeFrame.Alignment;
        // Same border rules as in ApplyParagraphFormat: all four sides first, with Silver and
        // width 1 defaults.
        if (activeFrame.Borders.AllStyle != BorderStyle.None)
        {
            format.Borders.Bottom.BorderType = activeFrame.Borders.BottomStyle;
            format.Borders.Top.BorderType = activeFrame.Borders.TopStyle;
            format.Borders.Left.BorderType = activeFrame.Borders.LeftStyle;
            format.Borders.Right.BorderType = activeFrame.Borders.RightStyle;
            if (activeFrame.Borders.AllColor != Color.Empty)
            {
                format.Borders.Bottom.Color = activeFrame.Borders.BottomColor;
                format.Borders.Top.Color = activeFrame.Borders.TopColor;
                format.Borders.Left.Color = activeFrame.Borders.LeftColor;
                format.Borders.Right.Color = activeFrame.Borders.RightColor;
            }
            else
            {
                format.Borders.Top.Color = (format.Borders.Bottom.Color = (format.Borders.Left.Color = (format.Borders.Right.Color = Color.Silver)));
            }
            if (activeFrame.Borders.AllWidth != -1f)
            {
                format.Borders.Bottom.LineWidth = activeFrame.Borders.BottomWidth;
                format.Borders.Top.LineWidth = activeFrame.Borders.TopWidth;
                format.Borders.Left.LineWidth = activeFrame.Borders.LeftWidth;
                format.Borders.Right.LineWidth = activeFrame.Borders.RightWidth;
            }
            else
            {
                format.Borders.Bottom.LineWidth = 1f;
                format.Borders.Top.LineWidth = 1f;
                format.Borders.Left.LineWidth = 1f;
                format.Borders.Right.LineWidth = 1f;
            }
        }
        // As in ApplyParagraphFormat, these steps run after the defaults above, so the frame's
        // bottom and top colors and widths replace those defaults.
        if (activeFrame.Borders.BottomStyle != BorderStyle.None)
        {
            format.Borders.Bottom.BorderType = activeFrame.Borders.BottomStyle;
            format.Borders.Bottom.LineWidth = activeFrame.Borders.BottomWidth;
            format.Borders.Bottom.Color = activeFrame.Borders.BottomColor;
        }
        if (activeFrame.Borders.TopStyle != BorderStyle.None)
        {
            format.Borders.Top.BorderType = activeFrame.Borders.TopStyle;
            format.Borders.Top.LineWidth = activeFrame.Borders.TopWidth;
            format.Borders.Top.Color = activeFrame.Borders.TopColor;
        }
    }
}
