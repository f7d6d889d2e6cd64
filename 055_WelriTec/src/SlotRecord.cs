/*
 * Holds a slot record made of a flags word, a code, a stored checksum and two byte buffers, read
 * and written in that order. The flags word packs three booleans and three small fields; ReadFrom
 * fills each buffer to its full current length, so the buffer sizes fix the record length.
 */
using System.IO;

internal class SlotRecord {
    private ushort flags;

    private ushort code;

    private ushort checksum;

    /// <summary>
    /// Read and write use the array's current length, so replacing Payload or Extra with another
    /// size changes how many bytes a record takes.
    /// </summary>
    private byte[] payload = new byte[202];

    private byte[] extra = new byte[102];

    internal bool IsEnabled {
        get {
            return (flags & 1) != 0;
        }
        set {
            flags = (ushort)((flags & 0xFFFE) | (value ? 1 : 0));
        }
    }

    internal byte Mode {
        get {
            return (byte)((flags & 6) >> 1);
        }
        set {
            flags = (ushort)((flags & 0xFFF9) | (value << 1));
        }
    }

    internal byte Level {
        get {
            return (byte)((flags & 0x18) >> 3);
        }
        set {
            flags = (ushort)((flags & 0xFFE7) | (value << 3));
        }
    }

    internal bool IsVisible {
        get {
            return (flags & 0x20) >> 5 != 0;
        }
        set {
            flags = (ushort)((flags & 0xFFDF) | (value ? 32 : 0));
        }
    }

    /// <summary>
    /// Group occupies bits 7 to 9, leaving bit 6 without a property; e.g. Group 5 sets 5 &lt;&lt; 7
    /// = 0x280.
    /// </summary>
    internal byte Group {
        get {
            return (byte)((flags & 0x380) >> 7);
        }
        set {
            flags = (ushort)((flags & 0xFC7F) | (value << 7));
        }
    }

    internal bool IsLinked {
        get {
            return (flags & 0x400) >> 10 != 0;
        }
        set {
            flags = (ushort)((flags & 0xFBFF) | (value ? 1024 : 0));
        }
    }

    internal ushort Code {
        get {
            return code;
        }
        set {
            code = value;
        }
    }

    /// <summary>
    /// Stored as read or set; nothing here computes or checks it against the payload.
    /// </summary>
    internal ushort Checksum {
        get {
            return checksum;
        }
        set {
            checksum = value;
        }
    }

    internal byte[] Payload {
        get {
            return payload;
        }
        set {
            payload = value;
        }
    }

    internal byte[] Extra {
        get {
            return extra;
        }
        set {
            extra = value;
        }
    }

    internal SlotRecord() {
    }

    internal void ReadFrom(Stream stream) {
        flags = sprᶑ.ᜅ(stream);
        code = sprᶑ.ᜅ(stream);
        checksum = sprᶑ.ᜅ(stream);
        // Read is repeated until each buffer is full; a stream that ends first throws.
        ReadFully(stream, payload);
        ReadFully(stream, extra);
    }

    private static void ReadFully(Stream stream, byte[] buffer) {
        int offset = 0;
        while (offset < buffer.Length) {
            // Read may return fewer bytes than asked, so the loop advances offset until the buffer
            // is full.
            int read = stream.Read(buffer, offset, buffer.Length - offset);
            if (read <= 0) {
                throw new EndOfStreamException();
            }
            offset += read;
        }
    }

    internal void WriteTo(Stream stream) {
        sprᶑ.ᜀ(stream, flags);
        sprᶑ.ᜀ(stream, code);
        sprᶑ.ᜀ(stream, checksum);
        stream.Write(payload, 0, payload.Length);
        stream.Write(extra, 0, extra.Length);
    }
}
