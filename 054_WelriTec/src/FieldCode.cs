/*
 * Holds one two-byte field descriptor. The first byte splits into a five-bit type code and three
 * reserved high bits, and the second byte is a flag byte whose bits are exposed as boolean
 * properties. Reads and writes keep the reserved bits in place, so loading and then saving gives
 * back the same two bytes. Instances can be chained through Next.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class FieldCode : BinaryHelper
{
    private byte ftcb;
    /// <summary>
    /// Top three bits of the first byte, stored unshifted so they can be ORed back onto ftcb when
    /// writing.
    /// </summary>
    private byte reserved;
    private byte flags;
    private FieldCode tbNextFibRgFcLcb;

    internal bool IsLocked
    {
        get
        {
            return (flags & 0x80) != 0;
        }
        set
        {
            // Bit index 7 matches the 0x80 mask the getter tests, and each flag property pairs its
            // mask and bit index the same way.
            flags = (byte)BinaryHelper.dvw(flags, 7, value);

        }
    }

    internal bool HasResult
    {
        get
        {
            return (flags & 0x10) != 0;
        }
        set
        {
            flags = (byte)BinaryHelper.dvw(flags, 4, value);
        }
    }

    internal FieldCode Next
    {
        get
        {
            return tbNextFibRgFcLcb;
        }
        set
        {
            tbNextFibRgFcLcb = value;
        }
    }

    internal bool IsNested
    {
        get
        {
            return (flags & 0x04) != 0;
        }
        set
        {
            flags = (byte)BinaryHelper.dvw(flags, 2, value);
        }
    }

    internal bool IsPlaceholder
    {
        get
        {
            return (flags & 0x08) != 0;
        }
        set
        {
            flags = (byte)BinaryHelper.dvw(flags, 3, value);
        }
    }

    internal bool IsComputed
    {
        get
        {
            return (flags & 0x40) != 0;
        }
        set
        {
            flags = (byte)BinaryHelper.dvw(flags, 6, value);
        }
    }

    internal FieldType FieldKind
    {
        get
        {
            // Reads and writes the whole flag byte, so setting FieldKind replaces every boolean
            // flag above.
            return (FieldType)flags;
        }
        set
        {
            flags = (byte)value;
        }
    }

    internal byte RawType
    {
        get
        {
            return ftcb;
        }
        set
        {
            ftcb = value;
        }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="FieldCode"/> class.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    internal FieldCode(BinaryReader reader)
    {
        ReadFrom(reader);
    }
    
    internal FieldCode()
    {

    }

    internal void LoadFromWord(Int16 value)
    {
        //load from two bytes
        byte[] bytes = BitConverter.GetBytes(value);
        ftcb = (byte)(bytes[0] & 0x1F);
        reserved = (byte)(bytes[0] & 0xE0);
        flags = bytes[1];
    }

    /// <summary>
    /// Converts this instance to two bytes stream.
    /// </summary>
    /// <returns></returns>
    internal Int16 ToWord()
    {
        //convert to bytes stream
        byte[] bytes = new byte[2];

        bytes[0] = (byte)(ftcb | reserved);
        bytes[1] = flags;

        // Reverses LoadFromWord under the same byte order, so ToWord after LoadFromWord returns
        // the original value.
        return BitConverter.ToInt16(bytes, 0);
    }

    internal FieldCode Clone()
    {
        FieldCode obj = new FieldCode();

        obj.IsLocked = this.IsLocked ;
        obj.IsComputed = this.IsComputed;
        obj.IsNested = this.IsNested;
        obj.IsPlaceholder = this.IsPlaceholder;
        obj.RawType = this.RawType;
        // FieldKind is copied last and overwrites the flag bits set above; Next is not copied.
        obj.FieldKind = this.FieldKind;
        obj.reserved = this.reserved;

        return obj;
    }

    internal void ReadFrom(BinaryReader reader)
    {
        //load from two bytes
        byte[] bytes = reader.ReadBytes(2);
        ftcb = (byte)(bytes[0] & 0x1F);
        reserved = (byte)(bytes[0] & 0xE0);
        flags = bytes[1];
    }

    internal void WriteTo(Stream dataStream)
    {
        // Writes the same two bytes as ToWord, directly to the stream in field order.
        dataStream.WriteByte((byte)(ftcb | reserved));
        dataStream.WriteByte(flags);
    }
}
