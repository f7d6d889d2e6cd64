/*
 * Stores one number in the 32-bit RK form. In that form bit 0 asks for division by 100 and bit 1
 * marks the upper 30 bits as a signed integer; otherwise those bits are the top of a 64-bit
 * pattern whose low 34 bits are zero. The raw bits live in lvf, and lvg and lvh cache the two
 * flags, which every setter of lvf recomputes. The Value getter decodes through the flags.
 * EncodeRk and the static decoders convert without an instance.
 */
using System;

[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)]
internal partial class RkNumberRecord : ChartCoordinateRecordBase, IBiffRecord2, IValueHolder
{
    /// <summary>
    /// Gets or sets 32-bit signed integer value.
    /// </summary>
    public int RkBits
    {
        get
        {
            return this.lvf;
        }
        set
        {
            this.lvf = value;
            // The flags come from the low two bits, so the Value getter, which reads lvg and lvh
            // rather than lvf, agrees with the new bits.
            this.lvg = ((value & 1) == 1);
            this.lvh = ((value & 2) == 2);
        }
    }
    /// <summary>
    /// Gets or sets number value.
    /// </summary>
    public double Value
    {
        get
        {
            // The arithmetic shift drops both flag bits and keeps the sign. For example, lvf 22
            // (binary 10110) gives 5, returned as 5.0 when the integer flag is set.
            long value = this.lvf >> 2;
            double number;
            // In double form the 30 bits are shifted left by 34, back to the top of a 64-bit
            // pattern with zeros below.
            if (this.IsInteger)
                number = value;
            else
                number = Convert.ToDouble(DoubleBits.anex(value << 0x22));
            if (this.DivideBy100)
                return number / 100.0;
            return number;
        }
        set
        {
            this.StoreValue(value);
        }
    }
    public override int MinimumRecordSize => GetRecordSize();
    /// <summary>
    /// Gets size of data.
    /// </summary>
    public int GetRecordSize()
    {
        return 10;
    }
    public override int ShortValue
    {
        get
        {
            return 10;
        }
    }
    public override int MaximumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return 10;
    }
    /// <summary>
    /// Gets or sets a value indicating whether the number is stored as an integer.
    /// </summary>
    /// <value><c>true</c> if the number is stored as an integer; otherwise, <c>false</c>.</value>
    public bool IsInteger
    {
        get
        {
            return this.lvh;
        }
        set
        {
            // Changing a flag leaves lvf as it is; SaveState merges the flag into the bits later.
            this.lvh = value;
        }
    }
    /// <summary>
    /// Gets a value indicating whether [number is divided by 100].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [number is divided by 100]; otherwise, <c>false</c>.
    /// </value>
    public bool DivideBy100
    {
        get
        {
            return this.lvg;
        }
        set
        {
            this.lvg = value;
        }
    }
    public RkNumberRecord()
        : base()
    {
    }
    /// <summary>
    /// Parses stream.
    /// </summary>
    /// <param name="provider">Data reader/writer.</param>
    /// <param name="offset">Stream offset.</param>
    /// <param name="version">Excel version owner of stream.</param>
    protected override void ReadExtraData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        this.lvf = provider.ReadInt32(offset);
        this.lvh = provider.ReadBit(offset, 0x01);
        this.lvg = provider.ReadBit(offset, 0);
    }
    /// <summary>
    /// Saves data to stream.
    /// </summary>
    /// <param name="provider">Data reader/writer.</param>
    /// <param name="offset">Offset in stream.</param>
    /// <param name="version">Excel version.</param>
    protected override void WriteExtraData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // The flags are written after the whole word at the same offset, so they are the last
        // write there.
        provider.WriteInt32(offset, this.lvf);
        provider.WriteBit(offset, this.lvh, 0x01);
        provider.WriteBit(offset, this.lvg, 0);
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        int num = 10;
        if (version != MellaRio.ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }
    public void SetValueFromString(string value)
    {
        double number;
        // A null provider means the current culture's number format applies. Text that fails to
        // parse leaves the stored value unchanged.
        if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out number))
        {
            this.StoreValue(number);
        }
    }
    public void StoreValue(double number)
    {
        // EncodeRk returns int.MaxValue when it finds no RK form. That value has both low bits
        // set, so both flags become true.
        this.lvf = EncodeRk(number);
        this.lvg = ((lvf & 1) == 1);
        this.lvh = ((lvf & 2) == 2);
    }
    public void LoadBits(int value)
    {
        this.lvf = value;
        this.lvg = ((lvf & 1) == 1);
        this.lvh = ((lvf & 2) == 2);
    }
    public void Restore(MulRkRecord.RkEntry cell)
    {
        this.shortValue = cell.XfIndex;
        this.lvf = cell.RkValue;
        this.lvh = ((lvf & 2) == 2);
        this.lvg = ((lvf & 1) == 1);
    }
    public MulRkRecord.RkEntry SaveState()
    {
        // The flags are OR-ed into lvf itself, so a true flag always reaches the saved bits. A
        // false flag does not clear a bit that is already set.
        if (this.lvg)
        {
            this.lvf |= 0x01;
        }
        if (this.lvh)
        {
            this.lvf |= 0x02;
        }
        return new MulRkRecord.RkEntry(shortValue, this.lvf);
    }
    /// <summary>
    /// Converts a string to the RK value.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int ParseToRkBits(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x2c2c\x2d76\x2e7c\x2da2\x2e6e\x2da7\x2e6e\x2e7d\x2dab\x2e68\x2da0\x2da8\x2e69\x2dab\x2da0\x2dac\x2da1\x2e67\x2d76", 5));
        }
        double number;
        if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out number))
        {
            return (EncodeRk(number));
        }
        return int.MaxValue;
    }
    public static int EncodeRk(double number)
    {
        if ((number > 536870912.0) || (number < -536870912.0))
        {
            return int.MaxValue;
        }
        int value = 0;
        bool isDouble = true;
        long num = DoubleBits.anex(number);
        // The mask covers the low 34 bits. When all of them are zero, the top 30 bits hold the
        // whole 64-bit value, which is then stored in double form with both flags clear.
        if ((num & 0x3ffffffffL) == 0)
        {
            value = ToRkBits(num, false);
            isDouble = false;
        }
        if (isDouble)
        {
            // Only positive whole numbers take the integer form. For example, 7 gives 7 << 2 | 2 =
            // 30; zero and negatives fall through to the scaled tests.
            int num3 = (int)Math.Round(number, 0);
            if ((number - num3) == 0.0 && num3 > 0 && num3 <= 0x3fffffff)
            {
                value = num3 << 2;
                value |= 2;
                isDouble = false;
            }
        }
        if (isDouble)
        {
            // number is scaled in place, so the following tests work on the value times 100. A
            // match here sets bit 0 through ToRkBits.
            number = number * 100.0;
            num = DoubleBits.anex(number);
            if ((num & 0x3ffffffffL) == 0)
            {
                value = ToRkBits(num, true);
                isDouble = false;
            }
        }
        if (isDouble)
        {
            int num4 = (int)Math.Round(number, 0);
            if ((number - num4) == 0.0 && num4 > 0 && num4 <= 0x3fffffff)
            {
                value = num4 << 2;
                value |= 3;
            }
        }
        if (!isDouble)
        {
            return value;
        }
        return int.MaxValue;
    }
    /// <summary>
    /// Returns double value from RK value.
    /// </summary>
    /// <param name="value">RK value.</param>
    /// <returns>Double value.</returns>
    public static double DecodeRkBits(int value)
    {
        bool isDivideBy100 = (value & 1) > 0;
        bool isInt = (value & 2) > 0;
        double result;
        long value2 = value >> 2;
        if (isInt)
            result = value2;
        else
            result = Convert.ToDouble(DoubleBits.anex(value2 << 2 << 32));
        if (isDivideBy100)
            result = result / 100.0;
        return result;
    }
    private static int ToRkBits(long bits, bool divideBy100)
    {
        // Keeps the high 32 bits. The caller's 34-bit test makes their two low bits zero, so bit 1
        // stays clear for the double form and bit 0 is free for the divide flag.
        int num = (int)(bits >> 0x20);
        if (divideBy100)
        {
            num |= 0x01;
        }
        return num;
    }
    /// <summary>
    /// Returns double value from RK value.
    /// </summary>
    /// <param name="value">RK value.</param>
    /// <returns>Double value.</returns>
    public static double DecodeRk(int value)
    {
        double result;
        if ((value & 2) > 0)
        {
            int num = value >> 2;
            result = num;
        }
        else
        {
            if (UnitConverter.tci())
                result = ConvertIntDoubleToDouble(value);
            else
                result = ConvertBaseIntToDouble(value);
        }
        if ((value & 1) > 0)
            result /= 100.0;
        return result;
    }
    private unsafe static double ConvertIntDoubleToDouble(int value)
    {
        double data = 0;
        // The masked word fills bytes 4 to 7 and bytes 0 to 3 are zero. On a little-endian layout,
        // 0x3FF00000 therefore becomes the pattern 0x3FF0000000000000, which is 1.0.
        byte* bufferPointer = (byte*)&data;
        *((int*)(bufferPointer + 4)) = (int)(value & 0xfffffffc);
        *((int*)bufferPointer) = 0;

        return data;
    }
    private static double ConvertBaseIntToDouble(int value)
    {
        byte[] buffer = new byte[8];
        // int & 0xfffffffc is computed as long, so GetBytes returns eight bytes. Only the first
        // four are copied; on a little-endian platform they hold the masked word.
        byte[] valueBytes = BitConverter.GetBytes(value & 0xfffffffc);
        Buffer.BlockCopy(valueBytes, 0, buffer, 4, 4);
        return BitConverter.ToDouble(buffer, 0);
    }
    public static int ReadRkBits(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // Skips 10 bytes, plus 4 for versions other than Version97to2003, as GetStoreSize counts
        // them. For example, offset 0 reads at 10 or at 14.
        offset += 10;
        if (version != MellaRio.ExcelVersion.Version97to2003)
        {
            offset += 0x04;
        }
        return provider.ReadInt32(offset);
    }
    /// <summary>
    /// returns double value of the number.
    /// </summary>
    public double DoubleValue
    {
        get
        {
            return this.Value;
        }
    }
    /// <summary>
    /// Gets the object.
    /// </summary>
    public object GetObjectValue()
    {
        return this.Value;
    }
    public void SetObjectValue(object value)
    {
        // The unboxing cast succeeds only for a boxed double; a boxed int throws
        // InvalidCastException.
        this.Value = ((double)(value));
    }
}
