/*
 * Reads a whole element tree from the reader's stream into memory and walks the children of its
 * root element. A "v" child goes to the field-section reader, "d" fills the primary and secondary
 * Base64 payloads, and "b" builds the EncryptionParameters. Any other or unnamed child throws, so
 * one bad element stops construction. The results are exposed only through read-only properties.
 */
using System;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

internal class OdsoDataReader : BlipRecordBase
{
    private byte[] primaryData;
    private byte[] secondaryData;
    private readonly EncryptionParameters sourceRecords;

    /// <summary>
    /// Initializes new instance.
    /// </summary>
    internal OdsoDataReader(BinaryReader reader)
    {
        // The whole base stream is buffered before parsing begins.
        MemoryStream stream = new MemoryStream();
        CommonHelper.CopyStream(reader.BaseStream, stream);

        ElementReader elementReader = new ElementReader(stream);
        string rootName = elementReader.GetElementName();
        // Each pass handles one direct child of the root. A second "b" element replaces the
        // parameters built from the first.
        while (elementReader.ReadWithin(rootName))
        {
            string name = elementReader.GetElementName();
            if (name == null)
            {
                throw new InvalidOperationException("Unexpected GPD element");
            }
            switch (name)
            {
                case "v":
                    ReadFieldSection(elementReader);
                    break;
                case "d":
                    ReadDataSection(elementReader);
                    break;
                case "b":
                    this.sourceRecords = new EncryptionParameters(elementReader);
                    break;
                default:
                    throw new InvalidOperationException("Unexpected GPD element");
            }
        }
    }

    private void ReadFieldSection(ElementReader reader)
    {
        while (reader.ReadNext())
        {
            // A failed read inside the field section is reported as an unexpected end of file.
            if (!TryReadFields(reader))
            {
                throw new InvalidOperationException("Unexpected end of file");
            }
        }
    }

    private void ReadDataSection(ElementReader reader)
    {
        while (reader.ReadNext())
        {
            string name = reader.GetElementName();
            if (name == null)
            {
                throw new InvalidOperationException("Unexpected end of file");
            }
            // A repeated "v" or "s" element overwrites the earlier payload. Any other name throws.
            if (name == "v")
            {
                primaryData = Convert.FromBase64String(reader.ReadElementText());
            }
            else if (name == "s")
            {
                secondaryData = Convert.FromBase64String(reader.ReadElementText());
            }
            else
            {
                throw new InvalidOperationException("Unexpected end of file");
            }
        }
    }

    internal byte[] PrimaryData
    {
        get { return primaryData; }
    }

    internal byte[] SecondaryData
    {
        get { return secondaryData; }
    }

    internal EncryptionParameters SourceRecords
    {
        get { return sourceRecords; }
    }
}
