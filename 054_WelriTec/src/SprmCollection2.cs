/*
 * Reads and writes a group of sprms that is prefixed by one length byte, and exposes typed get/set
 * properties for particular sprm codes, each with a fallback value passed in when it reads. The
 * backing collection is created lazily through Sprms, and several members check Store for null
 * before using it. CompareSprms first walks every sprm on this side and picks a comparison kind
 * from its code. It then looks up the same code on the other side and stops at the first mismatch.
 * Only after that pass succeeds does InternalCompare check the typed properties, byte size and
 * count.
 */
using System;
using System.Drawing;
using System.IO;

using WelriTec.Core;

[CLSCompliant(false)]
internal class SprmCollection2 : BinaryHelper
{
    /// <summary>
    /// Set by ReadFrom from the first byte of the input, where it gives the number of sprm bytes to
    /// clone.
    /// </summary>
    byte _grpprl_len;
    /// <summary>
    /// Backing store that stays null until Sprms is read or assigned; HasSprms, WriteTo and
    /// Serialize test it for null.
    /// </summary>
    protected SprmCollection Store;

    /// <summary>
    /// Gets or sets the sprm collection; it is created on first access.
    /// </summary>
    internal SprmCollection Sprms
    {
        get
        {
            // Lazy creation means that any read through Sprms or a typed property allocates an
            // empty collection.
            if (Store == null)
                Store = new SprmCollection();
            return Store;
        }
        set { Store = value; }
    }

    internal int Count { get { return Sprms.Count; } }

    /// <summary>
    /// One prefix byte plus the serialized sprm bytes; for example, sprms totalling 6 bytes give 7.
    /// </summary>
    internal override int ByteSize { get { return 1 + Sprms.ToBytesLength(); } }

    /// <summary>
    /// The reserved flags always read false and discard writes, so they always match in
    /// InternalCompare.
    /// </summary>
    internal bool ReservedFlagA { get { return false; } set { } }

    internal bool ReservedFlagB { get { return false; } set { } }

    internal bool ReservedFlagC { get { return false; } set { } }

    /// <summary>
    /// The setter writes only nonzero values, so assigning 0 leaves any value already stored in
    /// place; the getter passes 0 as the fallback.
    /// </summary>
    internal ushort Value18992 { get { return Store.GetValue(18992, (ushort)0); } set { if (value != 0) Store.SetValue(18992, value); } }

    internal bool Flag2101 { get { return Sprms.GetValue(2101, (bool)false); } set { Sprms.SetValue(2101, value); } }

    internal bool Flag2102 { get { return Sprms.GetValue(2102, (bool)false); } set { Sprms.SetValue(2102, value); } }

    internal bool Flag2103 { get { return Sprms.GetValue(2103, (bool)false); } set { Sprms.SetValue(2103, value); } }

    internal byte Value10814 { get { return Sprms.GetValue(10814, (byte)0); } set { Sprms.SetValue(10814, value); } }

    /// <summary>
    /// Values 19023, 19024 and 19025 pass 65535 as their fallback, while 19011 passes 1, so an
    /// absent code still yields a definite number.
    /// </summary>
    internal ushort Value19023 { get { return Sprms.GetValue(19023, (ushort)65535); } set { Sprms.SetValue(19023, value); } }

    internal ushort Value19024 { get { return Sprms.GetValue(19024, (ushort)65535); } set { Sprms.SetValue(19024, value); } }

    internal ushort Value19025 { get { return Sprms.GetValue(19025, (ushort)65535); } set { Sprms.SetValue(19025, value); } }

    internal ushort Value19011 { get { return Sprms.GetValue(19011, (ushort)1); } set { Sprms.SetValue(19011, value); } }

    internal byte Value10818 { get { return Sprms.GetValue(10818, (byte)0); } set { Sprms.SetValue(10818, value); } }

    internal Color ColorValue
    {
        get
        {
            // Only three colours come out: byte 0 gives Black, 255 gives White and any other byte
            // gives Red.
            switch (Value10818)
            {
                case 0:
                    return Color.Black;
                case 255:
                    return Color.White;
                default:
                    return Color.Red;
            }
        }

        set
        {
            byte val;

            // System.Drawing colour equality also compares name and state, so a colour built from
            // ARGB 0,0,0 is not equal to Color.Black and is stored as 1.
            if (value == Color.Black)
            {
                val = 0;
            }
            else if (value == Color.White)
            {
                val = 255;
            }
            else
            {
                // Every colour other than Black or White is stored as 1, which reads back as Red.
                val = 1;
            }

            Value10818 = val;
        }
    }

