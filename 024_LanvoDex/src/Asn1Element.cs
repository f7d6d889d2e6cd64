/*
 * Builds and reads a tree of ASN.1 tag-length-value nodes. A node comes from parsing bytes, a
 * stream or a file, or is made by hand from a tag plus either raw contents or a child. Parsing
 * reads the tag byte and chooses between two paths. A constructed node splits its contents into
 * child elements, each linked to its parent; a primitive node copies its contents into a byte
 * array. WriteTo walks the tree the other way, writing the tag, the length and then either every
 * child's encoding or the raw contents. When both exist, children take precedence over contents.
 * Every constructor runs ASN1Sample first, so the child list exists before parsing or AddChild use
 * it.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

using LanvoDex.Actions;
using LanvoDex.Security;


/// <summary>
/// A node holds its tag byte, its raw contents or its child list, and a parent link. For BIT STRING
/// it also keeps the leading content byte apart, in m_lenBytes.
/// </summary>
[DefaultMember("Item")]
internal class Asn1Element
{
    /// <summary>
    /// Bit 0x20 of the identifier byte marks a constructed encoding; TagConstructed and TagValue
    /// use the same value as a literal.
    /// </summary>
    protected const byte ConstructedBit = 0x20;
    protected const byte TagClassMask = 0xC0;
    /// <summary>
    /// Child nodes in order. This list is non-null once ASN1Sample has run and is the source for
    /// GetChild, LengthOf and WriteTo.
    /// </summary>
    private ArrayList m_values;
    private byte[] m_value;
    protected Asn1Element parent;
    protected byte tag;
    /// <summary>
    /// First content byte of a BIT STRING. Parsing strips it from m_value, and WriteTo writes it
    /// back straight after the length.
    /// </summary>
    private byte m_lenBytes;

    protected Asn1Element()
    {
        this.ASN1Sample();
    }

    public Asn1Element(byte[] data) :
        this()
    {
        Parse(data);
    }

    /// <summary>
    /// Rewinds to the start and reads the whole stream, so the stream must be seekable and report
    /// its Length.
    /// </summary>
    public Asn1Element(Stream stream) :
        this()
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, (int)(stream.Length));
        Parse(data);
    }

    /// <summary>
    /// Copies the node by re-encoding it and re-parsing the bytes, then links the copy to the same
    /// parent object.
    /// </summary>
    public Asn1Element(Asn1Element asn1)
        : this(asn1.GetEncoded())
    {
        parent = asn1.parent;
    }

    public Asn1Element(string fileName) :
        this()
    {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            Parse(data);
        }
    }

    /// <summary>
    /// This constructor does not chain to this(), so it calls ASN1Sample itself before AddChild
    /// touches the list.
    /// </summary>
    public Asn1Element(byte tag, Asn1Element value)
    {
        this.ASN1Sample();
        this.tag = tag;
        AddChild(value);
    }

    public Asn1Element(byte tag, byte[] value)
    {
        this.ASN1Sample();
        this.tag = tag;
        m_value = value;
    }

    public Asn1Element(ASN1Tag bdID, byte[] value) :
        this((byte)bdID, value)
    {
    }

    public Asn1Element(byte tag)
        : this(tag, (byte[])null)
    {
    }

    public Asn1Element(ASN1Tag tag)
        : this((byte)tag)
    {
    }

    /// <summary>
    /// Returns the contents without this node's own tag and length. That is every child's full
    /// encoding joined together, else the raw value, else an empty array; the BIT STRING lead byte
    /// is not included.
    /// </summary>
    public byte[] GetChildrenBytes()
    {
        int i;

        MemoryStream writer = new MemoryStream();

        if (GetChildCount() != 0)
        {
            for (i = 0; i < GetChildCount(); i++)
            {
                GetChild(i).WriteTo(writer);
            }
        }
        else if (m_value != null)
        {
            writer.Write(m_value, 0, m_value.Length);
        }
        writer.Position = 0;
        return writer.ToArray();
    }

    public void SetContents(byte[] value)
    {
        // Contents and children are exclusive here: contents can be set only while the node has no
        // children.
        if (m_values.Count > 0)
        {
            throw new Exception(PdfNamedAction.DecodeString("TUErX19OQURZVENLP15uK2tsall1amppcm5bda==", 11));
        }

        m_value = value;
    }

    /// <summary>
    /// Gives the content length written after the tag. A BIT STRING with 3 content bytes reports 4,
    /// counting m_lenBytes. Without raw contents the length is the sum of the children's encodings.
    /// </summary>
    public ulong GetEncodedLength()
    {
        if (m_value != null)
        {
            if (GetTagType() == ASN1Tag.BIT_STRING)
                return (ulong)m_value.Length + 1;
            else
                return (ulong)m_value.Length;
        }
        return LengthOf();
    }

    public byte[] GetEncoded()
    {
        MemoryStream memoryStream = new MemoryStream();
        WriteTo(memoryStream);
        memoryStream.Position = 0;
        return memoryStream.ToArray();
    }

    #region Array access methods

    public Asn1Element GetParent()
    {
        return parent;
    }

    public Asn1Element GetChild(int i)
    {
        // An index past the end returns null rather than throwing.
        if (i >= m_values.Count)
            return null;
        return (Asn1Element)m_values[i];
    }

    /// <summary>
    /// A path such as "/0/2" splits into "", "0" and "2". The first segment is skipped, so it
    /// selects child 0 and then that child's child 2. A non-numeric segment, or a step past a
    /// missing child, ends in an exception and a null result.
    /// </summary>
    public Asn1Element Navigate(string path)
    {
        if (path == null || path.Trim() == "")
            return this;


        Asn1Element ret = this;
        string[] idx = path.Trim().Split(new char[] { '/' });
        try
        {
            for (int i = 1; i < idx.Length; i++)
            {
                ret = ret.GetChild(int.Parse(idx[i]));
            }
        }
        catch
        {
            ret = null;
        }
        return ret;
    }
    #endregion

    public long GetChildCount()
    {
        return m_values.Count;
    }

    public byte GetTag()
    {
        return tag;
    }

    public ASN1Tag GetTagType()
    {
        return TagValue(tag);
    }

    /// <summary>
    /// Takes the tag with its constructed bit already cleared and also clears the two class bits;
    /// for example 0xA1 becomes 0x81 and then 0x01.
    /// </summary>
    public byte GetTagNumber()
    {
        return (byte)((byte)GetTagType() & (~0xC0));
    }

    public bool IsConstructed()
    {
        return TagConstructed(tag);
    }

    /// <summary>
    /// The first byte holds two arcs, value/40 and value%40; 0x2A (42) gives 1 and 2. Each later
    /// arc is read in base 128, where a set high bit means another byte follows, so 0x86 0x48 gives
    /// 6*128+72 = 840. Arcs are joined with the DecodeString text.
    /// </summary>
    public string DecodeObjectIdentifier()
    {
        string ret = "";
        ulong val = 0;
        int n = 0;

        if (GetTagType() != ASN1Tag.OBJECT_IDENTIFIER)
        {
            throw new Exception(PdfNamedAction.DecodeString("MDE4LTE1MjA2LTI0LVE=", 2));
        }

        int first = m_value[0] / 40;
        ret = first.ToString();
        ret += PdfNamedAction.DecodeString("Sw==", 2) + (m_value[0] % 40);

        for (n = 1; n < m_value.Length; n++)
        {
            try
            {
                val = 0;
                while (true)
                {
                    val <<= 7;
                    val += (ulong)(m_value[n] & 0x7F);
                    if ((m_value[n] & 0x80) == 0)
                    {
                        break;
                    }
                    n++;
                }
                ret += PdfNamedAction.DecodeString("Sw==", 2) + val;
            }
            catch
            {
                throw new Exception(PdfNamedAction.DecodeString("MDE4LTE1MjA2LTI0LVE=", 2));
            }
        }
        return ret;
    }

    /// <summary>
    /// Builds a big-endian value byte by byte, treating each byte as unsigned. 0x01 0x00 gives 256
    /// and a single 0xFF gives 255. With more than four bytes, the high bits shift out of the int.
    /// </summary>
    public int DecodeInteger()
    {
        int ret = 0;
        int n;

        if (IsConstructed())
        {
            throw new Exception(PdfNamedAction.DecodeString("MDE4LTE1MjA2LTI0LVE=", 5));
        }

        try
        {
            int result = 0;
            for (n = 0; n < m_value.Length; n++)
            {
                result = (result << 8) + m_value[n];
            }
            ret = result;

        }
        catch
        {
            throw new Exception(PdfNamedAction.DecodeString("MDE4LTE1MjA2LTI0LVE=", 5));
        }

        return ret;
    }

    /// <summary>
    /// Resolves backslash escapes byte by byte; a backslash followed by "n" becomes 0x0A. A
    /// backslash before a carriage return drops both bytes. A backslash before any other byte is
    /// kept as is.
    /// </summary>
    protected static byte[] UnescapeBytes(byte[] bytes)
    {
        System.Collections.Hashtable codes = new System.Collections.Hashtable(10);
        codes['n'] = '\n';
        codes['r'] = '\r';
        codes['t'] = '\t';
        codes['f'] = '\f';
        codes['b'] = '\b';
        codes[')'] = ')';
        codes['('] = '(';
        codes['\\'] = '\\';
        codes['\r'] = '\0';

        ArrayList resultBytes = new ArrayList(bytes.Length);
        for (int n = 0; n < bytes.Length;)
        {
            if (bytes[n] == '\\' && codes[(char)bytes[n + 1]] != null)
            {
                if (bytes[n + 1] == 0xd)
                {
                    n += 2;
                    continue;
                }

                resultBytes.Add((byte)codes[(char)bytes[n + 1]].ToString()[0]);
                n += 2;
                continue;
            }

            resultBytes.Add(bytes[n]);
            n++;
        }
        return (byte[])resultBytes.ToArray(typeof(byte));
    }

    /// <summary>
    /// The table is indexed by the uppercased character minus '0'. Digits land at offsets 0 to 9
    /// and 'A' to 'F' at offsets 17 to 22, which map to 10 to 15, so "1F" gives 0x1F. The input
    /// should have an even length.
    /// </summary>
    protected static byte[] HexToBytes(string sData)
    {
        byte[] result = new byte[sData.Length / 2];

        int[] CharToHex = { 
			0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 
			10, 11, 12, 13, 14, 15 
			};
        for (int n = 0, m = 0; m < sData.Length; m += 2, n++)
        {
            result[n] = (byte)(CharToHex[Char.ToUpper(sData[m]) - '0'] << 4
                 | CharToHex[Char.ToUpper(sData[m + 1]) - '0']);
        }
        return result;
    }

    /// <summary>
    /// Keeps only the low 8 bits of each char.
    /// </summary>
    protected static byte[] StringToBytes(string sData)
    {
        int cntData = 0;
        byte[] dstData = new byte[sData.Length];
        foreach (char c in sData)
        {
            // Write each byte to the dstData array
            dstData[cntData++] = (byte)c;
        }
        return dstData;
    }

    protected static string BytesToHex(byte[] data)
    {
        // BitConverter.ToString gives uppercase pairs such as "0A-1B". The DecodeString text is
        // removed from that result and it is lowercased.
        return BitConverter.ToString(data).Replace(PdfNamedAction.DecodeString("LQ==", 18), "").ToLower();
    }

    /// <summary>
    /// Pads on the right with '0' until the text has at least maxPerLine characters; longer text is
    /// neither cut nor split into lines.
    /// </summary>
    public string ToHexString(int maxPerLine)
    {
        StringBuilder str = new StringBuilder(BytesToHex(GetEncoded()));
        for (; str.Length < maxPerLine;)
        {
            str.Append('0');
        }
        return str.ToString();
    }

    /// <summary>
    /// Sums the full encoded size of each child. Every GetEncoded call re-encodes that child's
    /// whole subtree.
    /// </summary>
    private ulong LengthOf()
    {
        ulong size = 0;
        for (int n = 0; n < m_values.Count; n++)
        {
            size += (ulong)(((Asn1Element)m_values[n]).GetEncoded().Length);
        }
        return size;
    }

    /// <summary>
    /// Counts the bytes needed to hold the value by dropping leading zero bytes; 300 (0x12C) needs
    /// 2.
    /// </summary>
    private int LengthBytes(ulong lenValue)
    {
        int numBytes = 8;
        while (numBytes > 0 && (lenValue >> ((numBytes - 1) * 8)) == 0)
        {
            numBytes--;
        }

        return numBytes;
    }

    /// <summary>
    /// Values up to 127 use one byte. Larger values write 0x80 plus the byte count, then the bytes
    /// big-endian, so 300 becomes 0x82 0x01 0x2C.
    /// </summary>
    private void EncodeLength(Stream stream, ulong lenValue)
    {
        if (lenValue > 0x7F)
        {
            int numBytes = LengthBytes(lenValue);

            stream.WriteByte((byte)((int)numBytes | 0x80));

            while (numBytes > 0)
            {
                stream.WriteByte((byte)(lenValue >> ((numBytes - 1) * 8)));
                numBytes--;
            }
        }
        else
        {
            stream.WriteByte((byte)lenValue);
        }
    }

    public bool WriteTo(Stream stream)
    {
        bool ret = true;

        stream.WriteByte(tag);
        EncodeLength(stream, GetEncodedLength());

        if (GetTagType() == ASN1Tag.BIT_STRING)
            stream.WriteByte(m_lenBytes);

        if (GetChildCount() != 0)
        {
            // ret keeps only the result of the last child's write.
            for (int n = 0; n < GetChildCount(); n++)
                ret = GetChild(n).WriteTo(stream);
        }
        else if (m_value != null)
            stream.Write(m_value, 0, m_value.Length);

        return ret;
    }

    /// <summary>
    /// The low five bits hold the tag number. The value 0x1F signals the multi-byte form, which is
    /// read in base 128 from the start of this node's own encoding. It throws if the first byte's
    /// low seven bits are zero or if the data ends while a continuation bit is set.
    /// </summary>
    public int ReadTagNumber()
    {
        int tagNumber = GetTag() & 0x1F;
        if (tagNumber == 0x1f)
        {
            tagNumber = 0;
            using (MemoryStream ms = new MemoryStream(GetEncoded()))
            {
                int c = ms.ReadByte();
                if ((c & 0x7F) == 0)
                {
                    throw new IOException(PdfNamedAction.DecodeString("MzY2LTI0LTg0NC0yOTU1LTI=", 8));
                }
                while (c >= 0 && (c & 0x80) != 0)
                {
                    tagNumber |= c & 0x7F;
                    tagNumber <<= 7;
                    c = ms.ReadByte();
                }
                if (c < 0)
                {
                    throw new EndOfStreamException(PdfNamedAction.DecodeString("MzY2LTI0LTg0NC0yOTU1LTI=", 8));
                }
                tagNumber |= c & 0x7F;
            }
        }
        return tagNumber;
    }

    /// <summary>
    /// Clears only the constructed bit, so 0x30 compares as 0x10 with the class bits kept.
    /// </summary>
    private ASN1Tag TagValue(byte data)
    {
        return (ASN1Tag)(data & ~0x20);
    }

    private bool TagConstructed(byte data)
    {
        return (data & 0x20) == 0x20;
    }

    public bool Parse(byte[] bytes)
    {
        bool result;

        using (MemoryStream DStream = new MemoryStream(bytes))
        {
            result = Parse(DStream);
        }
        return result;
    }

    /// <summary>
    /// Peeks the tag byte and rewinds, so that ReadValue reads it again as the tag.
    /// EnsureSufficientExecutionStack throws on very deep nesting; that exception is caught like
    /// any other and gives false, leaving a partly filled node.
    /// </summary>
    public bool Parse(Stream stream)
    {
        byte verifyValue;
        ASN1Tag idCheck;
        long currentPosition;
        bool check = false;

        currentPosition = stream.Position;
        int idxValue = stream.ReadByte();
        if (idxValue == -1)
            return false;
        verifyValue = (byte)idxValue;
        idCheck = TagValue(verifyValue);
        stream.Position = currentPosition;

        try
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            if (TagConstructed(verifyValue)
                || idCheck == ASN1Tag.SEQUENCE || idCheck == ASN1Tag.SET)
            {
                ParseChildren(stream);
            }
            else
            {
                ReadContents(stream);
            }
            check = true;
        }
        catch (Exception)
        {
            check = false;
        }
        return check;
    }

    /// <summary>
    /// Sets the tag and reads the length. A zero length returns before any bounds check. len counts
    /// from before the tag, so with a header the check is remaining ≥ 1 + length bytes + contents;
    /// 5 remaining with 1 length byte and 3 contents passes.
    /// </summary>
    private long ReadValue(Stream m_stream, bool includeHeader)
    {
        long len = m_stream.Length - m_stream.Position;
        tag = (byte)m_stream.ReadByte();
        long currentPosition = m_stream.Position;
        long val = ReadLength(m_stream);

        if (val == 0)
            return 0;

        long endPosition = m_stream.Position;

        if (includeHeader)
        {
            if (len < 1 + val + (endPosition - currentPosition))
                throw new Exception(PdfNamedAction.DecodeString("MzY2LTI0LTg0NC0yOTU1LTI=", 2));
        }
        else if (len < val)
        {
            throw new Exception(PdfNamedAction.DecodeString("MzY2LTI0LTg0NC0yOTU1LTI=", 2));
        }
        return val;
    }

    /// <summary>
    /// A byte below 0x80 is the length itself. Otherwise its low seven bits count the length bytes
    /// that follow, so 0x81 0xC8 gives 200. The byte 0x80 yields 0.
    /// </summary>
    private long ReadLength(Stream stream)
    {
        long ret;
        byte n = (byte)stream.ReadByte();

        if ((n & 0x80) == 0)
        {
            ret = n;
        }
        else
        {
            long octets = n & 0x7F;
            ret = 0;
            while (octets-- > 0)
            {
                n = (byte)stream.ReadByte();
                ret = ret << 8 | n;
            }
        }
        return ret;
    }

    public void AddChild(Asn1Element obj)
    {
        if(obj!=null)
            m_values.Add(obj);
    }

    protected void ParseChildren(Stream m_stream)
    {
        Asn1Element obj;
        byte[] bytes;

        long length = ReadValue(m_stream, false);

        if (GetTagType() == ASN1Tag.BIT_STRING)
        {
            m_lenBytes = (byte)m_stream.ReadByte();
            length--;
        }

        if (length < 0)
        {
            throw new Exception(PdfNamedAction.DecodeString("MzY2LTI0LTg0NC0yOTU1LTI=", 19));
        }

        // A zero length, as the form 0x80 yields, reads children straight from the outer stream.
        // It stops when a child fails to parse or when two zero bytes follow a child.
        if (length <= 0)
        {
            while (true)
            {
                obj = new Asn1Element();
                obj.parent = this;
                if (!obj.Parse(m_stream))
                {
                    return;
                }

                byte[] marker = new byte[2];
                m_stream.Read(marker, 0, 2);
                if (marker[0] == 0 && marker[1] == 0)
                {
                    AddChild(obj);
                    return;
                }

                // Not the end marker, so it steps back so the next child starts at those bytes.
                m_stream.Position -= 2;
                AddChild(obj);
            }
        }

        // Copies exactly the declared contents into their own stream, so child parsing cannot run
        // past this node. The loop stops at the end of that stream or at the first child that
        // fails.
        MemoryStream memoryStream = new MemoryStream((int)length);
        bytes = new byte[length];
        m_stream.Read(bytes, 0, (int)length);
        memoryStream.Write(bytes, 0, bytes.Length);
        memoryStream.Position = 0;

        while (memoryStream.Position < memoryStream.Length)
        {
            obj = new Asn1Element();
            obj.parent = this;
            if (!obj.Parse(memoryStream))
            {
                break;
            }

            AddChild(obj);
        }

        memoryStream.Close();
        memoryStream = null;
    }

    protected void ReadContents(Stream m_stream)
    {
        long i = ReadValue(m_stream, true);

        // For BIT STRING, a length of 4 gives m_lenBytes plus 3 value bytes. A zero length makes
        // the array size negative, which throws and makes Parse return false.
        if (GetTagType() == ASN1Tag.BIT_STRING)
        {
            m_lenBytes = (byte)m_stream.ReadByte();
            m_value = new byte[i - 1];
            m_stream.Read(m_value, 0, (int)(i - 1));
            return;
        }

        m_value = new byte[i];
        m_stream.Read(m_value, 0, (int)i);
    }

    /// <summary>
    /// Resets all per-node state; every constructor depends on this having run first.
    /// </summary>
    private void ASN1Sample()
    {
        m_values = new ArrayList();
        m_value = null;
        m_lenBytes = 0x0;
        parent = null;
    }
}
