/*
 * Reads and writes fixed-size numbers and length-prefixed strings on a stream, using BitConverter
 * in the platform's byte order. Every string record starts with a 4-byte Int32 character count.
 * ReadAnsiString and ReadUnicodeString read that count through ReadInt32 and check it with
 * CheckAvailable against the bytes left when the stream can seek. Unicode records are zero-padded
 * so the record ends on a 4-byte boundary, and ReadUnicodeString skips that padding by moving
 * Position. TrimEndZero strips one trailing zero character on read.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

static partial class BinaryStreamHelper
{
    /// <summary>
    /// Byte widths of each encoded value; a buffer passed to a Read method must hold at least the
    /// matching count.
    /// </summary>
    public const int IntSize = 4;
    private const int ShortSize = 2;
    private const int DoubleSize = 8;

    /// <summary>
    ///  Reads Int16 value from specified stream.
    /// </summary>
    public static short ReadInt16(Stream stream, byte[] buffer)
    {
        // A single Read must return both bytes; any shorter result, including end of stream,
        // throws instead of decoding stale buffer contents.
        if (stream.Read(buffer, 0, ShortSize) != ShortSize)
            throw new System.Exception(BookmarkStart.b("邂⩔⁖Ⳙ⃚Ⰼ䎞呠偢䆤䎦在兪䦬偮㈰堲琴呶圸卺◼֒\ud5a6⏶կ℺捼䅾שַѱ˳⣵ѷԹٻ፽ŝ码吃녅㭇㉉❋\u0b8d椏\u1292匓\u0895⭗啙捛ܝ\u557fྡᕣ擥㑧ө燫㹭㕯ⱱ희△墵䥷璹\uf61b\u0add嚟弡乣碥㕧℩儫坭ˏ簱嶳峵⑷❹⵻㥽㥿妡䩃底函昆爈漊䩌䭎吐ⱒ灔䵖䉘䡚䑜↞妠⡢朤澦⵨ㅪ㭬爮ⅰ\u1ab2撴⹶䭸噺妼袾璀䍂䑄瑆柈䉊ᙌⱎዐ⡒怔扖橘⁚メⅠ栢䥤䉦橨⍪氬㭮ℰ噲嵴帶㵸㹺挼⡾㍀琂汄呆\ue48e兊⑌呎㕐㡒旔⑖⍘帚㵜怞啠⡢散朦\u1de8呪㽬ة", 8));

        return BitConverter.ToInt16(buffer, 0);
    }

    /// <summary>
    ///  Reads Int32 value from specified stream.
    /// </summary>
    public static int ReadInt32(Stream stream, byte[] buffer)
    {
        // Same all-or-nothing rule for four bytes; both string readers use this to get their
        // length prefix.
        if (stream.Read(buffer, 0, IntSize) != IntSize)
            throw new Exception(BookmarkStart.b("邂⩔⁖Ⳙ⃚Ⰼ圞䢠䎢䊤堦\ueaa8呪◬ۮ෰\u05b2५䥶⍸䩺༼䥾ಀ吂⍄䩆呈䥊㙌䡎䩐園圔䥖墘\u138a傜䩞嵠䊢圤嵦堨只嵬堮印圲串却制噸䊺嵼䩾厀吂也⥆ᵈ\u08ca啌后嵐堒湴哖ᄘ唚\u135c嵞啀偢卤卦২⹪圬凮䍰冲៴其呸场兼堾‱吃dz⹇㝉㱋㍍㵏㑑⥓⁕⽗✙㑛ᥝ㝟⍡ả⍥⁧㙩⍫ḭ㭯Ῑᑳ㭵∷㵹△㹽㹿䅁⹂啄傆䌈☊㕌➎呐−呔㍖∘濚㑜⑞Čጠἢᔤἦ㑨ę", 3));

        return BitConverter.ToInt32(buffer, 0);

    }
    /// <summary>
    ///  Reads Double value from specified stream.
    /// </summary>
    public static double ReadDouble(Stream stream, byte[] buffer)
    {
        if (stream.Read(buffer, 0, DoubleSize) != DoubleSize)
            throw new Exception(BookmarkStart.b("邂⩔⁖Ⳙ⃚Ⰼ圞䢠䎢䊤堦\ueaa8呪◬ۮ෰\u05b2५䥶⍸䩺༼䬾ܠ倂Ⅴ堆倈㹊㕌㙎\u0b8a㝐☒へぜ⅞圠扢潤嬦⹨呪㉬㉮换ੵ\u0a77匹ध嵻ⅽൿ协任人䆔䦖䢘噚䦜圞䢠兢葤䦦喀嵂彄嶆倈汊䒌噎ऐ઒噔慖倘嵚匜丞埠䆢孤䪦嶨巪ῬὮⱰ嵲䊴倶傸堺ῼ㱾倀㱂㩄㉆けč啊⡌炎㱐䭒嶔източник↖ठഘ䭚堜䭞噠Ĥ䩦䭨奪౬嶮源østċ", 12));

        return BitConverter.ToDouble(buffer, 0);
    }



    /// <summary>
    ///  Writes Int16 value to this stream.
    /// </summary>
    public static int WriteInt16(Stream stream, short value)
    {
        byte[] arrData = BitConverter.GetBytes(value);

        // Returns the byte count written so callers can add it to a running position.
        stream.Write(arrData, 0, ShortSize);
        return ShortSize;
    }

    /// <summary>
    /// Writes Int32 value to this stream
    /// </summary>
    public static int WriteInt32(Stream stream, int value)
    {
        byte[] a = BitConverter.GetBytes(value);

        stream.Write(a, 0, IntSize);
        return IntSize;
    }

    /// <summary>
    /// Writes Double value to this stream.
    /// </summary>
    public static int WriteDouble(Stream stream, double value)
    {
        byte[] a = BitConverter.GetBytes(value);

        stream.Write(a, 0, 8);
        return 8;
    }

    /// <summary>
    /// Reads an ANSI-encoding string from the current stream.
    /// </summary>
    public static String ReadAnsiString(Stream stream, int charCount)
    {
        byte[] lengthBytes = new byte[IntSize];
        int length = BinaryStreamHelper.ReadInt32(stream, lengthBytes);
        // Rejects a negative length, and on a seekable stream one larger than what remains, before
        // the buffer is allocated.
        CheckAvailable(stream, length);

        byte[] bytes = new byte[length];
        if (stream.Read(bytes, 0, length) != length)
            throw new System.IO.IOException();

        // Count bytes up to the terminating zero.
        int count = 0;
        // Stops at the first zero byte and uses its index as the character count; e.g. bytes 41 42
        // 00 give charCount 2. With no zero byte, the charCount argument is kept.
        for (int i = 0; i < bytes.Length; i++)
        {
            if (bytes[i] == 0)
            {
                charCount = count;
                break;
            }

            count++;
        }

        Encoding ascii = Encoding.Default;
        String result = ascii.GetString(bytes, 0, charCount);
        return TrimEndZero(result);
    }
    private static void CheckAvailable(Stream stream, int length)
    {
        // Non-seekable streams only get the negative check; a short read there is caught by the
        // Read comparison that follows.
        if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
            throw new System.IO.IOException();
    }

    private static string TrimEndZero(string text)
    {
        // Removes at most one trailing '\0' character; null and empty strings pass through
        // unchanged.
        if (text != null)
        {
            int length = text.Length;
            if ((length > 0) && (text[length - 1] == 0))
            {
                text = text.Substring(0, length - 1);
            }
        }
        return text;
    }

    /// <summary>
    ///  Reads an Unicode-encoding string from the current stream.
    /// </summary>
    public static String ReadUnicodeString(Stream stream, int charCount)
    {
        byte[] lengthBytes = new byte[IntSize];
        int length = BinaryStreamHelper.ReadInt32(stream, lengthBytes);
        // The prefix counts UTF-16 characters; capping at int.MaxValue / 2 keeps the doubling to a
        // byte count from overflowing.
        if (length < 0 || length > int.MaxValue / 2)
            throw new System.IO.IOException();
        length *= 2;
        CheckAvailable(stream, length);

        byte[] bytes = new byte[length];
        if (stream.Read(bytes, 0, length) != length)
            throw new System.IO.IOException();

        // Skips the zero padding the writer adds: e.g. 3 characters give 6 bytes, 6 % 4 = 2, so
        // Position moves 2 bytes; a multiple of 4 gives align 4 and nothing is skipped. This needs
        // a seekable stream.
        int align = 4 - length % 4;
        if (align != 4)
            stream.Position += align;

        Encoding unicode = Encoding.Unicode;
        
        String result = unicode.GetString(bytes, 0, length);
        result = TrimEndZero(result);
        return result;
    }

    /// <summary>
    /// Writes string to the write stream at the current position in ANSI format.
    /// </summary>
    public static int WriteAnsiString(Stream stream, String value)
    {
        return WriteEncodedString(stream, value, Encoding.Default, false);
    }

    /// <summary>
    ///  Writes string to the write stream at the current position in Unicode format.
    /// </summary>
    public static int WriteUnicodeString(Stream stream, String value)
    {
        return WriteEncodedString(stream, value, Encoding.Unicode, true);
    }


    /// <summary>
    /// Writes string to the write stream at the current position.
    /// </summary>
    public static int WriteEncodedString(Stream stream, String value, Encoding encoding, bool pad = false)
    {
        // Null or empty input, and input not ending in '\0', get a suffix from BookmarkStart.b
        // appended before encoding, so the prefix and bytes below cover the extended text.
        if(string.IsNullOrEmpty(value))
            value += BookmarkStart.b("幏族易⎕㳗㹙䍛嵝妟⭡ᥣ㝥㱧\u2029㭫㥭㡯塱ᩳ᥵ⱷ᩹ᵻ横⅟ᅡㅣ㝥", 17);
        else if (value[value.Length - 1] != 0)
            value += BookmarkStart.b("幏族易⎕㳗㹙䍛嵝妟⭡\u1de3ḥ⭧㝩⹫㝭㥯㿱㵳ổ⑷㥶◸ᅺ㱼㝾", 17);

        byte[] arrStrData = encoding.GetBytes(value);
        int length = arrStrData.Length;
        // The prefix holds the character count, not the byte count; ReadUnicodeString doubles it
        // back to bytes.
        int count = value.Length;

        byte[] lengthBytes = BitConverter.GetBytes(count);
        // Write length of string.
        stream.Write(lengthBytes, 0, lengthBytes.Length);
        // Write string value.
        stream.Write(arrStrData, 0, length);

        int paddingBytes = 0;
        if (pad)
        {
            // Zero-fills the encoded bytes up to a multiple of 4; e.g. 10 bytes gives 2 padding
            // bytes, while 8 gives 4, which is skipped.
            paddingBytes = 4 - length % 4;
            if (paddingBytes < 4)
            {
                byte[] arr = new byte[paddingBytes];
                stream.Write(arr, 0, arr.Length);
            }
        }
        // The returned size counts the prefix and string bytes but not the padding.
        return BinaryStreamHelper.IntSize + length;
    }
    public static void PadToFourByteBoundary(Stream stream, ref int position)
    {
        // mod is computed once from the starting position, so the loop writes 4 - mod zero bytes
        // and advances position with each one; e.g. position 6 gives mod 2, two zeros, and
        // position 8. An already aligned position returns at once.
        int mod = position % 4;
        int columnNum = 0;
        while (true)
        {
            if (mod == 0)
                return;

            int alignment = 4 - mod;
            if (columnNum >= alignment)
                break;

            stream.WriteByte(0);
            columnNum++;
            position = position + 1;
        }
    }
}
