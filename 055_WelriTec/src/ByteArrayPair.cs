/*
 * Holds two byte arrays and round-trips them through XML as Base64 attributes of one element.
 */
using WelriTec;
using System;
using System.Xml;

[CLSCompliant(false)]
internal class ByteArrayPair
{
    private byte[] first;

    private byte[] second;

    internal byte[] First()
    {
        return this.first;
    }

    internal void SetFirst(byte[] value)
    {
        this.first = value;
    }

    internal byte[] Second()
    {
        return this.second;
    }

    internal void SetSecond(byte[] value)
    {
        this.second = value;
    }

    internal ByteArrayPair()
    {
    }

    internal void ReadXml(XmlReader reader)
    {
        int num = 11;
        // Reads both attributes from the reader's current element without advancing it;
        // Convert.FromBase64String throws if an attribute is missing (null) or is not valid
        // Base64.
        this.first = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", num)));
        this.second = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", num)));
    }

    internal void WriteXml(XmlWriter writer)
    {
        int num = 3;
        writer.WriteStartElement(BookmarkStart.b("", num));
        // Writes first and then second, each Base64-encoded, between the element's start and end.
        writer.WriteAttributeString(BookmarkStart.b("", num), Convert.ToBase64String(this.first));
        writer.WriteAttributeString(BookmarkStart.b("", num), Convert.ToBase64String(this.second));
        writer.WriteEndElement();
    }
}
