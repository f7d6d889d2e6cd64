/*
 * Serializes theme fonts and styles as XML and stores the style XML as a stream inside a compound
 * file. WritePackage3 points the shared xmlWriter field at a new in-memory stream, so
 * WriteStylesPart and WriteStyles, called after it, write into that same stream. WriteStyles gives
 * each repeated style name a numbered suffix before writing it. WriteThemes writes one wrapper
 * element with a child element per theme entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WelriTec.Documents;

using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteThemes(bool alternateSet)
    {
        string elementName = alternateSet ? ClipboardData.b("", 14) : ClipboardData.b("", 14);
        xmlWriter.WriteStartElement(ClipboardData.b("", 14), elementName, ClipboardData.b("", 14));

        // The flag picks both the wrapper element name and which of the two theme dictionaries on
        // msg.Themes is written.
        Dictionary<string, ThemeFonts> themes = alternateSet ? msg.Themes.tnc() : msg.Themes.tnb();

        foreach (KeyValuePair<string, ThemeFonts> entry in themes)
        {
            string script = entry.Value.tnl();

            // Entries whose script value is one of three fixed strings become an element named by
            // that script, with one attribute. Every other entry uses a shared element name with
            // two attributes.
            if (script == ClipboardData.b("", 14) || script == ClipboardData.b("", 14) || script == ClipboardData.b("", 14))
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 14), entry.Value.tnl(), ClipboardData.b("", 14));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 14), entry.Value.tnm());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 14), ClipboardData.b("", 14), ClipboardData.b("", 14));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 14), entry.Value.tno());
                xmlWriter.WriteAttributeString(ClipboardData.b("", 14), entry.Value.tnm());
                xmlWriter.WriteEndElement();
            }
        }

        xmlWriter.WriteEndElement();
    }

    private void WritePackage3()
    {
        MemoryStream stream = new MemoryStream();
        // Replaces the shared writer, so every later write goes into this stream until the field
        // is reassigned.
        xmlWriter = CreateXmlWriter(stream);

        xmlWriter.WriteStartElement(
        ClipboardData.b("", 1),
        ClipboardData.b("", 1), 
        ClipboardData.b("", 1));

        xmlWriter.WriteAttributeString(ClipboardData.b("", 1), ClipboardData.b("", 1), null, ClipboardData.b("", 1));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 1), ClipboardData.b("", 1), null, ClipboardData.b("", 1));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 1), ClipboardData.b("", 1), null, ClipboardData.b("", 1));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 1), ClipboardData.b("", 1), null, ClipboardData.b("", 1));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 1), ClipboardData.b("", 1), null, ClipboardData.b("", 1));

        WriteStylesPart();
        WriteStyles();

        xmlWriter.WriteEndElement();
        // Flushing pushes any buffered XML into the stream before the stream is passed to the
        // compound file.
        xmlWriter.Flush();

        compoundFile.llx(ClipboardData.b("", 1), stream, false, FileAttributes.Archive);
    }

    private void WriteStyles()
    {
        Dictionary<string, int> styleNames = new Dictionary<string, int>();

        foreach (Style style in msg.Styles)
        {
            // A repeated name gets the next count as a suffix. For three styles named A, the
            // second becomes A plus separator plus 0, and the third A plus separator plus 1.
            if (styleNames.ContainsKey(style.Name))
            {
                style.IsCustomStyle = true;
                string name = style.Name;
                style.brc(style.Name + ClipboardData.b("", 19) + styleNames[style.Name]);
                styleNames[name] = styleNames[name] + 1;
            }

            WriteStyle(style, msg);
            // The name is recorded after any renaming. Add throws if that name is already a key.
            styleNames.Add(style.Name, 0);
        }
    }
}
