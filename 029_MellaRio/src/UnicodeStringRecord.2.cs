/*
 * Encodes a string as record 133. Data starts with a one-byte length and a flag byte, followed by
 * the text either as UTF-16 (flag 1) or as one byte per character (flag 0). WriteTo emits the tag,
 * size, a zero int, the type short and then Data.
 */
using System;
using System.Text;

internal class UnicodeStringRecord : PacketBase
{
    private int reserved;
    private short type;

    internal UnicodeStringRecord(short type, string text, RecordContext context)
    {
        Tag(133);
        reserved = 0;
        this.type = type;
        this.context = context;

        byte[] str = System.Text.Encoding.Unicode.GetBytes(text);
        if (TextExistence(str))
        {
            Data = new byte[2 * text.Length + 2];
            // The length is kept only in its low byte, so lengths above 255 wrap.
            Data[0] = (byte)text.Length;
            Data[1] = 1;
            Array.Copy(str, 0, Data, 2, str.Length);

            // The constant 8 counts the 4-byte reserved int, the 2-byte type and Data's two prefix
            // bytes; a two-character string stored in one-byte form gives 8 + 2 = 10.
            Size((short)(8 + 2 * text.Length));
            return;
        }

        Data = new byte[text.Length + 2];
        Data[0] = (byte)text.Length;
        byte[] formulaString = new byte[text.Length];
        Data[1] = 0;
        for (int j = 0; j < formulaString.Length; j++)
        {
            // Encoding.Unicode is little-endian, so the even byte is each character's low byte,
            // and TextExistence has already ruled out any character above 127.
            formulaString[j] = str[2 * j];
        }

        Array.Copy(formulaString, 0, Data, 2, formulaString.Length);

        Size((short)(8 + text.Length));
    }

    private bool TextExistence(byte[] str)
    {
        bool textexist = false;

        for (int i = 0; i < str.Length; i++)
        {
            if (i % 2 == 0)
            {
                if (str[i] > 127)
                {
                    textexist = true;
                    break;
                }
            }
            else
            {
                if (str[i] != 0)
                {
                    textexist = true;
                    break;
                }
            }
        }

        return textexist;
    }

    internal override void WriteTo(BinaryStreamWriter writer)
    {
        writer.Write(Tag());
        writer.Write(Size());
        writer.Write(reserved);
        writer.Write(type);
        writer.Write(Data);
    }
}