    internal bool Flag2104 { get { return Sprms.GetValue(2104, (bool)false); } set { Sprms.SetValue(2104, value); } }

    internal bool Flag2105 { get { return Sprms.GetValue(2105, (bool)false); } set { Sprms.SetValue(2105, value); } }

    #region Constructor

    /// <summary>
    /// Creates a new instance of the <see cref="SprmCollection2"/> class.
    /// </summary>
    internal SprmCollection2()
    {}

    /// <summary>
    /// Creates a new instance of the <see cref="SprmCollection2"/> class.
    /// </summary>
    internal SprmCollection2(byte[] grpprl, int index)
    {
        // The byte at index decides how many bytes are cloned, so grpprl must hold the length byte
        // followed by that many sprm bytes.
        ReadFrom(grpprl, index, grpprl.Length);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="SprmCollection2"/> class.
    /// </summary>
    /// <param name="form_over_table">Buffer whose sprm bytes are cloned.</param>
    internal SprmCollection2(ByteBuffer form_over_table)
    {
        // Clones the whole SprmBytes array with no length prefix, unlike the constructor that
        // takes an index.
        Sprms.RawClone(form_over_table.SprmBytes, 0, form_over_table.SprmBytes.Length);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="SprmCollection2"/> class.
    /// </summary>
    /// <param name="sprmFrameData">Sprm bytes to clone.</param>
    internal SprmCollection2(byte[] sprmFrameData)
    {
        Sprms.RawClone(sprmFrameData, 0, sprmFrameData.Length);
    }

    #endregion

    #region Operations

    internal override void ReadFrom( byte[] bytes, int index, int length )
    {
        // The first byte is the count: with bytes [3, a, b, c] at index, the three bytes a, b and
        // c are cloned.
        _grpprl_len = bytes[index];
        index ++;
        Sprms.RawClone(bytes, index, _grpprl_len);
    }

    internal override int WriteTo( byte[] bytes, int index )
    {
        if( bytes == null )
            throw new ArgumentNullException();

        // The length is cast to a byte. For example, 4 sprm bytes written at index 10 need
        // bytes.Length of at least 15 (10 + 4 + 1).
        byte grpprlLength = (byte)Store.ToBytesLength();
        if (index < 0 || (index + grpprlLength + 1) > bytes.Length)
            throw new ArgumentOutOfRangeException();

        // The length prefix is written first, and the index then advances so that the sprms follow
        // it directly.
        bytes[index ++] = grpprlLength;
        if (Store != null)
            Store.RawCopyTo(bytes, index);

        // Returns the total number of bytes written, prefix included.
        return 1 + grpprlLength;
    }

    /// <summary>
    /// Writes the length byte and the sprms to the stream.
    /// </summary>
    internal int Serialize(BinaryWriter writer, Stream stream, int length)
    {
        if (writer == null)
            throw new ArgumentNullException();

        // The length argument includes the prefix byte: a length of 7 writes a prefix of 6 and
        // passes 6 to ToStream.
        byte grpprlLength = (byte)(length - 1);
        writer.Write(grpprlLength);

        if (Store != null)
        {
            Store.ToStream(writer, stream, grpprlLength);
        }

        // Returns the byte count derived from the length argument rather than from the
        // collection's own size.
        return 1 + grpprlLength;
    }

    /// <summary>
    /// Gets a value indicating whether the collection holds any sprms.
    /// </summary>
    internal bool HasSprms()
    {
        // Tests Store directly, so calling this does not create an empty collection.
        if (Store == null || Store.Count <= 0)
            return false;

        return true;
    }

    #endregion

    /// <summary>
    /// Compares every sprm of this collection with the same sprm of another one, then compares the typed settings.
    /// </summary>
    /// <param name="sprm">Sprms to compare.</param>
    /// <returns>Returns true if the sprms sets are the same; otherwise returns false</returns>
    public bool CompareSprms(SprmCollection2 sprm)
    {
        // Because result starts false, an empty collection on this side returns false without
        // reaching InternalCompare.
        bool result = false;

        foreach (WordSprm thisSprm in Sprms)
        {
            ushort code = thisSprm.GetRawValue();
            SprmCompareType compareType;

            // Each listed code decides how its operand is read for comparison; any code that is
            // not listed falls back to a byte-by-byte comparison.
            switch (code)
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
                    compareType = SprmCompareType.Boolean;
                    break;
                case 10764:
                case 10814:
                case 10818:
                case 10824:
                    compareType = SprmCompareType.ByteValue;
                    break;
                case 18527:
                case 18534:
                case 18541:
                case 18542:
                case 18547:
                case 18548:
                case 19009:
                case 34880:
                    compareType = SprmCompareType.ShortValue;
                    break;
                case 18501:
                case 18992:
                case 19011:
                case 19023:
                case 19024:
                case 19025:
                case 19038:
                    compareType = SprmCompareType.UShortValue;
                    break;
                case 26759:
                case 27139:
                    compareType = SprmCompareType.IntValue;
                    break;
                case 18514:
                case 26736:
                    compareType = SprmCompareType.UIntValue;
                    break;
                default:
                    compareType = SprmCompareType.ByteArray;
                    break;
            }

            // A code missing from the other collection counts as a mismatch. Sprms present only on
            // the other side are caught later by the ByteSize and Count checks.
            if (!sprm.Sprms.Contains(code))
                result = false;
            else
                result = Compare(thisSprm, sprm.Sprms[code], compareType);

            if (!result)
                break;
        }

        if (!result)
            return false;

        // Reached only when every sprm on this side matched its counterpart.
        return InternalCompare(sprm);
    }

    /// <summary>
    /// Compares the typed views one by one and returns at the first difference. Absent codes read
    /// as their fallbacks, so a missing sprm equals one stored at its fallback value.
    /// </summary>
    private bool InternalCompare(SprmCollection2 sprm)
    {
        if (this.Flag2101 != sprm.Flag2101)
            return false;

        if (this.Value18992 != sprm.Value18992)
            return false;

        if (this.ColorValue != sprm.ColorValue)
            return false;

        if (this.ReservedFlagB != sprm.ReservedFlagB)
            return false;

        if (this.Value19023 != sprm.Value19023)
            return false;

        if (this.Value10818 != sprm.Value10818)
            return false;

        if (this.Value19024 != sprm.Value19024)
            return false;

        if (this.Value19025 != sprm.Value19025)
            return false;

        if (this.Value19011 != sprm.Value19011)
            return false;

        if (this.ReservedFlagC != sprm.ReservedFlagC)
            return false;

        if (this.Flag2102 != sprm.Flag2102)
            return false;

        // ByteSize and Count detect extra sprms on the other side that the loop in CompareSprms
        // never visits.
        if (this.ByteSize != sprm.ByteSize)
            return false;

        if (this.Count != sprm.Count)
            return false;

        if (this.Flag2104 != sprm.Flag2104)
            return false;

        if (this.Flag2105 != sprm.Flag2105)
            return false;

        if (this.ReservedFlagA != sprm.ReservedFlagA)
            return false;

        if (this.Flag2103 != sprm.Flag2103)
            return false;

        if (this.Value10814 != sprm.Value10814)
            return false;

        return true;
    }

    #region Help Methods

    /// <summary>
    /// Reads both operands in the width and signedness named by the compare kind and tests them for
    /// equality.
    /// </summary>
    private bool Compare(WordSprm val1, WordSprm val2, SprmCompareType eSprmCompareType)
    {
        int i = 0;
        switch (eSprmCompareType)
        {
            case SprmCompareType.Boolean:
                {
                    // Boolean sprms match when both operands agree on truth, whatever their raw
                    // bytes are.
                    if (val1.IsOperandTrue() != val2.IsOperandTrue())
                        return false;

                    return true;
                }
            case SprmCompareType.ByteArray:
                {
                    // Compares the operands position by position over the first operand's length
                    // and returns true on reaching its end.
                    for (; i < val1.GetOperandBytes().Length; i++)
                        if (val1.GetOperandBytes()[i] != val2.GetOperandBytes()[i])
                            return false;

                    return true;
                }
            case SprmCompareType.ByteValue:
                {
                    if (val1.GetOperandByte() == val2.GetOperandByte())
                        return true;
                    return false;
                }
            case SprmCompareType.IntValue:
                {
                    if (val1.GetOperandInt32() == val2.GetOperandInt32())
                        return true;

                    return false;
                }
            case SprmCompareType.ShortValue:
                {
                    if (val1.GetOperandInt16() == val2.GetOperandInt16())
                        return true;
                    return false;
                }
            case SprmCompareType.UIntValue:
                {
                    if (val1.GetOperandUInt32() == val2.GetOperandUInt32())
                        return true;
                    return false;
                }
            case SprmCompareType.UShortValue:
                {
                    if (val1.GetOperandUInt16() == val2.GetOperandUInt16())
                        return true;
                    return false;
                }
            default:
                // Any compare kind not handled above counts as a mismatch.
                return false;
        }
    }

    #endregion
}
