/*
 * Holds the encryption info block of a protected file and moves it to and from a stream. Reading
 * starts with two integers, version and flags. A version of 262148 selects an XML body, which is
 * parsed into header, data element and key info objects; any other value selects a binary record
 * header followed by a payload. Save writes the same two integers and then the matching body, so
 * an instance read from a stream is written back in the same branch.
 */
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet;

using System.IO;
using System.Text;
using System.Xml;

internal class EncryptionInfo2
{
    private int version;
    private int flags;
    /// <summary>
    /// The legacy objects come from field initializers, so they exist under either constructor,
    /// even when the XML branch is taken.
    /// </summary>
    private RecordHeader legacyStructure = new RecordHeader();
    private BinaryPayload legacyData = new BinaryPayload();
    private EncryptedKeyInfo keyInfo;
    private EncryptionDataElement protectionInfo;
    private EncryptionHeader encryptionHeader;

    internal EncryptedKeyInfo KeyInfo
    {
        get { return this.keyInfo; }
        set { this.keyInfo = value; }
    }

    internal EncryptionDataElement ProtectionInfo
    {
        get { return this.protectionInfo; }
        set { this.protectionInfo = value; }
    }

    internal EncryptionHeader EncryptionHeader
    {
        get { return this.encryptionHeader; }
        set { this.encryptionHeader = value; }
    }

    public int Version
    {
        get { return this.version; }
        set { this.version = value; }
    }

    public int Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    public RecordHeader LegacyStructure
    {
        get { return this.legacyStructure; }
    }

    public BinaryPayload LegacyData
    {
        get { return this.legacyData; }
    }

    public EncryptionInfo2()
    {
        // These three are created so that Save's XML branch can call into them. Version and flags
        // stay 0.
        this.keyInfo = new EncryptedKeyInfo();
        this.protectionInfo = new EncryptionDataElement();
        this.encryptionHeader = new EncryptionHeader();
    }

    public EncryptionInfo2(Stream stream)
    {
        byte[] buffer = new byte[4];
        this.version = BinaryIo.atql(stream, buffer);
        this.flags = BinaryIo.atql(stream, buffer);
        if (this.version == 262148)
        {
            // Each Read moves the reader by one node and places it before the next part is handed
            // to its parser. Changing the number of calls changes which node each parser starts
            // on.
            XmlReader xmlReader = UtilityMethods.CreateReader(stream);
            xmlReader.Read();
            this.encryptionHeader = new EncryptionHeader();
            this.encryptionHeader.wxc(xmlReader);
            xmlReader.Read();
            this.protectionInfo = new EncryptionDataElement();
            this.protectionInfo.ReadXml(xmlReader);
            xmlReader.Read();
            xmlReader.Read();
            xmlReader.Read();
            this.keyInfo = new EncryptedKeyInfo();
            this.keyInfo.mt(xmlReader);
        }
        else
        {
            this.legacyStructure.Read(stream);
            this.legacyData.Load(stream);
        }
    }

    public void Save(Stream stream)
    {
        BinaryIo.atql(stream, this.version);
        BinaryIo.atql(stream, this.flags);
        if (this.version == 262148)
        {
            // The XML is built in memory so its bytes can be copied to the target. Flush is needed
            // before the Length is read, or the tail of the document may be missing. Position must
            // be reset to 0, or Read returns no bytes and a zeroed buffer is written.
            MemoryStream memoryStream = new MemoryStream();
            XmlWriter xw = UtilityMethods.CreateWriter(memoryStream, Encoding.UTF8);
            xw.WriteStartDocument();
            xw.WriteStartElement("Signature", "Signature");
            xw.WriteAttributeString("5", "5", null, "5");
            this.encryptionHeader.wxc(xw);
            // Only the data element may be null here. The header and key info are called
            // unconditionally, so null there throws.
            if (this.protectionInfo != null)
                this.protectionInfo.WriteXml(xw);
            xw.WriteStartElement("4");
            this.keyInfo.mt(xw);
            xw.WriteEndElement();
            xw.WriteEndDocument();
            xw.Flush();
            memoryStream.Position = 0L;
            byte[] buffer = new byte[memoryStream.Length];
            memoryStream.Read(buffer, 0, buffer.Length);
            memoryStream.Close();
            stream.Write(buffer, 0, buffer.Length);
        }
        else
        {
            // The record header is written before the payload, the same order in which the stream
            // constructor reads them.
            this.legacyStructure.Write(stream);
            this.legacyData.Save(stream);
        }
    }
}
