/*
 * Reads and writes a hyperlink-style record. Each record is a 16-byte class id, a version number
 * of 2 and a flags word, followed by optional strings whose presence each flag bit signals. Read
 * wraps ReadContent and then moves the stream to the entry's start plus izi(). ReadContent chooses
 * how to read the target by comparing a 16-byte id against the static tables, then hands off to
 * ReadNullTerminated or ReadFileMonikerPath. Write emits the same layout and back-patches the
 * flags word. The four-argument constructor serializes once through CalculateSize to pass the byte
 * count to izj.
 */
using System;
using System.Text;

using System.IO;

internal class CodeEntry : SerializableEntry
{
    /// <summary>
    /// Holds the moniker target string; description holds the HasLocation string and comment holds
    /// the HasFrameName string, whatever their names suggest.
    /// </summary>
    private string name;
    private string description;
    private string comment;

    /// <summary>
    /// Filled once in the static constructor; hyperlinkClsid opens every written entry, and the
    /// other two decide how a binary moniker target is read.
    /// </summary>
    private static byte[] hyperlinkClsid;
    private static byte[] urlMonikerClsid;
    private static byte[] fileMonikerClsid;

    internal CodeEntry(int offset, int index) : base(offset, index)
    {
    }
    /// <summary>
    /// Initializes a new instance of the hyperlink structure.
    /// </summary>
    /// <param name="offset">The offset where this structure starts.</param>
    /// <param name="name">The target address of the hyperlink.</param>
    /// <param name="description">The location inside the target.</param>
    /// <param name="comment">The target frame name.</param>
    internal CodeEntry(int offset, string name,
      string description, string comment)
        : base(offset, 0)
    {
        this.name = name;
        this.description = description;
        this.comment = comment;
        // izj receives the byte length produced by serializing the fields just assigned, so the
        // fields must be set before this call.
        izj(CalculateSize());
    }
    private int CalculateSize()
    {
        // Runs Write against a scratch memory stream that starts at 0, so the final position
        // equals the bytes written: 16 + 4 + 4 = 24 when no string passes IsNonEmptyString.
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            Write(writer);
            return (int)stream.Position;
        }
    }
    /// <summary>
    /// Reads this structure from a specified file stream.
    /// </summary>
    /// <param name="os">The file stream to read from.</param>
    internal override void Read(BinaryReader os)
    {
        // The start is captured before parsing so the finally block can jump to start plus izi()
        // however much ReadContent consumed.
        int bookStartPos = (int)os.BaseStream.Position;
        try
        {
            ReadContent(os);
        }
        finally
        {
            // Runs even when ReadContent returns early or throws on an unknown moniker, so the
            // caller's stream stays aligned on the next entry.
            int endPos = bookStartPos + izi();
            os.BaseStream.Position = endPos;
        }
    }
    private void ReadContent(BinaryReader os)
    {
        byte[] guid;
        // With izi() equal to zero nothing is read, and Read leaves the position where it started.
        if (izi() == 0)
            return;

        // The leading 16-byte class id is skipped without being checked.
        os.ReadBytes(16);
        int version = os.ReadInt32();
        if (version != 2)
            return;

        PropertyFlags properties = (PropertyFlags)os.ReadInt32();
        // Fields must be consumed in this flag order to stay aligned; the display-name string is
        // read only to advance the stream, and its value is dropped.
        if ((properties & PropertyFlags.HasDisplayName) != 0)
            StringReader.acvd(os);
        if ((properties & PropertyFlags.HasFrameName) != 0)
            comment = StringReader.acvd(os);
        if ((properties & PropertyFlags.HasMoniker) != 0)
        {
            // A string-saved moniker goes straight into name; otherwise a 16-byte class id follows
            // and selects the format.
            if ((properties & PropertyFlags.MonikerSavedAsString) != 0)
            {
                name = StringReader.acvd(os);
            }
            else
            {
                guid = os.ReadBytes(16);
                if (CryptoUtil.den(guid, urlMonikerClsid))
                {
                    name = ReadNullTerminated(os);
                }
                else if (CryptoUtil.den(guid, fileMonikerClsid))
                {
                    name = ReadFileMonikerPath(os);
                }
                else
                {
                    // An unrecognised class id raises InvalidOperationException carrying the id
                    // formatted as a Guid.
                    string exceptionMsg = WelriTec.BookmarkStart.b("u?{~{g{r?z{~{g{r?w{|?{x?s?p?x{~{g{r?u{x{g{r{",
                                        1);
                    Guid guidName = new Guid(guid);
                    throw new InvalidOperationException(String.Format(exceptionMsg, guidName.ToString()));
                }
            }
        }
        if ((properties & PropertyFlags.HasLocation) != 0)
            description = StringReader.acvd(os);
        // The trailing 16-byte guid and 8-byte creation time are skipped, not stored.
        if ((properties & PropertyFlags.HasGuid) != 0)
            os.ReadBytes(16);
        if ((properties & PropertyFlags.HasCreationTime) != 0)
            os.ReadBytes(8);
    }
    private static String ReadNullTerminated(BinaryReader br)
    {
        String nameTemp = StringReader.acvc(br);
        // Cuts at the first NUL character, so "abc\0xyz" yields "abc"; with no NUL the whole
        // string is returned.
        int p = nameTemp.IndexOf('\x0000');
        if (p >= 0)
            return nameTemp.Substring(0, p);
        else
            return nameTemp;
    }
    private static String ReadFileMonikerPath(BinaryReader br)
    {
        // After a 16-bit field, the acuz string is kept as a fallback, then two 16-bit fields and
        // five 32-bit fields are skipped.
        String nameNormal = "";
        br.ReadUInt16();
        nameNormal = StringReader.acuz(br);
        br.ReadUInt16();
        br.ReadUInt16();
        int stringCounter = 0;
        while (true)
        {
            if (stringCounter >= 5)
                break;
            br.ReadInt32();
            stringCounter++;
        }
        // A positive size means a byte count, a 16-bit field and that many bytes decoded as UTF-16
        // follow and replace the fallback; a count of 6 gives three code units.
        int unicodeSize = br.ReadInt32();
        if (unicodeSize > 0)
        {
            int unicodeLength = br.ReadInt32();
            br.ReadInt16();
            byte[] unicodeString = br.ReadBytes(unicodeLength);
            String unicodeName = System.Text.Encoding.Unicode.GetString(unicodeString);
            return unicodeName;
        }
        else
            return nameNormal;
    }

    /// <summary>Writes the structure to the file stream.</summary>
    /// <param name="os">The file stream to write to.</param>
    internal override void Write(BinaryWriter os)
    {
        os.Write(hyperlinkClsid);
        os.Write((int)2);
        // The flags slot is remembered and a zero placeholder written, since the bits are known
        // only after the optional strings are written.
        int startPosition = (int)os.BaseStream.Position;
        int properties = 0;
        os.Write(properties);
        // Strings go out in the order ReadContent reads them; name always carries urlMonikerClsid
        // without MonikerSavedAsString, so a later Read takes the ReadNullTerminated branch.
        if (Utilities.IsNonEmptyString(comment))
        {
            StringReader.acvd(comment, os);
            properties = properties | (int)PropertyFlags.HasFrameName;
        }
        if (Utilities.IsNonEmptyString(name))
        {
            os.Write(urlMonikerClsid);
            StringReader.acuz(name, os);
            properties = properties | (int)PropertyFlags.HasMoniker |
            (int)PropertyFlags.IsAbsolute;
        }
        if (Utilities.IsNonEmptyString(description))
        {
            StringReader.acvd(description, os);
            properties = properties | (int)PropertyFlags.HasLocation;
        }

        // Seeks back to patch the real flags, then returns to the end so later writes append after
        // this entry.
        int endPosition = (int)os.BaseStream.Position;
        os.BaseStream.Position = startPosition;
        os.Write(properties);
        os.BaseStream.Position = endPosition;
    }

    internal string GetName()
    {
        return name;
    }

    internal string GetDescription()
    {
        return description;
    }

    internal string GetComment()
    {
        return comment;
    }

    /// <summary>
    /// Builds the three 16-byte tables byte by byte before any member uses them; Read compares
    /// against them and Write copies them as they are.
    /// </summary>
    static CodeEntry()
    {
        hyperlinkClsid = new byte[16];
        hyperlinkClsid[0] = 0xd0;
        hyperlinkClsid[1] = 0xc9;
        hyperlinkClsid[2] = 0xea;
        hyperlinkClsid[3] = 0x79;
        hyperlinkClsid[4] = 0xf9;
        hyperlinkClsid[5] = 0xba;
        hyperlinkClsid[6] = 0xce;
        hyperlinkClsid[7] = 0x11;
        hyperlinkClsid[8] = 0x8c;
        hyperlinkClsid[9] = 0x82;
        hyperlinkClsid[10] = 0x00;
        hyperlinkClsid[11] = 0xaa;
        hyperlinkClsid[12] = 0x00;
        hyperlinkClsid[13] = 0x4b;
        hyperlinkClsid[14] = 0xa9;
        hyperlinkClsid[15] = 0x0b;

        urlMonikerClsid = new byte[16];
        urlMonikerClsid[0] = 0xe0;
        urlMonikerClsid[1] = 0xc9;
        urlMonikerClsid[2] = 0xea;
        urlMonikerClsid[3] = 0x79;
        urlMonikerClsid[4] = 0xf9;
        urlMonikerClsid[5] = 0xba;
        urlMonikerClsid[6] = 0xce;
        urlMonikerClsid[7] = 0x11;
        urlMonikerClsid[8] = 0x8c;
        urlMonikerClsid[9] = 0x82;
        urlMonikerClsid[10] = 0x00;
        urlMonikerClsid[11] = 0xaa;
        urlMonikerClsid[12] = 0x00;
        urlMonikerClsid[13] = 0x4b;
        urlMonikerClsid[14] = 0xa9;
        urlMonikerClsid[15] = 0x0b;

        fileMonikerClsid = new byte[16];
        fileMonikerClsid[0] = 0x03;
        fileMonikerClsid[1] = 0x03;
        fileMonikerClsid[2] = 0x00;
        fileMonikerClsid[3] = 0x00;
        fileMonikerClsid[4] = 0x00;
        fileMonikerClsid[5] = 0x00;
        fileMonikerClsid[6] = 0x00;
        fileMonikerClsid[7] = 0x00;
        fileMonikerClsid[8] = 0xc0;
        fileMonikerClsid[9] = 0x00;
        fileMonikerClsid[10] = 0x00;
        fileMonikerClsid[11] = 0x00;
        fileMonikerClsid[12] = 0x00;
        fileMonikerClsid[13] = 0x00;
        fileMonikerClsid[14] = 0x00;
        fileMonikerClsid[15] = 0x46;
    }
}
