/*
 * Writes character and paragraph formatting through the shared writer as XML elements, looking up
 * each element's namespace in namespaceMap by its prefix. Both character methods open one element,
 * add attributes chosen from the format's values and from which of its keys are set, then close
 * the element before returning, so each Start call is paired with an EndElement.
 */
using System;
using System.Drawing;
using WelriTec;

internal partial class DocumentFieldWriter : IDisposable
{
    private void WriteCharacterFeatures(WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 16;
        // When key 0x36 is absent nothing is written at all, not even an empty element.
        if (!format.HasKey(0x36))
        {
            return;
        }
        this.writer.StartElementInNamespace(BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey), this.namespaceMap[BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey)]);
        // The attribute is written only when contextual alternates are off; when they are on, the
        // element is written with no attributes.
        if (!format.AllowContextualAlternates)
        {
            this.writer.WriteFullAttribute(BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey), BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey), this.namespaceMap[BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey)], BookmarkStart.b("\u0010\u0010\u0010\u0010", stringKey));
        }
        this.writer.EndElement();
    }

    private void WriteCharacterColors(WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 11;
        // The texture attribute is written unconditionally, so the element always carries at least
        // one attribute.
        this.writer.StartElementInNamespace(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)]);
        this.writer.WriteFullAttribute(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)], this.GetTextureName(format.TextureStyle));
        // A non-empty colour is written as hex; an empty colour whose key is still set (6 for
        // foreground, 9 for background) gets a fixed literal value, and otherwise the attribute is
        // omitted.
        if (format.ForeColor != Color.Empty)
        {
            this.writer.WriteEncodedAttribute(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)], this.ColorToHex(format.ForeColor));
        }
        else if (format.HasKey(6))
        {
            this.writer.WriteEncodedAttribute(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)], BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey));
        }
        if (format.TextBackgroundColor != Color.Empty)
        {
            this.writer.WriteEncodedAttribute(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)], this.ColorToHex(format.TextBackgroundColor));
        }
        else if (format.HasKey(9))
        {
            this.writer.WriteEncodedAttribute(BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey), this.namespaceMap[BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey)], BookmarkStart.b("\u0006\u0006\u0006\u0006\u0006", stringKey));
        }
        this.writer.EndElement();
    }

    private void WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, WelriTec.Documents.Paragraph paragraph)
    {
        // Delegates to the three-argument overload, passing false as its third argument.
        this.WriteParagraphFormat(format, paragraph, false);
    }
}
