/*
 * Builds a 0xC6 record from a FormatDescriptor: header fields first, then the descriptor's name,
 * in a buffer sized to fit exactly. Multi-byte values come from BitConverter, so their byte order
 * follows the machine.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

internal class NamedRecordPacket : PacketBase
{
    internal NamedRecordPacket(FormatDescriptor descriptor)
    {
        SetRecordType(0xc6);
        var offset = 0;
        var compressed = NameValidator.IsCompressible(descriptor.Name);
        var fixedLength = 21;
        // A compressible name takes one byte per character and any other name two, so a
        // five-character name gives a buffer of 26 or 31 bytes.
        var nameSize = compressed ? descriptor.Name.Length : descriptor.Name.Length * 2;
        SetLength((short)(fixedLength + nameSize));
        data = new byte[GetLength()];
        System.Array.Copy(System.BitConverter.GetBytes(descriptor.Identifier), 0, data, offset, 4);
        // A version of zero is stored as 1.
        if (descriptor.Version != 0)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)descriptor.Version), 0, data, offset + 4, 2);
        }
        else
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)1), 0, data, offset + 4, 2);
        }
        System.Array.Copy(System.BitConverter.GetBytes(descriptor.Options), 0, data, offset + 6, 2);
        offset += 8;
        System.Array.Copy(System.BitConverter.GetBytes((ushort)descriptor.FieldCount), 0, data, offset, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)descriptor.RecordCount), 0, data, offset + 2, 2);
        // With no Items, bytes 12-13 stay zero from the new array.
        if (descriptor.Items != null)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)descriptor.Items.Count), 0, data, offset + 4, 2);
        }
        System.Array.Copy(System.BitConverter.GetBytes((ushort)1), 0, data, offset + 6, 2);
        offset += 8;
        System.Array.Copy(System.BitConverter.GetBytes((ushort)((byte)descriptor.SourceKind)), 0, data, offset, 2);
        offset += 2;
        var name = descriptor.Name;
        // The length field holds the character count, not the number of bytes written after it.
        System.Array.Copy(System.BitConverter.GetBytes((short)name.Length), 0, data, offset, 2);
        offset += 2;
        offset += ArrayWriter.WriteString(data, offset, name);
    }
}
