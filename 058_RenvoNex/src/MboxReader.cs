/// <summary>
/// Splits an mbox-style stream into messages, one per ReadMessage call. Each call reads lines until
/// it finds a separator line, copies the lines that follow into a memory buffer, and stops at the
/// next separator. It then rewinds the stream to that separator, so the next call starts there. A
/// non-empty buffer is parsed in the MHT format, and null means no message data remained.
/// </summary>
internal sealed class MboxReader : MailStoreReader {
    private static readonly string FromLinePattern =
        "(Sun|Mon|Tue|Wed|Thu|Fri|Sat)\x20(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)\x20(\\d|\x20)\\d\x20\\d\\d:\\d\\d:\\d\\d\x20\\d\\d\\d\\d";

    public MboxReader(System.IO.Stream stream, bool flag)
        : base(stream, flag) {
    }
    public MboxReader(string path, bool flag)
        : base(path, flag) {
    }

    public override MailMessage2 ReadMessage() {
        byte[] line;
        // Holds the stream offset just after the last line read, so a rewind lands at the start of
        // the separator line.
        long position = 0;
        bool inMessage = false;

        using (System.IO.Stream buffer = new System.IO.MemoryStream()) {
            while ((line = ReadLine(GetStream())) != null) {
                if (StartsWith(line, FromPrefix) && IsFromLine(line)) {
                    inMessage = true;
                    if (buffer.Length > 0) {
                        // Without this rewind, the next call would start inside the following
                        // message with inMessage false and would skip that message entirely.
                        GetStream().Position = position;
                        break;
                    }
                }
                else if (inMessage) {
                    buffer.Write(line, 0, line.Length);
                }
                position = GetStream().Position;
            }

            if (buffer.Length > 0) {
                return MailMessage2.LoadFromStreamWithFormat(buffer, MessageFormat.GetMht());
            }
        }

        return null;
    }

    private static bool IsFromLine(byte[] line) {
        if (line == null)
            return false;
        // The date stamp may appear anywhere in the line. It needs a weekday, a month, a day
        // padded with a space or a digit, hh:mm:ss and a four-digit year.
        return System.Text.RegularExpressions.Regex.IsMatch(System.Text.Encoding.ASCII.GetString(line), FromLinePattern);
    }

    private static byte[] ReadLine(System.IO.Stream stream) {
        int value;

        var bytes = new System.Collections.Generic.List<byte>(100);

        // Reads one byte at a time up to and including the line feed (10), so each line keeps its
        // terminator. A last line with no terminator is still returned.
        while ((value = stream.ReadByte()) != -1) {
            bytes.Add((byte)value);
            if (value == 10) {
                break;
            }
        }

        if (bytes.Count > 0) {
            return bytes.ToArray();
        }

        return null;
    }

    private static readonly byte[] FromPrefix = { 70, 114, 111, 109, 32 };

    private static bool StartsWith(byte[] data, byte[] prefix) {
        if (data == null) {
            return false;
        }

        if (data.Length < prefix.Length) {
            return false;
        }

        for (int index = 0; index < prefix.Length; index++) {
            if (data[index] != prefix[index]) {
                return false;
            }
        }

        return true;
    }
}
