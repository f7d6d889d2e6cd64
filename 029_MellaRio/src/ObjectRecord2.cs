/*
 * Builds the payload of a packet tagged 0xc5 from a NameIdentity. WriteObjectData sizes the data
 * array and fills it with six 2-byte fields. After them comes either a 0xffff marker or the name's
 * character count followed by the name.
 */
using System;

internal class ObjectRecord2 : PacketBase
{
    internal ObjectRecord2()
    {
        this.Tag(0xc5);
    }

    internal void WriteObjectData(NameIdentity identity)
    {
        int nameSize = 0;
        if (identity.BaseName != null)
        {
            nameSize = SpreadsheetUtilities.GetUnicodeStringSize(identity.FullName());
        }
        // 12 bytes hold the six fixed fields and 2 hold the length slot. For example, a null
        // BaseName gives exactly 14 bytes and no name bytes.
        int size = 14 + nameSize;
        this.Size((short) size);
        this.data = new byte[this.Size()];
        int index = 0;
        Array.Copy(BitConverter.GetBytes((short) identity.Source.GetParentIndex()), 0, this.data, index, 2);
        Array.Copy(BitConverter.GetBytes((short) identity.Scope), 0, this.data, index + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) identity.Reference), 0, this.data, index + 4, 2);
        Array.Copy(BitConverter.GetBytes((short) identity.Ordinal), 0, this.data, index + 6, 2);
        Array.Copy(BitConverter.GetBytes((short) identity.Rank), 0, this.data, index + 8, 2);
        Array.Copy(BitConverter.GetBytes(identity.Kind), 0, this.data, index + 10, 2);
        index += 12;
        if (identity.BaseName == null)
        {
            this.data[index++] = 0xff;
            this.data[index++] = 0xff;
        }
        else
        {
            string name = identity.FullName();
            int length = name.Length;
            // This writes the character count, not the byte size. WritePrefixedString returns the
            // bytes it used, and index advances by that amount.
            Array.Copy(BitConverter.GetBytes((short) length), 0, this.data, index, 2);
            index += 2;
            index += StringCodec.WritePrefixedString(this.data, index, name);
        }
    }
}
