using System;
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential), CLSCompliant(false)]
internal abstract class BinaryRecord2
{
#if BINARYRECORD2_INSTANCE_UNUSED // the record half (constructors, Size over the data source, Write/Read/Flush) is reached by nothing built: nothing derives from BinaryRecord2 (built callers use its static helpers only); its source type BinaryRecord (BinaryRecord.3) goes out with it and BufferHelper is declared nowhere
    // 构造函数
    internal BinaryRecord2() { }
    internal BinaryRecord2(byte[] data) { this.Write(data); }
    internal BinaryRecord2(byte[] data, int offset) { this.Write(data, offset); }
    internal BinaryRecord2(byte[] data, int offset, int count) { this.Write(data, offset, count); }
    internal BinaryRecord2(Stream stream, int count) { this.Read(stream, count); }

    // 数据源的大小（没有数据源时为0）
    internal virtual int Size { get { BinaryRecord source = GetSource; return source == null ? 0 : source.Size; } }
    protected virtual BinaryRecord GetSource { get { throw new Exception("MustImplement"); } }
#endif

    // 位宽常量定义
    private const int c_ARGB_Color = 8;
    private const int c_System_Color = 0x10;
    private const int c_Blank = 0x20;
    internal static readonly int[] ColorPalette;

    static BinaryRecord2()
    {
        //获取颜色的值
        ColorPalette = new int[] {
            0, -16777216, -16776961, -16711681, -16744448, -65281,
            -65536, -256, -1, -16777077, -16741493, -16751616,
            -7667573, -7667712, -256, -5658199, -2894893 };
    }

    // 根据颜色获取颜色值
    internal static int FindColorIndex(System.Drawing.Color color)
    {
        int result = 0;
        //遍历所有颜色
        for (int i = 0; i < ColorPalette.Length; i++)
        {
            //取出每一种内置颜色，与传入的颜色进行比较
            if (System.Drawing.Color.FromArgb(ColorPalette[i]) == color)
            {
                result = i;//如果颜色相同，则返回
                break;
            }
        }
        return result;
    }

    // 检查指定位是否为1
    internal static bool IsBitSet(byte value, int bit)
    {
        if (bit < 0 || bit >= 8)
            throw new ArgumentOutOfRangeException("index", bit, "index");
        return IsBitSet((int)value, bit);
    }

    // 检查指定位是否为1（最高位即符号位）
    internal static bool IsBitSet(short value, int bit)
    {
        if (bit < 0 || bit >= 16)
            throw new ArgumentOutOfRangeException("index", bit, "index");
        if (bit == 15)
            return value < 0;
        return IsBitSet((int)value, bit);
    }

    // 检查指定位是否为1（最高位即符号位）
    internal static bool IsBitSet(int value, int bit)
    {
        if (bit < 0 || bit >= 32)
            throw new ArgumentOutOfRangeException("index", bit, "index");
        if (bit == 31)
            return value < 0;
        return (value & 1 << bit) != 0;
    }

    // 按掩码取出并右移
    internal static int ExtractBits(int value, int mask, int count)
    {
        return (value & mask) >> count;
    }

    // 按掩码取出并右移
    internal static uint ExtractBits(uint value, int mask, int start)
    {
        return (uint)((value & mask) >> start);
    }

    // 用新值替换掩码所覆盖的位
    internal static int ReplaceBits(int value, int mask, int newvalue)
    {
        value &= ~mask;
        value += newvalue & mask;
        return value;
    }

    // 将新值左移后替换掩码所覆盖的位
    internal static int ReplaceShiftedBits(int value, int mask, int count, int newvalue)
    {
        value &= ~mask;
        value += (newvalue << count) & mask;
        return value;
    }

    // 用新值替换掩码所覆盖的位（无符号4字节整数）
    internal static uint ReplaceBits(uint value, int mask, int newvalue)
    {
        value &= (uint)~mask;
        value += (uint)(newvalue & mask);
        return value;
    }

    // 检查指定位是否为1（无符号4字节整数）
    internal static bool IsBitSet(uint value, int bit)
    {
        if (bit < 0 || bit > 32)
            throw new ArgumentOutOfRangeException("index", "index");
        return (value & 1 << bit) != 0L;
    }

    // 设置或清除指定位（最高位按符号处理）
    internal static int SetBitFlag(int value, int bit, bool flag)
    {
        if (bit < 0 || bit >= 32)
            throw new ArgumentOutOfRangeException("index", bit, "index");
        if (bit == 31)
        {
            value = Math.Abs(value);
            if (!flag)
                value = -value;
            return value;
        }
        if (!flag)
            value &= ~(1 << bit);
        else
            value |= 1 << bit;
        return value;
    }

    // 设置或清除指定位（无符号4字节整数）
    internal static uint SetBitFlag(uint value, int bit, bool flag)
    {
        if (bit < 0 || bit >= 32)
            throw new ArgumentOutOfRangeException("index", "index");
        if (!flag)
            value &= ~(1u << bit);
        else
            value |= 1u << bit;
        return value;
    }

