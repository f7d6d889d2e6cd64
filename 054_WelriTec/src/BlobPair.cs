/*
 * Holds two byte arrays and moves them to and from XML, with each array stored as a Base64
 * attribute value. WriteXml emits one element that carries both attributes. ReadXml takes both
 * values from the reader's current element, so the reader must already be positioned on that
 * element.
 */
using System;
using System.Xml;

[CLSCompliant(false)]
internal class BlobPair
{
    private byte[] firstBlob;
    private byte[] secondBlob;

    internal byte[] FirstBlob
    {
        get { return firstBlob; }
        set { firstBlob = value; }
    }

    internal byte[] SecondBlob
    {
        get { return secondBlob; }
        set { secondBlob = value; }
    }

    internal BlobPair()
    { }

    internal void ReadXml(XmlReader reader)
    {
        // Convert.FromBase64String throws if the attribute is missing (null) or its text is not
        // valid Base64.
        firstBlob = Convert.FromBase64String(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 11)));
        secondBlob = Convert.FromBase64String(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 11)));
    }

    internal void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        // Convert.ToBase64String throws on a null array, so both blobs must be set before writing.
        writer.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 15), Convert.ToBase64String(firstBlob));
        writer.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 15), Convert.ToBase64String(secondBlob));
        writer.WriteEndElement();
    }
}
