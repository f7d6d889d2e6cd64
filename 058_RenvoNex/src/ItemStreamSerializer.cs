/*
 * Serializes every property in the store into a memory stream. The stream starts with an 8-byte
 * zero header, and each property follows as a fixed-layout record.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml.Serialization;
using RenvoNex.Implementation.Imap.Authentication;

internal class ItemStreamSerializer : PropertyStreamBase {
    protected override System.IO.MemoryStream BuildPropertyStream() {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        // Reserved header of eight zero bytes, written before any property.
        stream.Write(new byte[8], 0, 8);
        foreach (long tag in GetStore().GetPropertyTags()) {
            // Only the first four little-endian bytes of the tag are written.
            stream.Write(PropertyStreamBase.ToLittleEndianBytes(tag), 0, 4);
            MapiProperty property = GetStore().GetProperty(tag);
            if (property.IsDefaultKind()) {
                stream.WriteByte((byte)6);
            } else {
                stream.WriteByte((byte)2);
            }
            stream.WriteByte((byte)0);
            stream.WriteByte((byte)0);
            stream.WriteByte((byte)0);
            // Data is left-padded with zeros to at least 8 bytes. For example, 3 data bytes get 5
            // zeros, making a 16-byte record. Data longer than 8 bytes gets no padding, so the
            // record grows.
            int padding = 8 - property.Data().Length;
            while (padding > 0) {
                stream.WriteByte((byte)0);
                padding--;
            }
            stream.Write(property.Data(), 0, property.Data().Length);
        }
        return stream;
    }
}