    // 从流中读取unsigned short整数
    internal static ushort ReadUInt16(Stream stream)
    {
        byte[] buffer = new byte[2];
        //读取流中指定字符长度的字符
        int num = stream.Read(buffer, 0, 2);
        //如果返回值与要求的值不同，则说明读取的字符串不对，抛出异常
        if (num != 2)
            throw new InsufficientBytesException();
        //创建对应类型的字符
        return BitConverter.ToUInt16(buffer, 0);
    }

    // 从流中读取unsigned int整数
    internal static uint ReadUInt32(Stream stream)
    {
        byte[] buffer = new byte[4];
        //读取流中指定字符长度的字符
        int num = stream.Read(buffer, 0, 4);
        //如果返回值与要求的值不同，则说明读取的字符串不对，抛出异常
        if (num != 4)
            throw new InsufficientBytesException();
        //创建对应类型的字符
        return BitConverter.ToUInt32(buffer, 0);
    }

    // 从流中读取int16整数
    internal static short ReadInt16(Stream stream)
    {
        byte[] buffer = new byte[2];
        //读取流中指定字符长度的字符
        int num = stream.Read(buffer, 0, 2);
        //如果返回值与要求的值不同，则说明读取的字符串不对，抛出异常
        if (num != 2)
            throw new InsufficientBytesException();
        //创建对应类型的字符
        return BitConverter.ToInt16(buffer, 0);
    }

    // 从流中读取int32整数整数
    internal static int ReadInt32(Stream stream)
    {
        byte[] buffer = new byte[4];
        //读取流中指定字符长度的字符
        int num = stream.Read(buffer, 0, 4);
        //如果返回值与要求的值不同，则说明读取的字符串不对，抛出异常
        if (num != 4)
            throw new InsufficientBytesException();
        //创建对应类型的字符
        return BitConverter.ToInt32(buffer, 0);
    }

    //UInt16.FromArray 从指定的unsigned byte数组生成一个16位无符号整数
    internal static ushort ReadUInt16(byte[] array, int start_index)
    {
        if (array == null)
            throw new ArgumentNullException(nameof(array));
        if (start_index < 0 || start_index > array.Length - 2)
            throw new ArgumentOutOfRangeException(nameof(start_index), nameof(start_index));
        return BitConverter.ToUInt16(array, start_index);
    }

    // 从指定的unsigned byte数组中生成一个16位无符号整数
    internal static ushort ReadUInt16(byte[] array, ref int start_index)
    {
        ushort num = ReadUInt16(array, start_index);
        start_index += 2;
        return num;
    }

