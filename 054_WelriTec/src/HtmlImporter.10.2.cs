/*
 * Copies formatting gathered from parsed HTML elements onto the paragraphs and text ranges of the
 * document being built. ApplyParagraphFormat2 and ApplyParentBorders write background, indent,
 * alignment and four-side borders to a paragraph format, reading from currentContext and
 * PendingContainer respectively. ApplyCharacterFormat fills a text range's character format from
 * the element returned by GetOrCreateCurrentElement, including a font-size fallback chain and
 * insertion or deletion revision marks. ParseStyleNode reads selected attributes of an XML node
 * into that same element, then calls PushStyle and returns it. ResolveAlignment is a static helper
 * that swaps left and right alignment for right-to-left text.
 */
using System.Drawing;

internal partial class HtmlImporter : ConverterBase, System.IDisposable {
    /// <summary>
    /// Only currentContext is null-checked, so currentParagraph must already exist when this runs.
    /// Most properties are written only when their numbered flag is set on the context, which
    /// leaves values it did not supply untouched.
    /// </summary>
    private void ApplyParagraphFormat2() {
        WelriTec.Formatting.ParagraphFormat paraFormat;
        if (this.currentContext != null) {
            paraFormat = this.currentParagraph.Format;
            if (this.currentContext.HasFlag(7)) {
                paraFormat.BackColor = this.currentContext.GetHighlightColor();
            }
            if (this.currentContext.HasFlag(12)) {
                paraFormat.LeftIndent = this.currentContext.GetLeftMargin();
            }
            // Inside an open list item, flag 25's value is added on top of the indent set just
            // above, so a margin of 20 plus a value of 10 gives an indent of 30.
            if (this.IsListItemOpen && this.currentContext.HasFlag(25)) {
                paraFormat.LeftIndent += this.currentContext.GetRubyFontSize();
            }
            if (this.currentContext.HasFlag(27)) {
                paraFormat.IsBidi = this.currentContext.GetIsHidden();
            }
            if (this.currentContext.HasFlag(10)) {
                paraFormat.HorizontalAlignment = this.currentContext.GetAlignment();
            }
            // When a shorthand style covers all sides, all four border types are set first; the
            // per-side bottom and top checks further down then run after this block and override
            // those two sides.
            if (this.currentContext.Borders.AllStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Bottom.BorderType = this.currentContext.Borders.BottomStyle;
                paraFormat.Borders.Top.BorderType = this.currentContext.Borders.TopStyle;
                paraFormat.Borders.Left.BorderType = this.currentContext.Borders.LeftStyle;
                paraFormat.Borders.Right.BorderType = this.currentContext.Borders.RightStyle;
                // With no shorthand color, every side falls back to Silver instead of keeping the
                // per-side colors.
                if (this.currentContext.Borders.AllColor != Color.Empty) {
                    paraFormat.Borders.Bottom.Color = this.currentContext.Borders.BottomColor;
                    paraFormat.Borders.Top.Color = this.currentContext.Borders.TopColor;
                    paraFormat.Borders.Left.Color = this.currentContext.Borders.LeftColor;
                    paraFormat.Borders.Right.Color = this.currentContext.Borders.RightColor;
                } else {
                    paraFormat.Borders.Bottom.Color = paraFormat.Borders.Top.Color = paraFormat.Borders.Left.Color = paraFormat.Borders.Right.Color = Color.Silver;
                }
                // An overall width of -1 acts as "not given", so each side gets a 1-point line;
                // any other value means the per-side widths are used.
                if (this.currentContext.Borders.AllWidth == -1F) {
                    paraFormat.Borders.Bottom.LineWidth = 1F;
                    paraFormat.Borders.Top.LineWidth = 1F;
                    paraFormat.Borders.Left.LineWidth = 1F;
                    paraFormat.Borders.Right.LineWidth = 1F;
                } else {
                    paraFormat.Borders.Bottom.LineWidth = this.currentContext.Borders.BottomWidth;
                    paraFormat.Borders.Top.LineWidth = this.currentContext.Borders.TopWidth;
                    paraFormat.Borders.Left.LineWidth = this.currentContext.Borders.LeftWidth;
                    paraFormat.Borders.Right.LineWidth = this.currentContext.Borders.RightWidth;
                }
            }
            // These per-side checks copy type, width and color together and do not depend on the
            // shorthand, so a lone bottom or top border is still applied.
            if (this.currentContext.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Bottom.BorderType = this.currentContext.Borders.BottomStyle;
                paraFormat.Borders.Bottom.LineWidth = this.currentContext.Borders.BottomWidth;
                paraFormat.Borders.Bottom.Color = this.currentContext.Borders.BottomColor;
            }
            if (this.currentContext.Borders.TopStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Top.BorderType = this.currentContext.Borders.TopStyle;
                paraFormat.Borders.Top.LineWidth = this.currentContext.Borders.TopWidth;
                paraFormat.Borders.Top.Color = this.currentContext.Borders.TopColor;
            }
            // Flags 25, 30, 31 and 32 set the spacing between text and the left, right, top and
            // bottom borders.
            if (this.currentContext.HasFlag(25)) {
                paraFormat.Borders.Left.Space = this.currentContext.GetRubyFontSize();
            }
            if (this.currentContext.HasFlag(30)) {
                paraFormat.Borders.Right.Space = this.currentContext.GetRubyOffset();
            }
            if (this.currentContext.HasFlag(31)) {
                paraFormat.Borders.Top.Space = this.currentContext.GetRubyFontScale();
            }
            if (this.currentContext.HasFlag(32)) {
                paraFormat.Borders.Bottom.Space = this.currentContext.GetRubyTextSpacing();
            }
            // IsFirstRow is cleared immediately, so only the first paragraph formatted after it
            // was set receives a page break before it.
            if (this.IsFirstRow) {
                paraFormat.PageBreakBefore = true;
                this.IsFirstRow = false;
            }
            // Applied unconditionally, so the paragraph mark's hidden state is always overwritten
            // from the context.
            this.currentParagraph.BreakCharacterFormat.Hidden = this.currentContext.GetIsEnabled();
        }
    }
    /// <summary>
    /// Mirrors horizontal alignment for right-to-left text: Left with isRightToLeft true returns
    /// Right, Right returns Left, and any other value, or either one when isRightToLeft is false,
    /// is returned unchanged.
    /// </summary>
    internal static WelriTec.Documents.HorizontalAlignment ResolveAlignment(WelriTec.Documents.HorizontalAlignment alignment, bool isRightToLeft) {
        WelriTec.Documents.HorizontalAlignment horizontalAlignment = alignment;
        switch (horizontalAlignment) {
        case WelriTec.Documents.HorizontalAlignment.Left:
            if (isRightToLeft) {
                return WelriTec.Documents.HorizontalAlignment.Right;
            } else {
                return horizontalAlignment;
            }
        case WelriTec.Documents.HorizontalAlignment.Right:
            if (isRightToLeft) {
                return WelriTec.Documents.HorizontalAlignment.Left;
            } else {
                return horizontalAlignment;
            }
        default:
            return horizontalAlignment;
        }
    }
    /// <summary>
    /// Unlike ApplyParagraphFormat2, this writes background, indent, IsBidi and alignment without
    /// checking any flags, so defaults from PendingContainer replace whatever the paragraph had.
    /// </summary>
    private void ApplyParentBorders() {
        if (this.PendingContainer != null) {
            WelriTec.Formatting.ParagraphFormat paraFormat;
            // Uses the open paragraph if there is one; otherwise GetOrCreateParagraph supplies the
            // paragraph to format.
            if (this.currentParagraph != null) {
                paraFormat = this.currentParagraph.Format;
            } else {
                paraFormat = this.GetOrCreateParagraph().Format;
            }
            paraFormat.BackColor = this.PendingContainer.GetHighlightColor();
            paraFormat.LeftIndent = this.PendingContainer.GetLeftMargin();
            paraFormat.IsBidi = this.PendingContainer.GetIsHidden();
            paraFormat.HorizontalAlignment = this.PendingContainer.GetAlignment();
            if (this.PendingContainer.Borders.AllStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Bottom.BorderType = this.PendingContainer.Borders.BottomStyle;
                paraFormat.Borders.Top.BorderType = this.PendingContainer.Borders.TopStyle;
                paraFormat.Borders.Left.BorderType = this.PendingContainer.Borders.LeftStyle;
                paraFormat.Borders.Right.BorderType = this.PendingContainer.Borders.RightStyle;
                // Whether the four sides take PendingContainer's colors or Silver is decided by
                // currentContext's shorthand color, not PendingContainer's, so currentContext must
                // be non-null whenever PendingContainer has a shorthand border style.
                if (this.currentContext.Borders.AllColor != Color.Empty) {
                    paraFormat.Borders.Bottom.Color = this.PendingContainer.Borders.BottomColor;
                    paraFormat.Borders.Top.Color = this.PendingContainer.Borders.TopColor;
                    paraFormat.Borders.Left.Color = this.PendingContainer.Borders.LeftColor;
                    paraFormat.Borders.Right.Color = this.PendingContainer.Borders.RightColor;
                } else {
                    paraFormat.Borders.Bottom.Color = paraFormat.Borders.Top.Color = paraFormat.Borders.Left.Color = paraFormat.Borders.Right.Color = Color.Silver;
                }
                // Likewise the choice between 1-point lines and PendingContainer's per-side widths
                // is decided by currentContext's shorthand width, with -1 meaning not given.
                if (this.currentContext.Borders.AllWidth == -1F) {
                    paraFormat.Borders.Bottom.LineWidth = 1F;
                    paraFormat.Borders.Top.LineWidth = 1F;
                    paraFormat.Borders.Left.LineWidth = 1F;
                    paraFormat.Borders.Right.LineWidth = 1F;
                } else {
                    paraFormat.Borders.Bottom.LineWidth = this.PendingContainer.Borders.BottomWidth;
                    paraFormat.Borders.Top.LineWidth = this.PendingContainer.Borders.TopWidth;
                    paraFormat.Borders.Left.LineWidth = this.PendingContainer.Borders.LeftWidth;
                    paraFormat.Borders.Right.LineWidth = this.PendingContainer.Borders.RightWidth;
                }
            }
            // As in ApplyParagraphFormat2, an explicit bottom or top style overrides that side
            // after the shorthand block.
            if (this.PendingContainer.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Bottom.BorderType = this.PendingContainer.Borders.BottomStyle;
                paraFormat.Borders.Bottom.LineWidth = this.PendingContainer.Borders.BottomWidth;
                paraFormat.Borders.Bottom.Color = this.PendingContainer.Borders.BottomColor;
            }
            if (this.PendingContainer.Borders.TopStyle != WelriTec.Documents.BorderStyle.None) {
                paraFormat.Borders.Top.BorderType = this.PendingContainer.Borders.TopStyle;
                paraFormat.Borders.Top.LineWidth = this.PendingContainer.Borders.TopWidth;
                paraFormat.Borders.Top.Color = this.PendingContainer.Borders.TopColor;
            }
        }
    }
    /// <summary>
    /// Hyperlink styling is applied first, so the element's own properties below can overwrite what
    /// it set.
    /// </summary>
    private void ApplyCharacterFormat(WelriTec.Interface.ITextRange textRange) {
        this.ApplyHyperlinkStyle(textRange);
        if (!this.IsListItemOpen || !this.currentParagraph.IsInCell) {
            this.ResetTextRange(textRange);
        }
        HtmlImporter.ElementContext paraCtx = this.GetOrCreateCurrentElement();
        // An element marked exempt that carries a font name stops here, keeping only the hyperlink
        // styling and anything already on the range.
        if (paraCtx.GetExempt() && paraCtx.HasFontName()) {
            return;
        }
        // Bold from the element is skipped when the paragraph style already defines key 60 in its
        // character format, so that style's setting is kept.
        if (this.paragraphStyle == null || !this.paragraphStyle.CharacterFormat.HasKey(60)) {
            if (paraCtx.HasFlag(2)) {
                textRange.CharacterFormat.Bold = paraCtx.GetIsBold();
            }
        }
        if (paraCtx.HasFlag(27)) {
            textRange.CharacterFormat.Bidi = paraCtx.GetIsHidden();
        }
        if (paraCtx.HasFlag(4)) {
            textRange.CharacterFormat.Italic = paraCtx.GetIsItalic();
        }
        // Underline and strikethrough can only be switched on here; a false value leaves the
        // range's existing setting alone.
        if (paraCtx.HasFlag(3) && paraCtx.GetIsUnderlined()) {
            textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
        }
        if (paraCtx.HasFlag(5) && paraCtx.GetIsStrikethrough()) {
            textRange.CharacterFormat.IsStrikeout = true;
        }
        if (paraCtx.HasFlag(6) && paraCtx.GetColor() != Color.Empty) {
            textRange.CharacterFormat.TextColor = paraCtx.GetColor();
        }
        // Single quotes are trimmed from both ends of the font name, so a value of 'Times New
        // Roman' becomes Times New Roman.
        if (paraCtx.HasFlag(1) && paraCtx.GetFontName().Length > 0) {
            char[] charToTrim = new char[] { '\'' };
            textRange.CharacterFormat.FontName = paraCtx.GetFontName().Trim(charToTrim);
        }
        // Font size comes from the first source that supplies one: the element's own size, then
        // the paragraph style if it defines key 190, then, when the range has no size of its own,
        // a named document style, and finally 12 points.
        if (paraCtx.HasFlag(0)) {
            textRange.CharacterFormat.FontSize = paraCtx.GetFontSize();
            // For right-to-left runs the bidi font size is set to the same value unless key 350
            // already holds one.
            if (textRange.CharacterFormat.Bidi && !textRange.CharacterFormat.HasKey(350)) {
                textRange.CharacterFormat.FontSizeBidi = paraCtx.GetFontSize();
            }
        } else if (this.GetOrCreateParagraph().ParaStyle != null && this.GetOrCreateParagraph().ParaStyle.CharacterFormat.HasKey(190)) {
            textRange.CharacterFormat.FontSize = this.GetOrCreateParagraph().ParaStyle.CharacterFormat.FontSize;
        } else if (!textRange.CharacterFormat.HasKey(190)) {
            if (textRange.Document.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 11)) is WelriTec.Documents.ParagraphStyle paraStyle) {
                float fontSize = -1F;
                // Both branches end with the style's size: a style size of 11 gives 11, and a
                // style size of 12 gives 12.
                if (paraStyle.CharacterFormat.FontSize != 12F) {
                    fontSize = paraStyle.CharacterFormat.FontSize;
                } else {
                    fontSize = 12F;
                }
                textRange.CharacterFormat.FontSize = fontSize;
            } else {
                textRange.CharacterFormat.FontSize = 12F;
            }
        }
        if (paraCtx.HasFlag(7)) {
            Color highlightColor = paraCtx.GetHighlightColor();
            // Fully transparent colors, with alpha 0, are skipped as well as Color.Empty, so they
            // never overwrite an existing background.
            if (highlightColor != Color.Empty && highlightColor.A != 0) {
                textRange.CharacterFormat.TextBackgroundColor = paraCtx.GetHighlightColor();
            }
        }
        if (paraCtx.GetScriptPosition() != WelriTec.Documents.SubSuperScript.None) {
            textRange.CharacterFormat.SubSuperScript = paraCtx.GetScriptPosition();
        }
        if (paraCtx.HasFlag(28)) {
            textRange.CharacterFormat.AllCaps = paraCtx.GetIsSmallCaps();
        }
        if (paraCtx.HasFlag(37)) {
            textRange.CharacterFormat.Hidden = paraCtx.GetIsEnabled();
        }
        // Insertion and deletion are exclusive: when both flags are set, only the insertion
        // revision is created. Author and time are added only when flags 38 and 39 are present.
        if (paraCtx.GetIsLocked()) {
            textRange.CharacterFormat.IsInsertRevision = true;
            textRange.CharacterFormat.InsertRevision = new EditRevisionInfo(WelriTec.Documents.Converters.EditRevisionType.Insertion);
            if (paraCtx.HasFlag(38)) {
                textRange.CharacterFormat.InsertRevision.SetAuthor(paraCtx.GetCaption());
            }
            if (paraCtx.HasFlag(39)) {
                textRange.CharacterFormat.InsertRevision.SetDateTime(paraCtx.GetLastModified());
            }
        } else if (paraCtx.GetIsArchived()) {
            textRange.CharacterFormat.IsDeleteRevision = true;
            textRange.CharacterFormat.DeleteRevision = new EditRevisionInfo(WelriTec.Documents.Converters.EditRevisionType.Deletion);
            if (paraCtx.HasFlag(38)) {
                textRange.CharacterFormat.DeleteRevision.SetAuthor(paraCtx.GetCaption());
            }
            if (paraCtx.HasFlag(39)) {
                textRange.CharacterFormat.DeleteRevision.SetDateTime(paraCtx.GetLastModified());
            }
        }
    }
    private void ResetTextRange(WelriTec.Interface.ITextRange textRange) {
    }
    /// <summary>
    /// The attribute scan runs only when ConvertXmlValue accepts the node; PushStyle and the return
    /// of the current element happen in every case.
    /// </summary>
    private HtmlImporter.ElementContext ParseStyleNode(System.Xml.XmlNode node) {
        if (this.ConvertXmlValue(node)) {
            // The enumerator is walked by hand and disposed in the finally block when it
            // implements IDisposable, matching what a foreach loop does.
            System.Collections.IEnumerator collectionEnumerator = node.Attributes.GetEnumerator();
            try {
                while (collectionEnumerator.MoveNext()) {
                    System.Xml.XmlAttribute xmlAttribute = (System.Xml.XmlAttribute)collectionEnumerator.Current;
                    string value;
                    // Attribute names are lowercased before comparison, and each branch ends with
                    // continue, so an attribute is handled by the first branch whose key matches
                    // and by no other.
                    if ((value = xmlAttribute.LocalName.ToLower()) != null) {
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            // The attribute value is also lowercased for this check; a value that
                            // does not match is parsed as a timestamp and stored as the
                            // last-modified time.
                            if (xmlAttribute.Value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 4)) {
                                this.GetOrCreateCurrentElement().SetIsHidden(false);
                            } else {
                                this.GetOrCreateCurrentElement().SetLastModified(this.ParseTimestamp(xmlAttribute.Value));
                            }
                            continue;
                        }
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            if (xmlAttribute.Value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 4)) {
                                this.GetOrCreateCurrentElement().SetIsHidden(true);
                            } else {
                                this.GetOrCreateCurrentElement().SetLastModified(this.ParseTimestamp(xmlAttribute.Value));
                            }
                            continue;
                        }
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            // Caption and alignment attributes are recorded only when the document
                            // has HTMLTrackChanges enabled; otherwise they are ignored.
                            if (this.bodyRegions.Document.HTMLTrackChanges) {
                                this.GetOrCreateCurrentElement().SetCaption(xmlAttribute.Value);
                            }
                            continue;
                        }
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            if (this.bodyRegions.Document.HTMLTrackChanges) {
                                this.GetOrCreateCurrentElement().SetAlignment(this.ParseHorizontalAlignment(xmlAttribute.Value));
                            }
                            continue;
                        }
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            if (this.bodyRegions.Document.HTMLTrackChanges) {
                                this.GetOrCreateCurrentElement().SetAlignment(this.ParseHorizontalAlignment(xmlAttribute.Value));
                            }
                            continue;
                        }
                        if (value == WelriTec.Collections.ColumnCollection.b("", 4)) {
                            if (this.bodyRegions.Document.HTMLTrackChanges) {
                                this.GetOrCreateCurrentElement().SetCaption(xmlAttribute.Value);
                            }
                            continue;
                        }
                    }
                }
            } finally {
                System.IDisposable disposable = collectionEnumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }
        this.PushStyle();
        return this.GetOrCreateCurrentElement();
    }
}
