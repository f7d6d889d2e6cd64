/*
 * Holds a hyperlink's address, in-document location and target frame name, and converts them to
 * and from a binary block in a stream. Read hands parsing to ReadShapeFieldResult, which uses a
 * flag word to decide which optional strings follow and picks one of two address decoders by the
 * 16-byte id before the address. Read then resets the stream to the record's start plus Length.
 * Write emits the same field order, and the value-taking constructor runs Write into a scratch
 * stream so Length equals what Write produces.
 */
using System;
using System.IO;
using System.Text;

internal class HyperlinkRecord : BinaryRecord
{
    #region Constants
    /// <summary>
    /// Filled either by the value-taking constructor or by Read. Write leaves out any value that
    /// FlagChecker.IsNotEmpty rejects.
    /// </summary>
    private string address;
    private string location;
    private string frameName;
    private static readonly byte[] pidsOle = {  0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11,
                                                0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B };
    private static readonly byte[] pidsMoniker = {  0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11,
                                                    0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B };
    private static readonly byte[] linkclass = { 0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                    0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 };
    #endregion

    #region Construction
    internal HyperlinkRecord(int oid, int offsetPLCF)
        : base(oid, offsetPLCF)
    {
    }

    internal HyperlinkRecord(int oid, string address, string location, string frameName)
        : base(oid, 0)
    {
        this.address = address;
        this.location = location;
        this.frameName = frameName;
        Length = CalcFldResultSize();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Measures by serializing into a throwaway MemoryStream. With all three strings rejected, only
    /// the 16-byte id, the version and the flag word are written, giving 24.
    /// </summary>
    private int CalcFldResultSize()
    {
        MemoryStream strmTmp = new MemoryStream();
        BinaryWriter bwTmp = new BinaryWriter(strmTmp);
        Write(bwTmp);
        return (int)strmTmp.Position;
    }

    internal override void Read(BinaryReader brDoc)
    {
        // Ending at offsetStart + Length in the finally block keeps the next record aligned, even
        // if parsing stops early, reads too little or throws.
        int offsetStart = (int)brDoc.BaseStream.Position;
        try
        {
            ReadShapeFieldResult(brDoc);
        }
        finally
        {
            int nextPos = offsetStart + Length;
            brDoc.BaseStream.Position = nextPos;
        }
    }

    private void ReadShapeFieldResult(BinaryReader brDoc)
    {
        if (Length == 0)
            return;
        // The leading 16-byte id is skipped without being compared.
        brDoc.ReadBytes(16);
        int streamVersion = brDoc.ReadInt32();
        // Any version other than 2 leaves address, location and frameName unset.
        if (streamVersion != 2)
            return;
        WelriTec.Fields.Shape.EsUriFlags flags = (WelriTec.Fields.Shape.EsUriFlags)brDoc.ReadInt32();
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasDisplayName) != 0)
            StringCodec.ReadHyperlinkString(brDoc);
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasFrameName) != 0)
            frameName = StringCodec.ReadHyperlinkString(brDoc);
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasMoniker) != 0)
        {
            if ((flags & WelriTec.Fields.Shape.EsUriFlags.MonikerSavedAsStr) != 0)
            {
                address = StringCodec.ReadHyperlinkString(brDoc);
            }
            else
            {
                // The id decides the address layout: pidsMoniker means a Unicode path, linkclass
                // means the ANSI-plus-extra form. Any other id throws.
                byte[] guid = brDoc.ReadBytes(16);
                if (ByteArrayHelper.AreEqual(guid, pidsMoniker))
                {
                    address = ReadUnicodePath(brDoc);
                }
                else if (ByteArrayHelper.AreEqual(guid, linkclass))
                {
                    address = ReadWideString(brDoc);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("", new Guid(guid).ToString()));
                }
            }
        }
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasLocationStr) != 0)
            location = StringCodec.ReadHyperlinkString(brDoc);
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasGUID) != 0)
            brDoc.ReadBytes(16);
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasCreationTime) != 0)
            brDoc.ReadBytes(8);
    }

    private static string ReadUnicodePath(BinaryReader brDoc)
    {
        string strData = StringCodec.ReadUnicodeString(brDoc);
        // Cuts at the first NUL, so "a.htm\0x" becomes "a.htm".
        int newPos = strData.IndexOf('\0');
        return newPos >= 0 ? strData.Substring(0, newPos) : strData;
    }

    private static string ReadWideString(BinaryReader brDoc)
    {
        // Skips a 16-bit value before the ANSI path, two after it and then five 32-bit values,
        // keeping only the path.
        brDoc.ReadUInt16();
        string path = StringCodec.ReadAnsiString(brDoc);
        brDoc.ReadUInt16();
        brDoc.ReadUInt16();
        for (int i = 0; i < 5; i++)
        {
            brDoc.ReadInt32();
        }
        int extraSize = brDoc.ReadInt32();
        // A zero or negative extra size means the ANSI path is the only address.
        if (extraSize <= 0)
            return path;
        int strLen = brDoc.ReadInt32();
        brDoc.ReadInt16();
        // strLen counts bytes and is clamped to what the stream still holds. For example, 100 with
        // 40 bytes left reads 40, and a negative value reads nothing.
        long remaining = brDoc.BaseStream.Length - brDoc.BaseStream.Position;
        if (strLen < 0)
            strLen = 0;
        else if (strLen > remaining)
            strLen = (int)Math.Max(0, remaining);
        byte[] inbuf = brDoc.ReadBytes(strLen);
        string pathFromBrDoc = Encoding.Unicode.GetString(inbuf);
        return pathFromBrDoc;
    }

    internal override void Write(BinaryWriter bwReDoc)
    {
        bwReDoc.Write(pidsOle);
        bwReDoc.Write(2);
        // The flag word is written as 0 first and patched once the written strings are known, then
        // the position is restored so writing can continue after the block.
        int posFlags = (int)bwReDoc.BaseStream.Position;
        int result = 0x00;
        bwReDoc.Write(result);

        if (FlagChecker.IsNotEmpty(frameName))
        {
            StringCodec.WriteHyperlinkString(frameName, bwReDoc);
            result |= 0x80;
        }
        // The address is always written behind pidsMoniker in Unicode form, the layout that
        // ReadUnicodePath decodes.
        if (FlagChecker.IsNotEmpty(address))
        {
            bwReDoc.Write(pidsMoniker);
            StringCodec.WriteUnicodeString(address, bwReDoc);
            result |= 0x01;
            result |= 0x02;
        }
        if (FlagChecker.IsNotEmpty(location))
        {
            StringCodec.WriteHyperlinkString(location, bwReDoc);
            result |= 0x08;
        }
        int posCurrent = (int)bwReDoc.BaseStream.Position;
        bwReDoc.BaseStream.Position = posFlags;
        bwReDoc.Write(result);
        bwReDoc.BaseStream.Position = posCurrent;
    }

    #endregion

    #region Properies
    /// <summary>
    /// These read-only accessors expose what the constructor set or what Read parsed. They stay
    /// null when Read found no such value.
    /// </summary>
    internal string Address
    {
        get { return address; }
    }

    internal string Location
    {
        get { return location; }
    }

    internal string FrameName
    {
        get { return frameName; }
    }
    #endregion
}