    // 从流崾中获取字符串
    internal static string ReadString(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));
        ushort num1 = ReadUInt16(stream);//获取字符串的长度
        int count = num1 * 2;//转成字节大小
        int num2;//返回给流的字符的实际大小
        byte[] numArray;
        if (count + stream.Position <= stream.Length)
        {
            numArray = new byte[count];//创建字节数组
            num2 = stream.Read(numArray, 0, count);//读取流中的字符
            if (num2 != count)
                throw new Exception();
            return System.Text.Encoding.Unicode.GetString(numArray);//将流中的所有字符转成字符串
        }
        else
        {
            return string.Empty;
        }
    }

    // 将字符串写入流
    internal static void WriteString(Stream stream, string value)
    {
        //验证流是否有效
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));
        //将字符串写入流
        WriteUInt16(stream, (ushort)(System.Text.Encoding.Unicode.GetByteCount(value) / 2));
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    // 从byte类型数组中获取字符串
    internal static string ReadString(byte[] bytes, int start_index)
    {
        if (bytes == null)
            throw new ArgumentNullException(nameof(bytes));
        if (start_index < 0 || start_index > bytes.Length - 2)
            throw new ArgumentOutOfRangeException(nameof(start_index), nameof(start_index));
        //首先，认定数组中前2个字节为字节长度
        ushort num1 = ReadUInt16(bytes, start_index);
        start_index += 2;
        int count = num1;
        //最后，根据字节长度，从byte类型数组中提出字符串，并返回
        return System.Text.Encoding.Unicode.GetString(bytes, start_index, count);
    }

    // 从byte类型数组中获取字符串
    internal static string ReadString(byte[] bytes, int start_index, ushort character_count)
    {
        if (bytes == null)
            throw new ArgumentNullException(nameof(bytes));
        if (start_index < 0 || start_index > bytes.Length - 2)
            throw new ArgumentOutOfRangeException(nameof(start_index), nameof(start_index));
        return System.Text.Encoding.Unicode.GetString(bytes, start_index, character_count);
    }

    // 从byte类型数组中获取以两个0字节结束的字符串
    internal static string ReadString(byte[] bytes, int position, out int next_position)
    {
        int index;//查找结束符的索引

        byte num2 = bytes[position];
        //用result来放置提取的字符串
        string result = string.Empty;
        //跳过长度字段
        position += 2;
        //获取下一个字符的位置（下一个位置等于：本次字符的起始位置+本次字符的长度）
        next_position = position + num2 * 2;
        if (num2 != 0)
        {
            result = System.Text.Encoding.Unicode.GetString(bytes, position, num2 * 2);
        }
        index = next_position;
        while (index < bytes.Length - 1)
        {
            if (bytes[index] == 0 && bytes[index + 1] == 0)
            {
                next_position = next_position + 2;
                return result;
            }
            ++index;
        }
        throw new Exception();
    }

    // 从指定字符串获取byte类型数组
    internal static byte[] EncodeString(string value)
    {
        //首先，获取字符长度并写入byte类型数组（固定取1个byte）
        byte[] bytes = new byte[value.Length * 2 + 4];
        bytes[0] = (byte)value.Length;
        //然后，将实际的字符串写入byte类型数组
        System.Text.Encoding.Unicode.GetBytes(value.ToCharArray(), 0, value.Length, bytes, 2);
        return bytes;
    }

    // 所有写入字符的方法
    internal static void WriteUInt16(byte[] array, ushort value, ref int start_index)
    {
        start_index = CopyBytesTo(array, System.BitConverter.GetBytes(value), start_index);
    }

    internal static void WriteUInt32(byte[] array, uint value, ref int start_index)
    {
        start_index = CopyBytesTo(array, System.BitConverter.GetBytes(value), start_index);
    }

    internal static void WriteUInt32(Stream stream, uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteInt32(Stream stream, int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteInt16(Stream stream, short value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteUInt16(Stream stream, ushort value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteString(byte[] array, string value, ref int start_index)
    {
        System.Text.Encoding unicode = System.Text.Encoding.Unicode;
        start_index = CopyBytesTo(array, unicode.GetBytes(value), start_index);
    }

    internal static int CopyBytesTo(byte[] array, byte[] buffer, int start_index)
    {
        if (array == null)
            throw new ArgumentNullException(nameof(array));
        if (start_index < 0 || start_index > array.Length - 2)
            throw new ArgumentOutOfRangeException(nameof(start_index), nameof(start_index));
        buffer.CopyTo(array, start_index);
        return start_index + buffer.Length;
    }

    // 从指定的流中，取出指定字节长度的字符串
    internal byte[] ReadBytes(Stream stream, int bytes_count)
    {
        byte[] buffer = new byte[bytes_count];
        //读取流中指定字符长度的字符
        int num = stream.Read(buffer, 0, bytes_count);
        //如果返回值与要求的值不同，则说明读取的字符串不对，抛出异常
        if (num != bytes_count)
            throw new InsufficientBytesException();
        return buffer;
    }

#if BINARYRECORD2_INSTANCE_UNUSED
    // 将数组中的数据写进数据源对象中
    internal virtual void Write(byte[] array)
    {
        Write(array, 0);
    }

    internal virtual void Write(byte[] array, int offset)
    {
        Write(array, offset, array.Length - offset);
    }

    //参数1为：要写进数据源对象中的数组
    //参数2为：要写入的数据在这个数组中开始索引值
    //参数3为：要写入的数据的长度
    internal virtual void Write(byte[] array, int offset, int count)
    {
        BinaryRecord source = GetSource;//获取数据源对象
        if (source == null)
            throw new ArgumentNullException("source");
        //指定的数组不能为空值
        if (array == null)
            throw new ArgumentNullException(nameof(array));
        //数组元素的索引不能是负值
        if (offset < 0)
            throw new ArgumentOutOfRangeException(nameof(offset));
        //数组元素的长度不能小于0
        if (count < 0)
            throw new ArgumentOutOfRangeException(nameof(count));
        //要写入的数据不能超过数组大小
        if (offset + count > array.Length)
            throw new ArgumentOutOfRangeException(nameof(offset));

        BufferHelper.Instance().Initialize(array, offset, count, (object)source);
    }

    // 从指定的流中，取出指定字节长度的数据并写进数据源对象
    internal virtual void Read(Stream stream, int count)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));
        if (count >= 0)
        {
            byte[] array = new byte[count];
            int num = stream.Read(array, 0, count);
            //返回值与count不相同则抛出异常，返回值代表实际读取的大小，count代表要求的大小
            if (num != count)
                throw new Exception();
            Write(array, 0, count);
        }
        else//否则count不满足条件，抛出异常
            throw new ArgumentOutOfRangeException(nameof(count));
    }

    // 将数据源对象中的数据写入数组，返回写入的大小
    internal virtual int Read(byte[] buffer, int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(nameof(buffer));
        if (offset < 0 || offset > buffer.Length)
            throw new ArgumentOutOfRangeException(nameof(offset));
        int count = buffer.Length - offset;
        BinaryRecord source = GetSource;
        if (source == null)
            throw new ArgumentNullException("source");
        BufferHelper.Instance().Serialize((object)source, buffer, offset, count);
        return count;
    }

    // 将数据源对象中的数据序列化到流中,返回值是写入的长度
    internal virtual int Write(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));
        int count = Size;//数据源对象的大小
        if (count < 0)
            throw new ArgumentOutOfRangeException("Size");
        byte[] buffer = new byte[count];//定义一个和数据大小相同的数组
        Read(buffer, 0);//获取数据源中的数据
        stream.Write(buffer, 0, count);//将数组中的数据写入流中
        return count;
    }

    internal virtual void Flush()
    {
    }
#endif
}
