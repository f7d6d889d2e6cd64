/*
 * Holds a number format string and its index as a record constructed with 1054. Its payload is a
 * two-byte index, a two-byte character count, an encoding flag byte, and then the text. Assign
 * escapes the format and builds the payload. Text and Index return cached values when they are
 * set, and otherwise decode and cache them from the payload, so a record filled only through its
 * bytes still reads back.
 */
using System;
using System.Text;

internal class StringRecord3 :PacketBase
{
    private string text;
    private int index = -1;
    internal bool isEnabled = false;

    internal StringRecord3()
    {
        ftx((short) 1054 );
    }
    internal void Assign( string value, ushort recordIndex)
    {
        text = EscapeFormat(value);
        index = recordIndex;

        // The payload needs five header bytes plus two per UTF-16 character, so an escaped "0.0"
        // gives 11 bytes.
        ftt((short) ( text.Length * 2 + 5 ) );
        ftp = new byte[(int) fts()];        
        // This overload copies the first two bytes of the index to offset 0.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort) recordIndex ), (System.Array)ftp, 2);        
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((short) text.Length ), 0, (System.Array)ftp, 2, 2);
        // A flag of 1 marks the text as UTF-16. The Text getter decodes one byte per character
        // when the flag is 0.
        ftp[4] = 1;               
        System.Array.Copy((System.Array)System.Text.Encoding.Unicode.GetBytes(text), 0, (System.Array)ftp, 5, fts() - 5);
    }
    /// <summary>
    /// Quoted runs are copied verbatim up to and including the closing quote, or to the end if the
    /// quote is unclosed. A backslash is copied together with the character after it. A slash gains
    /// a backslash unless it sits between characters and either follows ?, \, d, m or y in either
    /// case, or precedes P or p. So "0/0" becomes "0\/0" while "d/m" stays, and a slash at the
    /// first or last position is always escaped.
    /// </summary>
    private string EscapeFormat( string format)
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
                    if (format[i] == '"')
                        break;
                    i++;
                }
            }
            else if (current == '/')
            {
                bool keepAsIs = false;
                if (i != 0 && i != format.Length - 1)
                {
                    char next = format[i + 1];
                    char previous = format[i - 1];
                    keepAsIs = next == 'P' || next == 'p'
                        || previous == '?' || previous == 'D' || previous == 'M' || previous == 'Y'
                        || previous == '\\' || previous == 'd' || previous == 'm' || previous == 'y';
                }
                if (!keepAsIs)
                    builder.Append('\\');
                builder.Append(format[i]);
            }
            else if (current == '\\')
            {
                builder.Append(format[i]);
                i++;
                builder.Append(format[i]);
            }
            else
                builder.Append(format[i]);
            i++;
        }
        return builder.ToString();
    }
    internal string Text
    {
        get
        {
            // Only a cached text has each carriage return replaced by two double quotes. Text
            // decoded from the payload is returned as is.
            if (text != null && text != "")
                return text.Replace("\r", "\"\"");
            if (ftp == null || ftp.Length <= 0)
                return "";
            if (ftp[4] != 0)
            {
                text = System.Text.Encoding.Unicode.GetString(ftp, 5, ftp.Length - 5);
            }
            else
            {
                // Each payload byte becomes the low byte of a UTF-16 character whose high byte
                // stays zero, so a 5-byte text area yields 5 characters.
                byte[] wideBytes = new byte[2 * ftp.Length - 10];
                for (int i = 0; i < ftp.Length - 5; i++)
                {                    
                    wideBytes[2 * i] = ftp[i + 5];
                }
                text = System.Text.Encoding.Unicode.GetString(wideBytes);
            }
            return text;
        }
    }
    internal int Index
    {
        get                                          
        {
            // A cached index from Assign or an earlier read wins over the payload. Without a
            // payload the getter returns 0.
            if (index >= 0)
                return index;
            if (ftp == null || ftp.Length <= 0)
                return 0;
            index = System.BitConverter.ToUInt16(ftp, 0);           
            return index;
        }
        // The setter changes only the payload bytes, not the cached index field that the getter
        // checks first.
        set
        {
            if (ftp == null || ftp.Length <= 0)
                return;
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort) value), 0, (System.Array)ftp, 0, 2);
        }
    }
    /// <summary>
    /// isEnabled is not copied. The payload comes across through ftx(other), and the cached text
    /// and index are copied directly.
    /// </summary>
    internal void CopyFrom( StringRecord3 other)
    {
        ftx( other);
        text = other.text;
        index = other.index;
    }
}
