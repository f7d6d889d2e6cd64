/*
 * Reads and writes a record made of a header, one or two 16-byte UIDs, a MetafileHeader and
 * trailing image data. Header instance codes 980 and 981 tell apart one-UID and two-UID records.
 * Reading validates the header first and then sizes the image data from the header's length.
 * Writing builds a fresh header from the template, writes every part, and then seeks back to patch
 * the header with the real length. Subclasses override the instance choice, the header size and
 * the header check.
 */
using System;
using System.IO;

#pragma warning disable

internal partial class ExportAction : Blip
{
    #region Методы

    [System.Runtime.CompilerServices.SpecialName]
    internal MetafileHeader GetMetafileHeader()
    {
        return this.metafileHeader;
    }
    #endregion

    internal ExportAction()
    {
        this.SetHeader(new RecordHeader4());
        this.metafileHeader = new MetafileHeader();
    }

    public static RecordHeader3 CreateHeaderTemplate()
    {
        RecordHeader3 template = new RecordHeader3();
        template.SetVersion(0);
        template.AddInstance(980);
        template.AddInstance(981);
        template.SetRecordType(61466);

        return template;
    }

    protected override void ReadData(BinaryReader reader)
    {
        this.ValidateHeader(reader);
        this.GetHeader().Read(reader);
        this.SetPrimaryUid(reader.ReadBytes(16));
        if (this.IsSecondaryUidExpected())
            this.SetSecondaryUid(reader.ReadBytes(16));
        this.GetMetafileHeader().Read(reader);
        // The image size is the header's recorded length minus the fixed part from GetHeaderSize;
        // for example, a length of 1050 under instance 980 leaves 1000 image bytes.
        this.SetImageData(reader.ReadBytes((int)(this.GetHeader().GetLength() - this.GetHeaderSize())));
    }

    protected override void WriteData(BinaryWriter writer)
    {
        RecordHeader3 template = ExportAction.CreateHeaderTemplate();
        template.SetInstance(this.GetInstance());
        this.SetHeader(template.CreateHeader());
        // Keeps the header's start so the header can be rewritten once the image length is known.
        long position1 = writer.BaseStream.Position;
        this.GetHeader().Write(writer);
        if (this.GetPrimaryUid() != null)
            writer.Write(this.GetPrimaryUid());
        if (this.GetSecondaryUid() != null)
            writer.Write(this.GetSecondaryUid());
        this.GetMetafileHeader().Write(writer);
        long position2 = writer.BaseStream.Position;
        writer.Write(this.GetImageData());
        long position3 = writer.BaseStream.Position;
        writer.BaseStream.Position = position1;
        // The length counts the image bytes plus the fixed header size; for example, 1000 image
        // bytes under instance 981 give 1066.
        this.GetHeader().SetLength((uint)(position3 - position2 + (long)this.GetHeaderSize()));
        this.GetHeader().Write(writer);
        // Returns to the end of the record so later writes append after it instead of over it.
        writer.BaseStream.Position = position3;
    }

    protected virtual short GetInstance()
    {
        // Instance 981 is chosen only when both UIDs exist; a secondary UID without a primary one
        // still yields 980.
        if (this.GetPrimaryUid() == null)
            return 980;
        if (this.GetSecondaryUid() != null)
            return 981;
        return 980;
    }

    protected virtual int GetHeaderSize()
    {
        // Any instance other than 980 counts 16 more bytes, the size of the second UID.
        if (this.GetHeader().GetInstance() != 980)
            return 66;
        return 50;
    }

    protected override bool HasSecondaryUid()
    {
        return this.GetHeader().GetInstance() == 981;
    }

    protected override void CheckHeader(BinaryReader reader)
    {
        int num2 = 5;

        if (!RecordHeader3.Matches(ExportAction.CreateHeaderTemplate(), reader))
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", num2));
    }
}
