/*
 * Builds Word-style character formatting and point measurements while importing HTML-like XML.
 * ApplyCharacterFormat first copies the pending element's format through ApplySourceFormat, then
 * lays the current element's snapshot over it. Each property is written only when its snapshot
 * flag is set, so properties that are not flagged keep their earlier values. ConvertToPoints turns
 * a measurement string into a point count returned as text. The current paragraph, table, pending
 * element and body section are shared state that decide which base width a scaled value uses.
 */
using Spire.CompoundFile.Doc;
using System;
using System.Drawing;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// The source format is applied first and the snapshot second, so the snapshot wins wherever
    /// both set a property. Text that is pending inside a table cell skips the source format.
    /// </summary>
    private void ApplyCharacterFormat(ITextRange textRange)
    {
        if (!this.HasPendingText || !this.currentParagraph.IsInCell)
        {
            this.ApplySourceFormat(textRange);
        }
        FormatSnapshot format = this.GetCurrentElement();
        // A suppressed snapshot still keeps whatever ApplySourceFormat has already written.
        if (format.GetIsSuppressed())
        {
            return;
        }
        // Bold is taken from the snapshot only when the paragraph style does not itself hold
        // character-format key 4. When it does, the style's value stays.
        if ((this.ParagraphStyle == null || !this.ParagraphStyle.CharacterFormat.HasKey(4)) && format.HasValue(2))
        {
            textRange.CharacterFormat.Bold = format.Bold();
        }
        if (format.HasValue(4))
        {
            textRange.CharacterFormat.Italic = format.Underline();
        }
        if (format.HasValue(3) && format.Italic())
        {
            textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        }
        if (format.HasValue(5) && format.Strikethrough())
        {
            textRange.CharacterFormat.IsStrikeout = true;
        }
        // Color.Empty counts as unset, so it never clears a color set earlier.
        if (format.HasValue(6) && format.ForeColor() != Color.Empty)
        {
            textRange.CharacterFormat.TextColor = format.ForeColor();
        }
        if (format.HasValue(1) && format.FontName().Length > 0)
        {
            // Single quotes around a font name are trimmed, so 'Foo Sans' becomes Foo Sans.
            textRange.CharacterFormat.FontName = format.FontName().Trim(new char[] { '\'' });
        }
        // Font size falls back in order: the snapshot's size, then the paragraph style's size,
        // then, if the range has no size yet, a named document style's size or 12.
        if (format.HasValue(0))
        {
            textRange.CharacterFormat.FontSize = format.FontSize();
        }
        else if (this.GetOrCreateParagraph().ParaStyle != null
            && this.GetOrCreateParagraph().ParaStyle.CharacterFormat.HasKey(3))
        {
            textRange.CharacterFormat.FontSize = this.GetOrCreateParagraph().ParaStyle.CharacterFormat.FontSize;
        }
        else if (!textRange.CharacterFormat.HasKey(3))
        {
            WelriTec.Documents.ParagraphStyle paragraphStyle = textRange.Document.Styles.FindByName(ClipboardData.b("Ç\u07b8ê\udaf9Ü\u0988â䪝妸泚\u09d5楰橳̶έăŰʺˡΊήҙѦӝԞ՛֜ןؘٟڠۗܒݙ\u07b2࡯ࢠࣱ࠮ࡴࢲࡵ", 4)) as WelriTec.Documents.ParagraphStyle;
            textRange.CharacterFormat.FontSize = paragraphStyle != null ? paragraphStyle.CharacterFormat.FontSize : 12f;
        }
        if (format.HasValue(7) && format.BackColor() != Color.Empty)
        {
            textRange.CharacterFormat.TextBackgroundColor = format.BackColor();
        }
        // Sub and superscript are applied whenever they are not None, without a flag check.
        if (format.VerticalAlignment() != SubSuperScript.None)
        {
            textRange.CharacterFormat.SubSuperScript = format.VerticalAlignment();
        }
    }

    /// <summary>
    /// This does nothing when PendingElement is null. Font name and size are tested by content
    /// rather than by flags, so an empty name or a size of 0 leaves the range's value unchanged.
    /// </summary>
    private void ApplySourceFormat(ITextRange textRange)
    {
        if (this.PendingElement != null)
        {
            CharacterFormat charFormat = textRange.CharacterFormat;
            if (this.PendingElement.FontName().Length > 0)
            {
                charFormat.FontName = this.PendingElement.FontName();
            }
            if (this.PendingElement.HasValue(5))
            {
                charFormat.IsStrikeout = this.PendingElement.Strikethrough();
            }
            if (this.PendingElement.HasValue(2))
            {
                charFormat.Bold = this.PendingElement.Bold();
            }
            if (this.PendingElement.HasValue(4))
            {
                charFormat.Italic = this.PendingElement.Underline();
            }
            if (this.PendingElement.HasValue(6) && this.PendingElement.ForeColor() != Color.Empty)
            {
                charFormat.ForeColor = this.PendingElement.ForeColor();
            }
            if (this.PendingElement.FontSize() > 0f)
            {
                textRange.CharacterFormat.FontSize = this.PendingElement.FontSize();
            }
            if (this.PendingElement.HasValue(16))
                charFormat.SubSuperScript = this.PendingElement.VerticalAlignment();
            if (this.PendingElement.HasValue(3))
            {
                // Underline is written as either Single or None, so this step can also remove an
                // underline.
                charFormat.UnderlineStyle = this.PendingElement.Italic() ? UnderlineStyle.Single : UnderlineStyle.None;
            }
        }
    }

    /// <summary>
    /// The current element is used when the node's flag is true; otherwise the context is fetched
    /// or created.
    /// </summary>
    private FormatSnapshot ResolveFormat(XmlNode node)
    {
        bool flag = this.ParseNodeFlag(node);
        return flag ? this.GetCurrentElement() : this.GetOrCreateContext();
    }

    internal string ConvertToPoints(string text)
    {
        // One exact input string returns a fixed result without any parsing.
        if (text == ClipboardData.b("弟䰳妶洹ࡻहΡ", 19))
        {
            return ClipboardData.b("ß\u07ba\u07bb\u07ba", 19);
        }
        if (text.EndsWith(ClipboardData.b("ݮݦ", 19)))
        {
            // This suffix only removes a substring and returns the rest as it is.
            return text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty);
        }
        if (text.EndsWith(ClipboardData.b("ݮݩݠݭ", 19)))
        {
            // Every branch strips the same substring before parsing. Convert.ToSingle throws
            // FormatException on text that is not numeric.
            float num = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
            float result;
            if (this.currentParagraph != null)
            {
                // For an input of 50, the result is 0.5 times the base. The base is the first
                // section's client width, taken from the paragraph or table that is present; it is
                // not the current section.
                result = num / 100f * this.currentParagraph.Document.Sections[0].PageSetup.ClientWidth;
            }
            else if (this.currentTable != null)
            {
                result = num / 100f * this.currentTable.Document.Sections[0].PageSetup.ClientWidth;
            }
            else if (this.PendingElement != null)
            {
                // With no paragraph or table, the pending element's first-line indent is the base.
                // With nothing available, the result is 0.
                result = num / 100f * this.PendingElement.FirstLineIndent();
            }
            else if (this.BodyRegions.GetSection() != null)
            {
                result = num / 100f * this.BodyRegions.GetSection().PageSetup.ClientWidth;
            }
            else
            {
                result = 0f;
            }
            return result.ToString();
        }
        if (text.EndsWith(ClipboardData.b("ݮݩݰ", 19)))
        {
            float num2 = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
            // For example, 2 gives "24".
            return (num2 * 12f).ToString();
        }
        if (text.EndsWith(ClipboardData.b("ݮݹݶ", 19)))
        {
            float num6 = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
            return PointsConverter.FromInch(num6).ToString();
        }
        if (text.EndsWith(ClipboardData.b("ݮݙݰ", 19)))
        {
            float num4 = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
            return PointsConverter.FromCm(num4).ToString();
        }
        if (text.EndsWith(ClipboardData.b("ݮݧݱݺ", 19)))
        {
            float num3 = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
            return (num3 * 12f).ToString();
        }
        if (text.EndsWith(ClipboardData.b("ݮݵݺ", 19)))
        {
            // The value is divided by 10 before the cm conversion, so 25 is converted as 2.5.
            float num5 = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty)) / 10f;
            return PointsConverter.FromCm(num5).ToString();
        }
        // When no suffix matches, the number is converted as pixels.
        float value = Convert.ToSingle(text.Replace(ClipboardData.b("ß\u07b8\u07ba", 19), string.Empty));
        return PointsConverter.FromPixel(value).ToString();
    }

    /// <summary>
    /// The ref flag starts at false and its final value is discarded; only ApplyXmlNodeStyle's
    /// return value is used.
    /// </summary>
    private bool ParseNodeFlag(XmlNode node)
    {
        bool result = false;
        return this.ApplyXmlNodeStyle(node, ref result);
    }
}
