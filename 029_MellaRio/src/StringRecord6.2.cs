/*
 * Builds and reads a string record tagged 0x041E whose payload is a 2-byte index, a 2-byte
 * character count, a 1-byte encoding flag and then the text. SetContent escapes the given format
 * string and lays out that payload in UTF-16. Text and Index cache their values and decode them
 * from the payload only when the cache is unset, so they also work on a record filled from raw
 * data. CopyFrom carries both caches along with the base state.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringRecord6 : PacketBase
{

    private string Str;
    internal bool isFlagged;
    private int index = -1;

    internal StringRecord6()
    {
        Tag(0x041E);
    }

    internal void SetContent(string val, ushort idx)
    {
        Str = EscapeFormat(val);
        index = idx;

        // The payload is 5 header bytes plus 2 bytes per UTF-16 character, so "0.0" gives 3 * 2 +
        // 5 = 11.
        Size((short)(Str.Length * 2 + 5));
        data = new byte[Size()];
        // This two-array overload copies the index into offset 0.
        Array.Copy(BitConverter.GetBytes(idx), data, 2);
        Array.Copy(BitConverter.GetBytes((ushort)Str.Length), 0, data, 2, 2);
        // Flag 1 marks the text as UTF-16, and Text checks this byte to choose how to decode.
        data[4] = 1;
        Array.Copy(System.Text.Encoding.Unicode.GetBytes(Str), 0, data, 5, Size() - 5);
    }

    /// <summary>
    /// Text inside double quotes and the character after a backslash are copied unchanged. A slash
    /// gets a backslash in front when it is first or last, or when it is not followed by P or p and
    /// not preceded by one of m, y, M, Y, d, D, ? or a backslash. So "0/0" becomes "0\/0", while
    /// "mm/dd" keeps its slash.
    /// </summary>
    private string EscapeFormat(string format)
    {
        StringBuilder builder = new StringBuilder();
        int i = 0;
        while (i < format.Length)
        {
            char current = format[i];
            if (current == '"')
            {
                builder.Append(format[i]);
                i++;
                while (i < format.Length)
                {
                    builder.Append(format[i]);
                    // The closing quote is appended before the break, and the outer i++ then steps
                    // past it. An unclosed quote copies the rest of the string.
                    if (format[i] == '"') break;
                    i++;
                }
            }
            else if (current == '/')
            {
                bool escape;
                if (i == 0 || i == format.Length - 1)
                {
                    escape = true;
                }
                else
                {
                    char next = format[i + 1];
                    char previous = format[i - 1];
                    escape = next != 'P' && next != 'p' && "myMYdD?\\".IndexOf(previous) < 0;
                }
                if (escape) builder.Append('\\');
                builder.Append(format[i]);
            }
            else if (current == '\\')
            {
                builder.Append(format[i]);
                i++;
                builder.Append(format[i]);
            }
            else
            {
                builder.Append(format[i]);
            }
            i++;
        }
        return builder.ToString();
    }

    internal string Text
    {
        get
        {
            if (Str == null || Str == "")
            {
                if (data == null || data.Length <= 0) return "";
                // A zero flag means one byte per character. Each byte becomes the low byte of a
                // UTF-16 pair, so 3 text bytes give a 6-byte temp buffer.
                if (data[4] != 0)
                {
                    Str = Encoding.Unicode.GetString(data, 5, data.Length - 5);
                }
                else
                {
                    byte[] temp = new byte[2 * data.Length - 10];
                    for (int j = 0; j < (data.Length - 5); j++)
                    {
                        temp[2 * j] = data[j + 5];
                    }
                    Str = Encoding.Unicode.GetString(temp);
                }
                // Text that was just decoded is returned as is, and the replacement below applies
                // only when Str was already set.
                return Str;
            }
            return Str.Replace(RecordTableEnumerator.replacestring[1], "\'\'");
        }
    }

    internal int Index
    {
        get
        {
            // index starts at -1, so any cached value of 0 or more is returned without reading
            // data.
            if (index >= 0) return index;
            if (data == null || data.Length <= 0) return 0;
            index = BitConverter.ToUInt16(data, 0);
            return index;
        }
        set
        {
            // With no payload the setter does nothing, and the cached index is left unchanged.
            if (data == null || data.Length <= 0) return;
            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, 0, 2);
            index = (ushort)value;
        }
    }

    internal void CopyFrom(StringRecord6 iTMD)
    {
        base.CopyFrom(iTMD);
        Str = iTMD.Str;
        index = iTMD.index;
    }
}
