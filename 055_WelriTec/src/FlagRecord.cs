/*
 * Holds a six-byte record: two short values, a byte kept only for round-tripping, and a flags byte
 * whose five low bits are exposed as booleans. ReadFrom and WriteTo handle the fields in the same
 * order, the shorts through helpers of the base type sprᶑ, so the two methods must stay in step.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class FlagRecord : sprᶑ {
    internal const int RecordSize = 6;
    internal short valueA;
    internal short valueB;
    /// <summary>
    /// No property exposes this byte; ReadFrom stores it so WriteTo can write it back unchanged.
    /// </summary>
    internal byte reserved;
    /// <summary>
    /// Bits 0 to 4 back Flag0 to Flag4; bits 5 to 7 are reachable only through Flags.
    /// </summary>
    internal byte flags;

    internal short ValueA {
        get {
            return valueA;
        }
        set {
            valueA = value;
        }
    }

    internal short ValueB {
        get {
            return valueB;
        }
        set {
            valueB = value;
        }
    }

    internal byte Flags {
        get {
            return flags;
        }
        set {
            flags = value;
        }
    }

    internal bool Flag0 {
        get {
            return (flags & 1) != 0;
        }
        set {
            if (value) {
                flags |= 1;
            } else {
                // Clearing masks out only bit 0, e.g. flags 0x0F & 0xFE gives 0x0E, leaving the
                // other bits as they were.
                flags &= 0xFE;
            }
        }
    }

    internal bool Flag1 {
        get {
            return (flags & 2) >> 1 != 0;
        }
        set {
            if (value) {
                flags |= 2;
            } else {
                flags &= 0xFD;
            }
        }
    }

    internal bool Flag2 {
        get {
            return (flags & 4) >> 2 != 0;
        }
        set {
            if (value) {
                flags |= 4;
            } else {
                flags &= 0xFB;
            }
        }
    }

    internal bool Flag3 {
        get {
            return (flags & 8) >> 3 != 0;
        }
        set {
            if (value) {
                flags |= 8;
            } else {
                flags &= 0xF7;
            }
        }
    }

    internal bool Flag4 {
        get {
            return (flags & 0x10) >> 4 != 0;
        }
        set {
            if (value) {
                flags |= 16;
            } else {
                flags &= 0xEF;
            }
        }
    }

    internal FlagRecord() {
    }

    internal FlagRecord(Stream stream) {
        ReadFrom(stream);
    }

    internal void ReadFrom(Stream stream) {
        valueA = sprᶑ.ᜂ(stream);
        valueB = sprᶑ.ᜂ(stream);
        // At end of stream ReadByte returns -1, which this cast stores as 255.
        reserved = (byte)stream.ReadByte();
        flags = (byte)stream.ReadByte();
    }

    internal void WriteTo(Stream stream) {
        sprᶑ.ᜀ(stream, valueA);
        sprᶑ.ᜀ(stream, valueB);
        stream.WriteByte(reserved);
        stream.WriteByte(flags);
    }
}
