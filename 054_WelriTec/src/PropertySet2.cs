/*
 * Holds a set of typed properties in a PropertyCollection keyed by ushort codes, and stores it as
 * a one-byte length prefix followed by the collection's bytes. The typed properties read through
 * the collection's Get...OrDefault helpers, which supply a default when a code is absent, and
 * write through SetValue. Data comes in through the constructors, either via WriteRange for
 * prefixed input or straight into Buffer.Read for unprefixed input. It goes out via CopyToBuffer
 * or WriteTo. SameContentAs first compares entries code by code, using a compare type chosen per
 * code, then compares the typed properties, size and count.
 */
using System;
using System.IO;
using System.Drawing;
using DocCore = WelriTec.Core;

[CLSCompliant(false)]
internal class PropertySet2 : BinaryIoHelper
{
    #region Fields

    /// <summary>
    /// Set only by WriteRange from the prefix byte; nothing else in this class reads it.
    /// </summary>
    private byte dataLength;

    protected PropertyCollection buffer;

    #endregion

    #region Properties

    /// <summary>
    /// The getter creates an empty collection on first access, so callers of Buffer never see null;
    /// methods that must not create one test the field instead.
    /// </summary>
    internal PropertyCollection Buffer
    {
        set { buffer = value; }
        get
        {
            if (buffer == null)
                buffer = new PropertyCollection();

            return buffer;
        }
    }

    internal int Length
    {
        get { return Buffer.Count; }
    }

    /// <summary>
    /// One byte for the length prefix plus the collection's own size, e.g. a 6-byte collection
    /// gives 7; reading Buffer here creates the collection if it is absent.
    /// </summary>
    internal override int ComputeSize()
    {
        return 1 + Buffer.ComputeSize();
    }

    /// <summary>
    /// Flag1, Flag2 and Flag3 always return false and discard assigned values, so they never make
    /// CompareProperties fail.
    /// </summary>
    internal bool Flag1
    {
        set { }
        get { return false; }
    }

    internal bool Flag2
    {
        set { }
        get { return false; }
    }

    internal bool Flag3
    {
        set { }
        get { return false; }
    }

    internal ushort UShortA
    {
        set
        {
            // Assigning 0 is ignored, so it leaves any earlier stored value in place rather than
            // clearing it.
            if (value != 0)
                Buffer.SetValue(18992, value);
        }
        get { return Buffer.GetUShortOrDefault(18992, 0); }
    }

    internal bool BoolA
    {
        set { Buffer.SetValue(2101, value); }
        get { return Buffer.GetBoolOrDefault(2101, false); }
    }

    internal bool BoolB
    {
        set { Buffer.SetValue(2102, value); }
        get { return Buffer.GetBoolOrDefault(2102, false); }
    }

    internal bool BoolC
    {
        set { Buffer.SetValue(2103, value); }
        get { return Buffer.GetBoolOrDefault(2103, false); }
    }

    internal byte ByteA
    {
        set { Buffer.SetValue(10814, value); }
        get { return Buffer.GetByteOrDefault(10814, 0); }
    }

    internal ushort UShortB
    {
        set { Buffer.SetValue(19023, value); }
        // UShortB, UShortC and UShortD read as 65535 when their code is absent, while UShortE
        // defaults to 1.
        get { return Buffer.GetUShortOrDefault(19023, 65535); }
    }

    internal ushort UShortC
    {
        set { Buffer.SetValue(19024, value); }
        get { return Buffer.GetUShortOrDefault(19024, 65535); }
    }

    internal ushort UShortD
    {
        set { Buffer.SetValue(19025, value); }
        get { return Buffer.GetUShortOrDefault(19025, 65535); }
    }

    internal ushort UShortE
    {
        set { Buffer.SetValue(19011, value); }
        get { return Buffer.GetUShortOrDefault(19011, 1); }
    }

    internal byte ByteB
    {
        set { Buffer.SetValue(10818, value); }
        get { return Buffer.GetByteOrDefault(10818, 0); }
    }

