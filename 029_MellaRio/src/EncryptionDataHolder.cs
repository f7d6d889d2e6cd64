/*
 * Holds a key-data and an integrity-data byte array behind paired get and set methods. It moves
 * both to and from one XML element, each stored as a Base64 attribute value. ReadXml rejects an
 * element whose local name differs from the one WriteXml emits, then fills each field only when
 * its attribute is present.
 */
using System;
using System.Xml;

internal class EncryptionDataHolder
{
    #region Fields
    private byte[] keyData;
    private byte[] integrityData;
    #endregion

    #region Methods
    internal byte[] KeyData()
    {
        return keyData;
    }
    internal void KeyData(byte[] value)
    {
        keyData = value;
    }
    internal byte[] IntegrityData()
    {
        return integrityData;
    }
    internal void IntegrityData(byte[] value)
    {
        integrityData = value;
    }

    internal void ReadXml(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != ((spr2628)0x0013).akjn(0x096c))
            throw new XmlException();

        // A missing attribute leaves the field as it was, which is null on a new instance.
        if (reader.MoveToAttribute(Convert.ToString(0x0013) + Convert.ToString(0x0069)
            + Convert.ToString(0x007A) + Convert.ToString(0x002A)))
        {
            keyData = Convert.FromBase64String(reader.Value);
        }

        if (reader.MoveToAttribute(Convert.ToString(0x0013) + Convert.ToString(0x0069)
            + Convert.ToString(0x007A) + Convert.ToString(0x002A)))
        {
            integrityData = Convert.FromBase64String(reader.Value);
        }
    }
    internal void WriteXml(System.Xml.XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement(((spr2628)0x0013).akjn(0x096c));
        // Convert.ToBase64String throws on a null array, so both values must be set before
        // writing.
        writer.WriteAttributeString(((spr2628)0x0013).akjn(0x096c),
            Convert.ToBase64String(keyData));
        writer.WriteAttributeString(((spr2628)0x0013).akjn(0x096c),
            Convert.ToBase64String(integrityData));

        writer.WriteEndElement();

    }
    #endregion
}
