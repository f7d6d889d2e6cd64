using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal class PasswordEncoding {
    /// <summary>
    /// Only an IOException with this HRESULT is retried in ReadWithRetry; any other is wrapped and
    /// thrown.
    /// </summary>
    private const uint LockViolationHResult = 0x80070021;

    private static readonly Encoding WriteEncoding = Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", 15));

    private static readonly Encoding ReadEncoding = Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", 15));

    private static readonly Random Rng = new Random();

    private PasswordEncoding() {
    }

    /// <summary>
    /// A name starting with the first marker loses its first two characters, then a plain
    /// replacement and a regex replacement run in that order; CleanEntryPath repeats these steps
    /// with its own strings.
    /// </summary>
    internal static string CleanEntryName(string name) {
        int key = 19;
        if (name.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            name = name.Substring(2);
        }

        name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", key));
        name = regex.Replace(name, LanvoDex.Actions.PdfNamedAction.b("", key));
        return name;
    }

    internal static string CleanEntryPath(string path) {
        int key = 9;
        if (path.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            path = path.Substring(2);
        }

        path = path.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", key));
        path = regex.Replace(path, LanvoDex.Actions.PdfNamedAction.b("", key));
        return path;
    }

    /// <summary>
    /// Null and empty input come back unchanged; otherwise a letter-colon-backslash prefix is
    /// dropped and backslashes become slashes, so "C:\dir\a.txt" gives "dir/a.txt" but
    /// "C:dir\a.txt" gives "C:dir/a.txt".
    /// </summary>
    public static string NormalizeSlashes(string path) {
        if (path == null) {
            return path;
        }

        if (path.Length == 0) {
            return path;
        }

        if (path.Length < 2) {
            return path.Replace('\\', '/');
        }

        string result;
        if (path[1] == ':' && path.Length > 2 && path[2] == '\\') {
            result = path.Substring(3);
        } else {
            result = path;
        }

        return result.Replace('\\', '/');
    }

    internal static byte[] EncodeText(string text, Encoding encoding) {
        byte[] bytes = encoding.GetBytes(text);
        return bytes;
    }

    internal static byte[] EncodeText(string text) {
        return EncodeText(text, WriteEncoding);
    }

    internal static string DecodeText(byte[] data) {
        return DecodeText(data, ReadEncoding);
    }

    internal static string DecodeText(byte[] data, Encoding encoding) {
        string result = encoding.GetString(data, 0, data.Length);
        return result;
    }

    /// <summary>
    /// Swallows the short-read exception and returns 0, so a candidate near the end of the stream
    /// fails the comparison in FindSignature instead of ending the scan with an error.
    /// </summary>
    internal static int TryReadInt32(Stream stream) {
        int key = 15;
        int result = 0;
        try {
            result = ReadInt32(stream, LanvoDex.Actions.PdfNamedAction.b("", key));
        } catch (ParseException3) {
        }

        return result;
    }

    internal static int ReadInt32(Stream stream) {
        int key = 5;
        return ReadInt32(stream, LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Assembles four bytes least significant first, so 01 02 03 04 gives 0x04030201. A single Read
    /// must return all four; fewer throws, formatted with the position after the partial read.
    /// </summary>
    private static int ReadInt32(Stream stream, string errorFormat) {
        byte[] buffer = new byte[4];
        int read = stream.Read(buffer, 0, buffer.Length);
        if (read != buffer.Length) {
            throw new ParseException3(string.Format(errorFormat, stream.Position));
        }

        int result = ((buffer[3] * 256 + buffer[2]) * 256 + buffer[1]) * 256 + buffer[0];
        return result;
    }

    /// <summary>
    /// Scans forward from the current position for the little-endian form of signature. On a match
    /// the stream is left just past it and the offset from the start is returned: starting at 100
    /// with the match at 130 ends at 134, and 134 - 100 - 4 = 30. When data runs out, the start
    /// position is restored and -1 returned.
    /// </summary>
    protected internal static long FindSignature(Stream stream, int signature) {
        long start = stream.Position;
        int bufferSize = 65536;
        byte[] signatureBytes = new byte[4];
        // Splits signature most significant byte first, with masks 0xFF0000 and 0xFF00; only
        // signatureBytes[3], the low byte, is searched for, as it comes first on disk.
        signatureBytes[0] = (byte)(signature >> 24);
        signatureBytes[1] = (byte)((signature & 16711680) >> 16);
        signatureBytes[2] = (byte)((signature & 65280) >> 8);
        signatureBytes[3] = (byte)(signature & 255);
        byte[] buffer = new byte[bufferSize];
        bool found = false;
        long resumePosition = 0L;
        do {
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read == 0) {
                break;
            }

            for (int i = 0; i < read; i++) {
                if (buffer[i] != signatureBytes[3]) {
                    continue;
                }

                resumePosition = stream.Position;
                // i - read is zero or negative, moving back from the end of the chunk to the
                // candidate; with read 65536 and i 10 that is -65526.
                stream.Seek((long)(i - read), SeekOrigin.Current);
                int value = TryReadInt32(stream);
                found = value == signature;
                if (found) {
                    break;
                }

                stream.Seek(resumePosition, SeekOrigin.Begin);
            }
        } while (!found);

        if (!found) {
            stream.Seek(start, SeekOrigin.Begin);
            return -1L;
        }

        long result = stream.Position - start - 4L;
        return result;
    }

    internal static DateTime NormalizeDateTime(DateTime value) {
        return value;
    }

    internal static DateTime ValidateDateTime(DateTime value) {
        return value;
    }

    /// <summary>
    /// High 16 bits hold year since 1980 (bits 9-15), month (5-8) and day (0-4); low 16 bits hold
    /// hour (11-15), minute (5-10) and seconds halved (0-4). Both 0 and 0xFFFF map to the fixed
    /// value returned here.
    /// </summary>
    internal static DateTime FromDosDateTime(int packedValue) {
        int key = 5;
        if (packedValue == 65535 || packedValue == 0) {
            return new DateTime(1995, 1, 1, 0, 0, 0, 0);
        }

        short time = (short)(packedValue & 65535);
        short date = (short)((packedValue & 4294901760L) >> 16);
        int year = 1980 + ((date & 65024) >> 9);
        int month = (date & 480) >> 5;
        int day = date & 31;
        int hour = (time & 63488) >> 11;
        int minute = (time & 2016) >> 5;
        int second = (time & 31) * 2;

        // Overflows roll upward: time word 0x7BBE gives hour 15, minute 29 and second field 30,
        // i.e. 60 seconds, which becomes minute 30, second 0; after these steps only day and month
        // can still be invalid.
        if (second >= 60) {
            minute++;
            second = 0;
        }

        if (minute >= 60) {
            hour++;
            minute = 0;
        }

        if (hour >= 24) {
            day++;
            hour = 0;
        }

        DateTime result = DateTime.Now;
        bool created = false;
        try {
            result = new DateTime(year, month, day, hour, minute, second, 0);
            created = true;
        } catch (ArgumentOutOfRangeException) {
            if (year == 1980 && month == 0 && day == 0) {
                try {
                    result = new DateTime(1980, 1, 1, hour, minute, second, 0);
                    created = true;
                } catch (ArgumentOutOfRangeException) {
                    try {
                        result = new DateTime(1980, 1, 1, 0, 0, 0, 0);
                        created = true;
                    } catch (ArgumentOutOfRangeException) {
                    }
                }
            } else {
                // Clamps each field into a range valid in every month: year 1980-2030, month 1-12,
                // day 1-28, so day 30 of month 2 becomes day 28.
                try {
                    while (year < 1980) {
                        year++;
                    }

                    while (year > 2030) {
                        year--;
                    }

                    while (month < 1) {
                        month++;
                    }

                    while (month > 12) {
                        month--;
                    }

                    while (day < 1) {
                        day++;
                    }

                    while (day > 28) {
                        day--;
                    }

                    while (minute < 0) {
                        minute++;
                    }

                    while (minute > 59) {
                        minute--;
                    }

                    while (second < 0) {
                        second++;
                    }

                    while (second > 59) {
                        second--;
                    }

                    result = new DateTime(year, month, day, hour, minute, second, 0);
                    created = true;
                } catch (ArgumentOutOfRangeException) {
                }
            }
        }

        if (created) {
            return result;
        }

        string details = string.Format(LanvoDex.Actions.PdfNamedAction.b("", key),
                                       new object[] {year, month, day, hour, minute, second});
        throw new AppException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), details));
    }

    /// <summary>
    /// Converts to local time, then packs into the layout FromDosDateTime reads; each field is
    /// masked to its width and seconds are halved, so 59 seconds is stored as 29 and reads back as
    /// 58.
    /// </summary>
    internal static int ToDosDateTime(DateTime value) {
        value = value.ToLocalTime();
        value = ValidateDateTime(value);
        ushort date = (ushort)(value.Day & 31 | value.Month << 5 & 480 | value.Year - 1980 << 9 & 65024);
        ushort time = (ushort)(value.Second / 2 & 31 | value.Minute << 5 & 2016 | value.Hour << 11 & 63488);
        int result = date << 16 | time;
        return result;
    }

    /// <summary>
    /// Puts eight random lowercase letters (97 is 'a') between fixed prefix and suffix strings and
    /// draws again until no file of that name exists.
    /// </summary>
    public static string GenerateTempFileName() {
        int key = 9;
        string result;
        do {
            result = LanvoDex.Actions.PdfNamedAction.b("", key) + GenerateRandomString(8, 97) +
                     LanvoDex.Actions.PdfNamedAction.b("", key);
        } while (File.Exists(result));
        return result;
    }

    private static string GenerateRandomString(int length, int firstLetter) {
        bool randomCase = firstLetter == 0;
        char[] chars = new char[length];
        for (int i = 0; i < length; i++) {
            if (randomCase) {
                firstLetter = Rng.Next(2) == 0 ? 65 : 97;
            }

            chars[i] = RandomLetter(firstLetter);
        }

        return new string(chars);
    }

    private static char RandomLetter(int firstLetter) {
        return (char)(Rng.Next(26) + firstLetter);
    }

    /// <summary>
    /// Returns the result of one successful Read. An IOException propagates unchanged if the
    /// permission check reports restriction, is wrapped with name if its HRESULT differs, and
    /// otherwise waits 250 + retries * 550 ms before reading again: 800 ms first, 5750 ms tenth,
    /// 32.75 s in total; the eleventh failure is wrapped with name and offset.
    /// </summary>
    internal static int ReadWithRetry(Stream stream, byte[] buffer, int offset, int count, string name) {
        int key = 7;
        int result = 0;
        bool done = false;
        int retries = 0;
        while (!done) {
            try {
                result = stream.Read(buffer, offset, count);
                done = true;
            } catch (IOException ex) {
                SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnobveRo);
                if (!permission.IsUnrestricted()) {
                    throw;
                }

                uint hresult = GetHResult(ex);
                if (hresult != LockViolationHResult) {
                    throw new IOException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), name), ex);
                }

                retries++;
                if (retries > 10) {
                    throw new IOException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), name, offset), ex);
                }

                Thread.Sleep(250 + retries * 550);
            }
        }

        return result;
    }

    private static uint GetHResult(Exception exception) {
        return (uint)Marshal.GetHRForException(exception);
    }
}