    internal Color ColorA
    {
        // Stored indirectly through ByteB: black becomes 0, white becomes 255 and any other color
        // becomes 1.
        set
        {
            byte index;
            if (value == Color.Black)
            {
                index = 0;
            }
            else if (value == Color.White)
            {
                index = 255;
            }
            else
            {
                index = 1;
            }
            ByteB = index;
        }
        get
        {
            // Any index other than 0 or 255 reads back as red, so a color such as blue is returned
            // as red after a round trip.
            byte index = ByteB;
            if (index == 0)
            {
                return Color.Black;
            }
            if (index == 255)
            {
                return Color.White;
            }
            return Color.Red;
        }
    }

    internal bool BoolD
    {
        set { Buffer.SetValue(2104, value); }
        get { return Buffer.GetBoolOrDefault(2104, false); }
    }

    internal bool BoolE
    {
        set { Buffer.SetValue(2105, value); }
        get { return Buffer.GetBoolOrDefault(2105, false); }
    }

    #endregion

    #region Constructors

    internal PropertySet2()
    { }

    /// <summary>
    /// The offset points at the length prefix; the size passed on is bytes.Length, which WriteRange
    /// does not use.
    /// </summary>
    internal PropertySet2(byte[] bytes, int offset)
    {
        WriteRange(bytes, offset, bytes.Length);
    }

    internal PropertySet2(ByteContainer container)
    {
        // Treats the container's bytes as unprefixed collection data starting at index 0.
        Buffer.Read(container.ToByteArray(), 0, container.ToByteArray().Length);
    }

    internal PropertySet2(byte[] bytes)
    {
        // Expects no length prefix: every byte of the array goes to the collection.
        Buffer.Read(bytes, 0, bytes.Length);
    }

    #endregion

    #region Methods

    internal override void WriteRange(byte[] bytes, int offset, int size)
    {
        // The first byte is the payload length, so exactly that many bytes after it are read,
        // whatever size says.
        dataLength = bytes[offset];
        offset++;
        Buffer.Read(bytes, offset, dataLength);
    }

