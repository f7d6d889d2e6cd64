/*
 * Writes a property bag as one binary block: a 32-byte header of zero padding and four 4-byte
 * counts, followed by a fixed-layout entry for each stored record. BuildBinary takes the header
 * counts from its caller. Serialize works them out from the message passed to the public
 * constructor, counting its recipients and attachments. Both may add a default record to the bag
 * before writing, so the call changes the bag itself. Reading back is not supported.
 */
using System;
using System.IO;
using System.Linq;
using RenvoNex.Outlook;

internal class BinaryRecordWriter : PropertyBag 
{
    /// <summary>
    /// Message whose recipients and attachments supply the header counts in Serialize; the
    /// parameterless constructor leaves it unset.
    /// </summary>
    private OutlookMessage source;

    public BinaryRecordWriter(OutlookMessage header) 
    {
        this.source = header;
    }

    internal BinaryRecordWriter()
    {
    }

    /// <summary>
    /// The returned stream is positioned at its end, so callers must rewind it before reading. The
    /// header holds propertyCount, streamBytesCount, propertyCount and streamBytesCount again, in
    /// that order.
    /// </summary>
    internal MemoryStream BuildBinary(int propertyCount, int streamBytesCount)
    {
        PropertyItem sHDProperty = null;
        // The has-attachments flag is added when attachments exist
        if (streamBytesCount > 0 && GetRecords().Find(236650507L) == null)
        {
            byte[] value = new byte[8] { 1, 0, 111, 0, 110, 0, 116, 0 };
            GetRecords().SetItem(236650507L, PropertyItem.CreateFromBytes(236650507L, value));
        }

        MemoryStream ms = new MemoryStream();

        ms.Write(new byte[8], 0, 8);
        // Only the first four bytes of each converted count are written.
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)propertyCount), 0, 4);
        int streamBytesLeftInWholeSize = streamBytesCount;
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)streamBytesLeftInWholeSize), 0, 4);
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)propertyCount), 0, 4);
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)streamBytesCount), 0, 4);

        ms.Write(new byte[8], 0, 8);
        
        foreach (long propertyID in GetRecords().GetKeys())
        {
            ms.Write(PropertyBag.ToLittleEndianBytes(propertyID), 0, 4);

            sHDProperty = GetRecords().Find(propertyID);
            if (sHDProperty.HasDefaultTypeCode)
                ms.WriteByte(6);
            else
                ms.WriteByte(2);

            ms.WriteByte(0x0);
            ms.WriteByte(0x0);
            ms.WriteByte(0x0);
            // A value shorter than 8 bytes is preceded by zeros so that each entry is 16 bytes;
            // for example, a 4-byte value gets 4 zero bytes first. A value of 8 bytes or more gets
            // no padding and is written whole.
            int dummy = 8 - sHDProperty.Bytes.Length;
            while (dummy > 0)
            {
                ms.WriteByte(0x0);
                dummy--;
            }

            ms.Write(sHDProperty.Bytes, 0, sHDProperty.Bytes.Length);
        }

        return ms;
    }

    protected override MemoryStream Serialize()
    {
        PropertyItem sHDProperty = null;
        // The has-attachments flag is added when attachments exist
        if (source.GetAttachments().Count > 0 && GetRecords().Find(236650507L) == null)
        {
            byte[] value = new byte[8] { 1, 0, 111, 0, 110, 0, 116, 0 };
            GetRecords().SetItem(236650507L, PropertyItem.CreateFromBytes(236650507L, value));
        }

        MemoryStream ms = new MemoryStream();

        ms.Write(new byte[8], 0, 8);
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)source.GetRecipients().Count), 0, 4);
        // Next free attachment number: it starts at the attachment count and is raised to one past
        // the highest AttachNumber found. For example, two attachments numbered 0 and 5 give
        // max(2, 1, 6) = 6.
        int nextAttachmentId = source.GetAttachments().Count;
        foreach (IOutlookAttachment item in source.GetAttachments())
        {
            MsgAttachment attachment = (MsgAttachment)item;
            if (attachment.GetRecords().Contains(Constants.AttachNumber))
            {
                int candidateId = attachment.GetRecords().Find(Constants.AttachNumber).ReadInt32() + 1;
                if (nextAttachmentId < candidateId)
                    nextAttachmentId = candidateId;
            }
        }
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)nextAttachmentId), 0, 4);
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)source.GetRecipients().Count), 0, 4);
        ms.Write(RtfCompressionHelper.ToLittleEndianBytes((long)source.GetAttachments().Count), 0, 4);

        ms.Write(new byte[8], 0, 8);

        foreach (long ltID in GetRecords().GetKeys())
        {
            ms.Write(PropertyBag.ToLittleEndianBytes(ltID), 0, 4);

            sHDProperty = GetRecords().Find(ltID);
            if (sHDProperty.HasDefaultTypeCode)
                ms.WriteByte(6);
            else
                ms.WriteByte(2);
            
            ms.WriteByte(0x0);
            ms.WriteByte(0x0);
            ms.WriteByte(0x0);
            int dummy = 8 - sHDProperty.Bytes.Length;
            while (dummy > 0)
            {
                ms.WriteByte(0x0);
                dummy--;
            }

            ms.Write(sHDProperty.Bytes, 0, sHDProperty.Bytes.Length);
        }

        return ms;
    }

    public override void Load(PropertyItem streamData)
    {
        throw new NotSupportedException();
    }
}
