/*
 * Writes a character format as one element whose val attribute comes from its texture style, then
 * adds color and fill attributes from its foreground and text background colors; paragraph
 * formatting is handed to FormatParagraph.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
    private void ApplyCharacterFormat(CharacterFormat format)
    {
        writer.WriteStartElement(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
        // The val attribute is always written, even when neither color attribute follows.
        writer.WriteAttributeString(BookmarkStart.b("", 13), "val", namespaceMap[BookmarkStart.b("", 13)], TextureStyleName(format.TextureStyle));

        // A set foreground color wins; when it is empty, a color attribute is still written if the
        // format has key 6.
        if (format.ForeColor != Color.Empty)
            writer.WriteAttributeString("color", namespaceMap[BookmarkStart.b("", 13)], ColorToRgbString(format.ForeColor));
        else if (format.HasKey(6))
            writer.WriteAttributeString("color", namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));

        // The fill attribute follows the same rule, using the text background color and key 9.
        if (format.TextBackgroundColor != Color.Empty)
            writer.WriteAttributeString("fill", namespaceMap[BookmarkStart.b("", 13)], ColorToRgbString(format.TextBackgroundColor));
        else if (format.HasKey(9))
            writer.WriteAttributeString("fill", namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));

        // Attributes must all be written before this closes the element.
        writer.WriteEndElement();
    }

    private void ApplyParagraphFormat(ParagraphFormat format, Paragraph p)
    {
        FormatParagraph(format, p, false);
    }
}
