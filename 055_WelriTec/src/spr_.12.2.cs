/*
 * Builds an XML model in memory and hands it to the archive under the entry name "XmlModel.xml". A
 * root element with fixed attributes encloses the defaults and the styles, and the root has to be
 * closed and the writer flushed before the stream is passed on.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class sprố : IDisposable
{
    private void SaveStylesXml()
    {
        MemoryStream stream = new MemoryStream();
        xmlWriter = CreateWriter(stream);
        xmlWriter.WriteStartElement("component", "type", "1");
        xmlWriter.WriteAttributeString("", "kind", null, "gui");
        xmlWriter.WriteAttributeString("", "group", null, "core");
        xmlWriter.WriteAttributeString("", "id", null, "wxDatePickerCtrl");
        xmlWriter.WriteAttributeString("", "name", null, "XML");
        xmlWriter.WriteAttributeString("", "subclass", null, "wxDatePickerCtrl");
        WriteDefaults();
        EnsureUniqueStyleNames();
        xmlWriter.WriteEndElement();
        // Flushing pushes any output the writer has buffered into the stream before it is handed
        // over.
        xmlWriter.Flush();
        archive.ᜁ("XmlModel.xml", stream, false, FileAttributes.Archive);
        return;
    }

    private void EnsureUniqueStyleNames()
    {
        Dictionary<string, int> styleNames = new Dictionary<string, int>();
        // Only the first style with a given name reaches WriteStyle. With three styles named
        // "Normal", the second and third are marked custom and passed "NormalStyle0" and
        // "NormalStyle1" to ᜄ.
        foreach (Style style in document.Styles)
        {
            if (styleNames.ContainsKey(style.Name))
            {
                style.IsCustomStyle = true;
                // The name that was looked up is kept so the counter advances under that key, even
                // if ᜄ changes style.Name.
                string originalName = style.Name;
                style.ᜄ(style.Name+"Style"+styleNames[style.Name].ToString());
                styleNames[originalName] = styleNames[originalName] + 1;
                continue;
            }
            WriteStyle(style, document);
            styleNames.Add(style.Name, 0);
        }
    }
}
