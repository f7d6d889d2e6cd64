using System;

internal class AttributeChunk : BiffRecord
{
    internal AttributeChunk(ImageDescriptor image)
    {
        this.recordId = 639;
        // The fixed head is 14 bytes: kind at 0, locked at 4, name number at 8, flags at 12. Byte
        // 13 stays zero.
        int size = 14;
        byte[] imageData = null;
        // The link formula of a linked object is fetched once and used both for sizing and for copying.
        if (image.Owner.IsLocked3())
        {
            imageData = image.Owner.BuildRecordBytes();
        }
        if (image.Owner.DisplayName() != null && image.Owner.DisplayName().Length > 0)
        {
            size += 4 + image.Owner.DisplayName().Length * 2;
        }
        else
        {
            // With no alternative text, 4 zero bytes are reserved so the next field starts at the
            // same offset.
            size += 4;
        }
        if (image.Owner.IsLocked3())
        {
            // The link formula is copied raw with no length prefix. An embedded object instead stores its
            // relation id as a length-prefixed string of 2 bytes per character.
            size += imageData.Length;
        }
        else
        {
            size += 4 + image.ImagePath.Length * 2;
        }
        this.data = new byte[size];
        // The aspect: 1 for an object shown as an icon (IsReadOnly, which the loader sets from this field), else 0.
        int kind = image.Owner.IsReadOnly() ? 1 : 0;
        Array.Copy(BitConverter.GetBytes(kind), 0, this.data, 0, 4);
        int locked = image.Owner.IsLocked ? 1 : 0;
        Array.Copy(BitConverter.GetBytes(locked), 0, this.data, 4, 4);
        Array.Copy(BitConverter.GetBytes(EnumTextConverter2.ParseInt(image.ImageName)), 0, this.data, 8, 4);
        byte flags = 0;
        if (image.Owner.IsLocked3())
        {
            flags |= 1;
        }
        this.data[12] = flags;
        int offset = 14;
        if (image.Owner.DisplayName() != null && image.Owner.DisplayName().Length > 0)
        {
            BinaryCodec.WriteString(this.data, ref offset, image.Owner.DisplayName());
        }
        else
        {
            offset += 4;
        }
        if (!image.Owner.IsLocked3())
        {
            BinaryCodec.WriteString(this.data, ref offset, image.ImagePath);
            return;
        }
        Array.Copy(imageData, 0, this.data, offset, imageData.Length);
    }
}
