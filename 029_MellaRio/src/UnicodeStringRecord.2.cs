using System;
using System.Text;

internal class UnicodeStringRecord : PacketBase
{
    private int reserved;
    private short type;

    internal UnicodeStringRecord(short type, string text, RecordContext context)
    {
        RecordID = 133;
        reserved = 0;
        this.type = type;
        Context = context;

        byte[] str = System.Text.Encoding.Unicode.GetBytes(text);
        if (TextExistence(str))
        {
            DataArray = new byte[2 * text.Length + 2];
            DataArray[0] = (byte)text.Length;
            DataArray[1] = 1;
            Array.Copy(str, 0, DataArray, 2, str.Length);

            RecordLength = (short)(8 + 2 * text.Length);
            return;
        }

        DataArray = new byte[text.Length + 2];
        DataArray[0] = (byte)text.Length;
        byte[] formulaString = new byte[text.Length];
        DataArray[1] = 0;
        for (int j = 0; j < formulaString.Length; j++)
        {
            formulaString[j] = str[2 * j];
        }

        Array.Copy(formulaString, 0, DataArray, 2, formulaString.Length);

        RecordLength = (short)(8 + text.Length);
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
        writer.Write(RecordID);
        writer.Write(RecordLength);
        writer.Write(reserved);
        writer.Write(type);
        writer.Write(DataArray);
    }
}
