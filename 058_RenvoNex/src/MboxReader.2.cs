/*
 * Splits an mbox-style stream into messages, one per call, using separator lines that start with
 * FromPrefix and contain a date matching DatePattern. Each call reads line by line, skips lines
 * before the first separator, copies the body lines into a buffer and stops at the next separator.
 * It then rewinds the stream to the start of that separator so the following call begins there,
 * and turns the buffered bytes into an EmailMessage in Eml format.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Text.RegularExpressions;
using System.Text;

internal sealed class MboxReader : MessageReaderBase
{
    private static readonly byte[] FromPrefix = {
        0x46,
        0x72,
        0x6f,
        0x6d,
        0x20
    };

    private static readonly string DatePattern = "(Sun|Mon|Tue|Wed|Thu|Fri|Sat)\\x20(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)\\x20(\\d|\\x20)\\d\\x20\\d\\d:\\d\\d:\\d\\d\\x20\\d\\d\\d\\d";

    public MboxReader(Stream stream, bool flag) : base(stream, flag)
    {
    }

    public MboxReader(string path, bool flag) : base(path, flag)
    {
    }

    public override EmailMessage __n5feceb66ffc86f38d952786c()
    {
        byte[] line;
        long linePosition = 0;
        bool inMessage = false;

        using (MemoryStream buffer = new MemoryStream())
        {
            // linePosition always holds the offset where the current line began, which is what the
            // rewind below needs.
            while ((line = ReadLine(ktm())) != null)
            {
                bool isSeparator = StartsWith(line, FromPrefix) && IsDateLine(line);

                if (isSeparator)
                {
                    inMessage = true;
                    // A separator that follows buffered content ends this message; rewinding means
                    // the next call sees the separator again.
                    if (buffer.Length > 0)
                    {
                        ktm().Position = linePosition;
                        break;
                    }
                }

                if (inMessage && !isSeparator)
                {
                    buffer.Write(line, 0, line.Length);
                    // ReadLine drops the LF, so it is written back; a CR before it stays inside
                    // the line.
                    buffer.WriteByte(10);
                }

                linePosition = ktm().Position;
            }

            if (buffer.Length > 0)
            {
                return EmailMessage.Save(buffer, MessageFormat.Eml());
            }
        }

        return null;
    }

    private static bool IsDateLine(byte[] line)
    {
        if (line == null)
        {
            return false;
        }

        // The pattern is not anchored, so the date may appear anywhere after the prefix.
        return Regex.IsMatch(Encoding.ASCII.GetString(line), DatePattern);
    }

    private static byte[] ReadLine(Stream stream)
    {
        List<byte> bytes = new List<byte>(100);

        int value;
        while ((value = stream.ReadByte()) != -1)
        {
            if (value == 10)
            {
                break;
            }

            bytes.Add((byte)value);
        }

        // Null only at end of stream with nothing read; a final line without LF is still returned,
        // and an empty line yields an empty array.
        if (value == -1 && bytes.Count <= 0)
        {
            return null;
        }

        return bytes.ToArray();
    }

    private static bool StartsWith(byte[] data, byte[] prefix)
    {
        if (data == null || data.Length < prefix.Length)
        {
            return false;
        }

        for (int i = 0; i < prefix.Length; i++)
        {
            if (data[i] != prefix[i])
            {
                return false;
            }
        }

        return true;
    }
}
