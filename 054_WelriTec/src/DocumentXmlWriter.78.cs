/*
 * Writes a paragraph format's indentation, spacing and tab settings as XML through the shared
 * xmlWriter. Each method opens one element and adds one attribute for each property that the
 * format reports as set. Numbers are scaled and turned into strings by FloatToRoundedString.
 * Element and attribute names come from ClipboardData.b with a local key. Every start element is
 * matched by an end element, so each method leaves the writer at the nesting depth it found.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteIndentation(ParagraphFormat format)
    {
        int key = 12;
        // The element is written only if at least one of the six indent values is set, so a format
        // with no indents adds nothing.
        if (format.HasValue(2) || format.HasValue(3) || format.HasValue(5) || format.HasValue(85) || format.HasValue(87) || format.HasValue(86))
        {
            this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // Character-based indents are scaled by 100, so 1.5 characters becomes 150.
            if (format.HasValue(85))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.LeftIndentChars * 100f));
            // A bidi paragraph takes its left indent from LeftIndentBi, guarded by the Sprms check
            // rather than HasValue(2). A bidi paragraph that fails that check gets no left-indent
            // attribute, even if HasValue(2) is true.
            if (!format.IsBidi && format.HasValue(2))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.LeftIndent * 20f));
            else if (format.IsBidi && format.Sprms.vhf(33886))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.LeftIndentBi * 20f));
            if (format.HasValue(87))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.RightIndentChars * 100f));
            // Same bidi switch as the left indent, using RightIndentBi and its own Sprms key.
            if (!format.IsBidi && format.HasValue(3))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.RightIndent * 20f));
            else if (format.IsBidi && format.Sprms.vhf(33885))
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.RightIndentBi * 20f));
            if (format.HasValue(86))
            {
                // Both branches write the magnitude, so -0.5 characters and 0.5 characters both
                // become 50.
                if ((double)format.FirstLineIndentChars < 0.0)
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(-1f * format.FirstLineIndentChars * 100f));
                else
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.FirstLineIndentChars * 100f));
            }
            if (format.HasValue(5))
            {
                // As above, but scaled by 20, so -18 becomes 360.
                if ((double)format.FirstLineIndent < 0.0)
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(-1f * format.FirstLineIndent * 20f));
                else
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.FirstLineIndent * 20f));
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    private void WriteSpacing(ParagraphFormat format)
    {
        int key = 0;
        // Unlike WriteIndentation, the element is always written, so a format with no spacing
        // values produces an empty element.
        this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        if (format.HasValue(8))
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.BeforeSpacing * 20f));
        if (format.HasValue(54))
        {
            // The attribute value is one of two fixed strings, chosen by the auto flag.
            if (format.IsSpacingBeforeAuto)
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
            else
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
        }
        if (format.HasValue(9))
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString(format.AfterSpacing * 20f));
        if (format.HasValue(55))
        {
            if (format.IsSpacingAfterAuto)
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
            else
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
        }
        if (format.HasValue(52))
        {
            // The absolute value is used, so a line spacing of -12 or 12 both become 240.
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), this.FloatToRoundedString((float)Math.Abs(format.LineSpacing) * 20f));
            switch (format.LineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                case LineSpacingRule.Exactly:
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                // Every rule other than AtLeast and Exactly shares this third value.
                default:
                    this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
            }
        }
        this.xmlWriter.WriteEndElement();
    }

    private void WriteTabs(ParagraphFormat format)
    {
        // Nothing is written for an empty tab collection.
        if (format.Tabs.Count > 0)
        {
            this.xmlWriter.WriteStartElement(ClipboardData.b("", 14), ClipboardData.b("", 14));
            // Tabs are written in collection order, each by WriteTab inside the shared element.
            foreach (Tab tab in format.Tabs)
                this.WriteTab(tab);
            this.xmlWriter.WriteEndElement();
        }
    }
}