    internal override int CopyToBuffer(byte[] bytes, int offset)
    {
        // Stays 0 when no collection exists, so only a zero prefix byte is written and the method
        // returns 1.
        byte size = 0;

        if (bytes == null)
        {
            throw new ArgumentNullException();
        }

        if (buffer != null)
        {
            // The byte cast keeps only the low 8 bits of the collection size, so a 300-byte
            // collection gives a prefix of 44.
            size = (byte)buffer.ComputeSize();
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        // Needs room for the prefix plus the payload, e.g. offset 10 and size 5 require
        // bytes.Length of at least 16.
        if (offset + size + 1 <= bytes.Length)
        {
            bytes[offset++] = size;

            if (buffer != null)
            {
                buffer.CopyToBuffer(bytes, offset);
            }
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }

        // Returns the bytes accounted for, prefix included.
        return size + 1;
    }

    internal int WriteTo(BinaryWriter sw, Stream wt, int offset)
    {
        byte size = 0;
        if (sw == null)
        {
            throw new ArgumentNullException();
        }

        // The prefix comes from the caller's offset rather than the collection, so offset acts as
        // the whole record length, e.g. offset 8 writes 7, passes 7 to Save and returns 8.
        size = (byte)(offset - 1);

        sw.Write(size);

        if (buffer != null)
        {
            buffer.Save(sw, wt, size);
        }

        return size + 1;
    }

    internal bool HasContent()
    {
        // Reads the field so that checking for content does not create an empty collection.
        if (buffer != null && buffer.Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool SameContentAs(PropertySet2 other)
    {
        // Starts false, so an empty Buffer makes the method return false, even when other is empty
        // too.
        bool equal = false;

        foreach (WordSprm sprm in Buffer)
        {
            ushort op = sprm.GetRawValue();

            // The loop only visits this side's entries; an entry found only in other is caught
            // later by the Length check in CompareProperties.
            if (!other.Buffer.ContainsKey(op))
            {
                equal = false;
            }
            else
            {
                equal = CompareSprm(sprm, other.Buffer[op], GetCompareType(op));
            }

            if (!equal)
            {
                break;
            }
        }

        if (!equal)
        {
            return false;
        }

        return CompareProperties(other);
    }

    /// <summary>
    /// Maps a code to how its operand is compared; any code not listed falls back to a byte-by-byte
    /// comparison.
    /// </summary>
    private static DocCore.SprmCompareType GetCompareType(ushort op)
    {
        switch (op)
        {
            case 2048:
            case 2049:
            case 2050:
            case 2054:
            case 2058:
            case 2101:
            case 2102:
            case 2103:
            case 2104:
            case 2105:
            case 2106:
            case 2107:
            case 2108:
            case 2132:
            case 2133:
            case 2136:
            case 2138:
            case 2140:
            case 2141:
            case 2165:
            case 2166:
            case 2178:
            case 10351:
            case 10835:
            case 18568:
            case 19041:
                return DocCore.SprmCompareType.Boolean;

            case 10764:
            case 10814:
            case 10818:
            case 10824:
                return DocCore.SprmCompareType.ByteValue;

            case 18501:
            case 18992:
            case 19011:
            case 19023:
            case 19024:
            case 19025:
            case 19038:
                return DocCore.SprmCompareType.UShortValue;

            case 18527:
            case 18534:
            case 18541:
            case 18542:
            case 18547:
            case 18548:
            case 19009:
            case 34880:
                return DocCore.SprmCompareType.ShortValue;

            case 18514:
            case 26736:
                return DocCore.SprmCompareType.UIntValue;

            case 26759:
            case 27139:
                return DocCore.SprmCompareType.IntValue;

            default:
                return DocCore.SprmCompareType.ByteArray;
        }
    }

    private bool CompareProperties(PropertySet2 other)
    {
        // Absent entries read as their defaults on both sides, so a missing code matches an
        // explicitly stored default value here.
        if (BoolA != other.BoolA)
            return false;
        if (UShortA != other.UShortA)
            return false;
        if (!(ColorA == other.ColorA))
            return false;
        if (Flag2 != other.Flag2)
            return false;
        if (UShortB != other.UShortB)
            return false;
        if (ByteB != other.ByteB)
            return false;
        if (UShortC != other.UShortC)
            return false;
        if (UShortD != other.UShortD)
            return false;
        if (UShortE != other.UShortE)
            return false;
        if (Flag3 != other.Flag3)
            return false;
        if (BoolB != other.BoolB)
            return false;
        // Size and count comparisons catch entries that the typed properties do not cover.
        if (ComputeSize() != other.ComputeSize())
            return false;
        if (Length != other.Length)
            return false;
        if (BoolD != other.BoolD)
            return false;
        if (BoolE != other.BoolE)
            return false;
        if (Flag1 != other.Flag1)
            return false;
        if (BoolC != other.BoolC)
            return false;
        if (ByteA != other.ByteA)
            return false;
        return true;
    }

    private bool CompareSprm(WordSprm left, WordSprm right, DocCore.SprmCompareType compareType)
    {
        switch (compareType)
        {
            case DocCore.SprmCompareType.Boolean:
                return left.IsOperandTrue() == right.IsOperandTrue();

            case DocCore.SprmCompareType.ByteArray:
                // The loop length comes from the left operand only, so a zero-length left operand
                // compares as equal.
                for (int i = 0; i < left.GetOperandBytes().Length; i++)
                {
                    if (left.GetOperandBytes()[i] != right.GetOperandBytes()[i])
                        return false;
                }
                return true;

            case DocCore.SprmCompareType.ByteValue:
                return left.GetOperandByte() == right.GetOperandByte();

            case DocCore.SprmCompareType.IntValue:
                return left.GetOperandInt32() == right.GetOperandInt32();

            case DocCore.SprmCompareType.ShortValue:
                return left.GetOperandInt16() == right.GetOperandInt16();

            case DocCore.SprmCompareType.UIntValue:
                return left.GetOperandUInt32() == right.GetOperandUInt32();

            case DocCore.SprmCompareType.UShortValue:
                return left.GetOperandUInt16() == right.GetOperandUInt16();
        }
        // Reached only for a compare type that has no case above, and treats it as unequal.
        return false;
    }

    #endregion
}
