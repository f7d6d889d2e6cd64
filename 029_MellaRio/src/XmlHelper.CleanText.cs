/*
 * Turns XmlElement trees back into XML text and opens XML readers over archive entries.
 * ToXmlString drives WriteElement and WriteChildren, which recurse through the tree, writing each
 * element while leaving out some attributes, then returns the UTF-8 text without its byte order
 * mark. CleanText removes fixed substrings from a string, and OpenXmlReader gives a reader for a
 * named entry, or null when the entry is absent.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Text;
using System.Xml;

internal abstract partial class XmlHelper
{
    internal static string CleanText(string text)
    {
        // Each Replace removes every occurrence of one string; the four run in order on the result
        // of the previous one.
        text = text.Replace(RecordTableEnumerator.b("", 3), "");
        text = text.Replace(RecordTableEnumerator.b("", 3), "");
        text = text.Replace(RecordTableEnumerator.b("", 3), "");
        text = text.Replace(RecordTableEnumerator.b("", 3), "");
        return text;
    }

    internal static string ToXmlString(XmlElement element)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        WriteElement(xmlTextWriter, element);
        xmlTextWriter.Flush();
        memoryStream.Flush();
        int num = (int)memoryStream.Length;
        // GetBuffer can be longer than the written data, so num bounds the decode to the real
        // length.
        byte[] buffer = memoryStream.GetBuffer();
        memoryStream.Close();
        xmlTextWriter = null;
        memoryStream = null;
        // Encoding.UTF8 makes the writer emit a 3-byte byte order mark first, which is skipped
        // here.
        return Encoding.UTF8.GetString(buffer, 3, num - 3);
    }

    private static void WriteElement(XmlTextWriter writer, XmlElement element)
    {
        writer.WriteStartElement(element.Name);
        if (element.HasAttributes)
        {
            XmlAttributeCollection attributes = element.Attributes;
            int num = 0;
            string name;
            while (true)
            {
                if (num >= attributes.Count)
                {
                    break;
                }
                // Attributes named by any of these five strings are not written.
                if ((name = attributes[num].Name) == RecordTableEnumerator.b("", 0) || name == RecordTableEnumerator.b("", 0) || name == RecordTableEnumerator.b("", 0) || name == RecordTableEnumerator.b("", 0) || name == RecordTableEnumerator.b("", 0))
                {
                    num++;
                    continue;
                }
                attributes[num].WriteTo(writer);
                num++;
            }
        }
        if (element.IsEmpty)
        {
            writer.WriteEndElement();
            return;
        }
        WriteChildren(writer, element);
        // WriteFullEndElement writes an explicit end tag even when there are no children.
        writer.WriteFullEndElement();
    }

    private static void WriteChildren(XmlTextWriter writer, XmlElement element)
    {
        foreach (XmlNode childNode in element.ChildNodes)
        {
            if (!(childNode is XmlElement))
            {
                // Non-element nodes are copied as they are; only elements recurse, so the
                // attribute filter applies at every depth.
                childNode.WriteTo(writer);
            }
            else
            {
                WriteElement(writer, (XmlElement)childNode);
            }
        }
    }

    internal static bool CheckReader(XmlTextReader reader)
    {
        return AdvanceToElement(reader);
    }

    internal static XmlTextReader OpenXmlReader(PackageArchive archive, string path)
    {
        ZipEntry entry = archive.ffk(path);
        if (entry == null)
        {
            return null;
        }
        XmlTextReader xmlTextReader = new XmlTextReader(archive.fer(entry));
        // With no resolver, the reader does not fetch external resources such as DTDs.
        xmlTextReader.XmlResolver = null;
        return xmlTextReader;
    }
}
