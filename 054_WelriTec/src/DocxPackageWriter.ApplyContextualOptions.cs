/*
 * Writes character and paragraph formatting through the shared XML writer, using names and
 * namespaces looked up in namespaceMap. The contextual-alternates element is written only for
 * formats that carry key 54. The color element is written on every call, with optional foreground
 * and background attributes. Paragraph formatting is passed on to WriteParagraphFormat.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    void ApplyContextualOptions(CharacterFormat cf)
    {
        // Without key 54 nothing is emitted, so the element never appears for formats lacking that
        // setting.
        if (!cf.HasKey(54))
            return;
        writer.WriteStartElement(ColumnCollection.GetString("", 2), namespaceMap[ColumnCollection.GetString("", 2)]);
        // The attribute is added only when alternates are disallowed; otherwise the element is
        // written empty.
        if (!cf.AllowContextualAlternates)
            writer.WriteAttributeString(ColumnCollection.GetString("", 2), ColumnCollection.GetString("", 2), namespaceMap[ColumnCollection.GetString("", 2)], ColumnCollection.GetString("", 2));
        writer.WriteEndElement();
    }
    void ApplyCharacterColors(CharacterFormat cf)
    {
        writer.WriteStartElement(ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)]);
        writer.WriteAttributeString(ColumnCollection.GetString("", 4), ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)], GetTextureName(cf.TextureStyle));
        // A non-empty color becomes hex through ColorToHex; an empty one falls back to a fixed
        // value only when key 6 is set, else the attribute is omitted.
        if (cf.ForeColor != Color.Empty)
            writer.WriteAttributeString(ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)], ColorToHex(cf.ForeColor));
        else if (cf.HasKey(6))
            writer.WriteAttributeString(ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)], ColumnCollection.GetString("", 4));
        // Same order as the foreground case, with key 9 deciding the fallback.
        if (cf.TextBackgroundColor != Color.Empty)
            writer.WriteAttributeString(ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)], ColorToHex(cf.TextBackgroundColor));
        else if (cf.HasKey(9))
            writer.WriteAttributeString(ColumnCollection.GetString("", 4), namespaceMap[ColumnCollection.GetString("", 4)], ColumnCollection.GetString("", 4));
        writer.WriteEndElement();
    }
    void ApplyParagraphFormat(ParagraphFormat format, Paragraph para)
    {
        this.WriteParagraphFormat(format, para, false);
    }
}
