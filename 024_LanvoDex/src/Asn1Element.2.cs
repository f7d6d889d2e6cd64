/*
 * Builds and reads a tree of ASN.1 BER/DER elements. Parsing a byte array, stream or file fills
 * either a raw content buffer (primitive elements) or a list of child elements (constructed form,
 * SEQUENCE or SET). Encoding writes the tag, the length and then each child recursively or the raw
 * content. Every constructor runs Init first so the child list exists before parsing or AddChild
 * uses it. Parsing sets each child's parent link. Helpers decode OIDs and integers, walk to a
 * child by an index path, and convert between hex, escaped bytes and strings.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Security;

/// <summary>
/// 协议定义数据类.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class Asn1Element
{
    /// <summary>
    /// Mask for the two class bits of the identifier octet; GetBaseTag clears them along with the
    /// constructed bit.
    /// </summary>
    protected const byte PrivateClassBits = 0xC0;
    /// <summary>
    /// Constructed-form bit of the identifier octet; ParseType strips it so primitive and
    /// constructed forms of a tag map to one ASN1Tag, and getForm tests it.
    /// </summary>
    protected const byte ConstructedBit = 0x20;

    //----------------------------------------------
    // 成员属性
    //----------------------------------------------

    private ArrayList m_components;			//协议对象组
    /// <summary>
    /// Content octets of a primitive element; for BIT_STRING the leading unused-bits octet is held
    /// apart in m_unusedBits and is not part of this array.
    /// </summary>
    private byte[] m_data;					//数据
    protected Asn1Element parent;
    protected byte tag;
    /// <summary>
    /// Unused-bits count of a BIT_STRING, filled by parsing and written back before the content by
    /// EncodeTo.
    /// </summary>
    private byte m_unusedBits = 0;

    /// <summary>
    /// Used by ParseChildren to create an empty child that then fills itself through ParseStream.
    /// </summary>
    protected Asn1Element()
    {
        Init();
    }

    public Asn1Element(byte[] value)
        : this()
    {
        // ParseStream catches every parse exception and reports it as false, so malformed input
        // does not make this constructor throw; the result is not checked here.
        ParseBytes(value);
    }

    public Asn1Element(Stream stream)
        : this()
    {
        // The whole stream is read from position 0, whatever its current position, in a single
        // Read call.
        byte[] value = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(value, 0, (int)stream.Length);
        ParseBytes(value);
    }

    /// <summary>
    /// 另外一个ASN1对象
    /// </summary>
    /// <param name="der"></param>
    public Asn1Element(Asn1Element der) : this(der.ToBytes())
    {
        // The copy is rebuilt by encoding der and parsing the bytes, so its children are new
        // objects; only the parent link is taken over as the same reference.
        this.parent = der.parent;
    }

    /// <summary>
    /// 文件
    /// </summary>
    /// <param name="fileName"></param>
    public Asn1Element(string fileName)
        : this()
    {
        // The entire file is loaded into memory before parsing, and the stream is disposed in the
        // finally block even if reading fails.
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        try
        {
            byte[] value = new byte[fs.Length];
            fs.Read(value, 0, value.Length);
            ParseBytes(value);
        }
        finally
        {
            if (fs != null)
                fs.Dispose();
        }
    }

    /// <summary>
    /// Wraps a single child, so the content of this element is that child's complete encoding.
    /// </summary>
    public Asn1Element(byte tag, Asn1Element value)
    {
        Init();
        this.tag = tag;
        AddChild(value);
    }

    public Asn1Element(byte tag, byte[] value)
    {
        Init();
        this.tag = tag;
        // The caller's array is kept by reference, not copied, so later changes to it show up in
        // the encoding.
        this.m_data = value;
    }

    public Asn1Element(ASN1Tag tag, byte[] value)
        : this((byte)tag, value)
    {
    }

    /// <summary>
    /// A tag with no content; it encodes as the tag followed by a zero length.
    /// </summary>
    public Asn1Element(byte tag)
        : this(tag, (byte[])null)
    {
    }

    public Asn1Element(ASN1Tag tag)
        : this((byte)tag)
    {
    }


    //----------------------------------------------
    // 序列化和解析
    //----------------------------------------------

    /// <summary>
    /// 协议对象内容序列化
    /// </summary>
    /// <returns></returns>
    public byte[] GetEncoded()
    {
        // Returns only the content octets, without this element's own tag and length: the
        // concatenated full encodings of the children, or else the raw data. Unlike EncodeTo, it
        // does not emit the BIT_STRING unused-bits octet.
        MemoryStream mem = new MemoryStream();

        if (GetChildCount() != 0)
        {
            for (int i = 0; i < GetChildCount(); i++)
            {
                GetChild(i).EncodeTo(mem);
            }
        }
        else if (m_data != null)
            mem.Write(m_data, 0, m_data.Length);

        mem.Position = 0;
        return mem.ToArray();
    }

    public void SetContent(byte[] value)
    {
        // Children take precedence over m_data when encoding, so content set on an element that
        // has children would be ignored; the call is refused instead.
        if (m_components.Count > 0)
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 17));
        this.m_data = value;
    }

    //----------------------------------------------
    // 属性
    //----------------------------------------------

    /// <summary>
    /// 获得协议对象的实际数值大小.
    /// </summary>
    public ulong GetContentLength()
    {
        // For primitive content, the value is the data length plus one for the BIT_STRING
        // unused-bits octet; a BIT_STRING with 3 data bytes reports 4. With no data, it is the
        // summed size of the children's full encodings.
        return m_data == null ? this.GetDataLength() : (ulong)(m_data.Length + (GetTagType() == ASN1Tag.BIT_STRING ? 1 : 0));
    }

    public byte[] ToBytes()
    {
        MemoryStream mem = new MemoryStream();
        EncodeTo(mem);
        mem.Position = 0;
        return mem.ToArray();
    }

    public Asn1Element GetParent()
    {
        return parent;
    }

    public Asn1Element GetChild(int index)
    {
        // An index past the end gives null instead of an exception.
        if (index >= m_components.Count)
            return null;

        return (Asn1Element)m_components[index];
    }

    /// <summary>
    /// Walks a slash-separated list of child indexes; the segment before the first slash is
    /// skipped. For example, "/0/2" selects child 2 of child 0. A null or blank path returns this
    /// element.
    /// </summary>
    public Asn1Element SelectPath(string path)
    {
        Asn1Element der = this;

        if (path != null)
        {
            if (path.Trim() != "")
            {
                path = path.Trim();
                string[] indexs = path.Split('/');
                try
                {
                    // Starting at 1 skips the leading segment, which is expected to be empty or to
                    // name the root.
                    for (int i = 1; i < indexs.Length; ++i)
                    {
                        der = der.GetChild(int.Parse(indexs[i]));
                    }
                }
                catch
                {
                    // A non-numeric segment, a negative index or a step through a missing child
                    // (null dereference) all end here, so the method returns null.
                    der = null;
                }
            }
            else
            {
                return this;
            }
        }

        return der;
    }

    public long GetChildCount()
    {
        return m_components.Count;
    }

    /// <summary>
    /// 指定协议对象的数据类型
    /// </summary>
    /// <returns></returns>
    public byte GetTag()
    {
        return tag;
    }

    public ASN1Tag GetTagType()
    {
        return ParseType(tag);
    }

    public byte GetBaseTag()
    {
        // Clears both the constructed bit and the class bits; tag 0xA0 becomes 0x80 in ParseType
        // and then 0x00 here.
        return (byte)((byte)GetTagType() & ~PrivateClassBits);
    }

    public bool IsConstructed()
    {
        return getForm(tag);
    }

    /// <summary>
    /// Retrieves the string form of an ASN.1 OID object.
    /// </summary>
    /// <returns></returns>
    public string DecodeObjectIdentifier()
    {
        String ret = null;

        if (GetTagType() != ASN1Tag.OBJECT_IDENTIFIER)
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 15));

        // The first content byte packs the first two arcs as 40*X+Y. Byte 42 gives first arc 1 and
        // second arc 2. The separator between arcs is the string returned by PdfNamedAction.b.
        int first = m_data[0] / 40;
        ret = first.ToString();
        ret += PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 15) + (m_data[0] % 40);

        for (int index = 1; index < m_data.Length; ++index)
        {
            try
            {
                ulong iValue = 0;
                // Each later arc is base-128: every byte adds 7 bits and a set high bit means
                // another byte follows. Bytes 0x86 0x48 give (6<<7)+0x48 = 840. The index advances
                // inside this loop, so the outer loop resumes after the arc's last byte.
                while (true)
                {
                    iValue <<= 7;
                    iValue += (uint)(m_data[index] & 0x7F);
                    if ((m_data[index] & 0x80) == 0)
                        break;
                    index += 1;
                }

                ret += PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 15) + iValue;
            }
            catch
            {
                // Running off the end of m_data while a continuation bit is set lands here as a
                // generic exception.
                throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 15));
            }
        }

        return ret;
    }

    /// <summary>
    /// Retrieves the Integer from an ASN.1 content
    /// </summary>
    /// <returns></returns>
    public int DecodeInteger()
    {
        int iValue;
        if (IsConstructed())
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 12));

        try
        {
            // Bytes are accumulated big-endian as an unsigned value. For example, 0x01 0x00 gives
            // 256, and a single 0xFF gives 255 rather than -1. A null m_data fails inside the try
            // and is rethrown as the generic exception.
            iValue = 0;
            for (int index = 0; index < m_data.Length; ++index)
            {
                iValue = (iValue << 8) + m_data[index];
            }
        }
        catch
        {
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 12));
        }
        return iValue;
    }

    //----------------------------------------------
    // 静态功能助手
    //----------------------------------------------
    protected static byte[] UnescapeBytes(byte[] bytes)
    {
        // Maps the character after a backslash to the byte that replaces the two-byte escape; for
        // example, backslash followed by 'n' becomes 0x0A. A backslash followed by an unmapped
        // character is kept as is.
        Hashtable map = new Hashtable(10);

        map['n'] = '\n';
        map['r'] = '\r';
        map['t'] = '\t';
        map['f'] = '\f';
        map['b'] = '\b';
        map[')'] = ')';
        map['('] = '(';
        map['\\'] = '\\';
        // Carriage return is mapped only so the pair counts as an escape; below, a backslash
        // followed by CR is dropped completely, with nothing added.
        map['\r'] = '\0';


        ArrayList result = new ArrayList(bytes.Length);

        for (int index = 0; index < bytes.Length; )
        {
            if (bytes[index] == '\\'
                && map[(char)bytes[index + 1]] != null)
            {
                if (bytes[index + 1] != '\r')
                    result.Add((byte)map[(char)bytes[index + 1]].ToString()[0]);
                index += 2;
                continue;
            }
            result.Add(bytes[index]);
            index += 1;
        }
        return (byte[])result.ToArray(typeof(byte));
    }

    protected static byte[] DecodeHex(string value)
    {
        byte[] result = new byte[value.Length / 2];
        // Indexed by the upper-cased character minus '0': digits fall at 0 to 9 and 'A' to 'F' at
        // 17 to 22. For example, "1F" gives (1<<4)|15 = 0x1F.
        int[] table = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
        int j;
        int index;
        for (j = 0, index = 0; index < value.Length; index += 2, j += 1)
        {
            result[j] = (byte)((table[char.ToUpper(value[index]) - '0'] << 4)
                | table[char.ToUpper(value[index + 1]) - '0']);
        }
        return result;
    }

    /// <summary>
    /// Converts an ASCII IA5 string to an array of bytes
    /// </summary>
    /// <param name="ia5"></param>
    /// <returns></returns>
    protected static byte[] StringToBytes(string ia5)
    {
        int j;
        byte[] result = new byte[ia5.Length];

        j = 0;

        foreach (char c in ia5)
        {
            // Each char is narrowed to its low 8 bits.
            result[j++] = (byte)c;
        }
        return result;
    }

    protected static string BytesToHex(byte[] value)
    {
        // BitConverter yields uppercase byte pairs with separators. Every occurrence of the string
        // from PdfNamedAction.b is removed, and the result is lower-cased.
        return BitConverter.ToString(value).Replace(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 17), "").ToLower();
    }

    /// <summary>
    /// 可以指定输出hex数值大小（正数为右）.
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public String GetHexPadded(int num)
    {

        // Hex of the full encoding (tag, length and content), padded on the right with '0' up to
        // num characters and never truncated. An encoding of 05 00 with num 8 gives "05000000".
        StringBuilder value = new StringBuilder(BytesToHex(ToBytes()));
        while (value.Length < num)
            value.Append('0');

        return value.ToString();
    }

    //----------------------------------------------
    // 私有函数助手
    //----------------------------------------------


    private ulong GetDataLength()
    {
        // Encodes each child completely just to measure it, so every level of a nested tree
        // encodes its subtree again.
        ulong length = 0;
        for (int i = 0; i < m_components.Count; ++i)
            length += (ulong)((Asn1Element)m_components[i]).ToBytes().Length;
        return length;
    }

    /// <summary>
    /// Number of bytes needed to hold length, found by scanning from the top byte down. For
    /// example, 300 (0x012C) returns 2, and 0 returns 0.
    /// </summary>
    private int NumLenBits(ulong length)
    {
        for (int msbits = 8; msbits > 0; msbits--)
        {
            if ((length >> (msbits - 1) * 8) != 0)
            {
                return msbits;
            }
        }
        return 0;
    }

    /// <summary>
    /// Short form for 0 to 127. Otherwise the long form is written: 0x80 ORed with the byte count,
    /// then the length big-endian. For example, 300 becomes 0x82 0x01 0x2C.
    /// </summary>
    private void EncodeLength(Stream outputStream, ulong length)
    {
        if (length <= 0x7F)
            outputStream.WriteByte((byte)length);
        else
        {
            outputStream.WriteByte((byte)(NumLenBits(length) | 0x80));
            for (int i = NumLenBits(length); i > 0; i--)
                outputStream.WriteByte((byte)(length >> (i - 1) * 8));
        }
    }


    /// <summary>
    /// Writes the BER/DER-encoded form of this
    /// object to the specified output stream.
    /// </summary>
    public bool EncodeTo(Stream outputStream)
    {
        // The returned flag is whatever the last child reported, or true when there are no
        // children.
        bool boolVal = true;

        outputStream.WriteByte(tag);
        EncodeLength(outputStream, GetContentLength());
        // Because ParseType strips the constructed bit, the unused-bits octet is written for both
        // primitive and constructed BIT_STRING.
        if (GetTagType() == ASN1Tag.BIT_STRING)
            outputStream.WriteByte(m_unusedBits);

        if (GetChildCount() != 0)
        {
            for (int i = 0; i < GetChildCount(); ++i)
                boolVal = GetChild(i).EncodeTo(outputStream);
        }
        else if (m_data != null)
        {
            outputStream.Write(m_data, 0, m_data.Length);
        }
        return boolVal;
    }

    /// <summary>
    /// 分析类型
    /// </summary>
    /// <returns></returns>
    public int ReadTagNumber()
    {
        // The low five bits hold the tag number unless all five are set, which selects the
        // multi-byte form handled below.
        int result = GetTag() & 0x1F;

        if (result != 0x1F)
            return result;

        result = 0;
        MemoryStream mem = new MemoryStream(ToBytes());

        try
        {
            // The multi-byte form rereads this element's own encoding from its first byte, the tag
            // itself. A value with no bits besides the high bit is rejected.
            int i = mem.ReadByte();
            if ((i & 0x7F) == 0)
                throw new IOException(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 18));

            // Bits are ORed in and then shifted, so each continuation byte moves up 7 places
            // before the final byte's bits are added.
            while (i >= 0 && (i & 0x80) != 0)
            {
                result |= i & 0x7F;
                result <<= 7;
                i = mem.ReadByte();
            }
            // ReadByte returns -1 when the stream ends mid-number, which ends the loop and is
            // reported here.
            if (i < 0)
                throw new EndOfStreamException(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 18));

            result |= i & 0x7F;
            return result;
        }
        finally
        {
            if (mem != null)
                mem.Dispose();
        }
    }

    private ASN1Tag ParseType(byte id)
    {
        // Only the constructed bit is cleared, so class bits remain; 0x30 and 0x10 give the same
        // value.
        return (ASN1Tag)(id & ~ConstructedBit);
    }

    private bool getForm(byte formID)
    {
        return ((formID & ConstructedBit) == ConstructedBit);
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool ParseBytes(byte[] value)
    {
        bool rtn = false;
        // Wraps the array and reports ParseStream's result.
        MemoryStream mem = new MemoryStream(value);

        rtn = ParseStream(mem);

        mem.Close();
        return rtn;
    }

    public bool ParseStream(Stream inputStream)
    {
        // The tag byte is peeked and the position restored, so DecodeLength can read it again.
        // This requires a seekable stream. An empty stream returns false.
        long nMarker = inputStream.Position;
        int nTest;
        bool rtn = false;

        nTest = inputStream.ReadByte();
        if (nTest == -1)
            return false;

        byte typeByte = (byte)nTest;
        ASN1Tag type = ParseType(typeByte);

        inputStream.Position = nMarker;

        try
        {
            // Parsing recurses through ParseChildren for every nesting level. This throws when the
            // stack runs low, and the exception is turned into false below.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            if (getForm(typeByte) || type == ASN1Tag.SEQUENCE || type == ASN1Tag.SET)
                ParseChildren(inputStream);
            else
                ReadContent(inputStream);
            rtn = true;
        }
        catch (System.Exception)
        {
            // Any exception makes the parse report false, leaving whatever the element had filled
            // in so far.
            rtn = false;
        }

        return rtn;
    }



    //Returns the length indicated by the reader's stream
    private long GetLength(Stream inputStream)
    {
        // Short form is the first byte itself. In long form, its low 7 bits count the big-endian
        // length bytes that follow; 0x82 0x01 0x2C gives 300. The indefinite form 0x80 counts zero
        // bytes and so returns 0. A -1 from ReadByte becomes 0xFF after the cast.
        long length;
        //Read first octet:
        byte b = (byte)inputStream.ReadByte();
        //Test length nature.
        if ((b & 0x80) == 0x80)		//long type
        {
            //b & 0x7F representes the number of following octetcs representing lenght value
            int j = b & 0x7F;
            //Reads the real length.
            length = 0;
            for (int i = 0; i < j; i++)
            {
                b = (byte)inputStream.ReadByte();
                length = (length << 8) + b;
            }

        }
        else                    // sort type
        {
            //length equals first octet:
            length = b;
        }
        return length;
    }

    private long DecodeLength(Stream inputStream, bool includeHeader)
    {
        // Sets this element's tag as a side effect. The remaining byte count is taken before the
        // tag byte is consumed.
        long remaining = inputStream.Length - inputStream.Position;

        tag = (byte)inputStream.ReadByte();

        long start = inputStream.Position;
        long length = GetLength(inputStream);

        // A zero length returns before any bounds check.
        if (length == 0)
            return 0;

        long end = inputStream.Position;

        if (includeHeader)
        {
            // With includeHeader, the check covers the tag byte, the length octets and the
            // content. Without it, only the content length is compared.
            if (remaining < 1 + length + (end - start))
                throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 3));
            return length;
        }

        if (remaining < length)
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 3));
        return length;
    }

    /// <summary>
    /// For BIT_STRING, the first content octet is the unused-bits count and the remaining length-1
    /// bytes are the data.
    /// </summary>
    protected void ReadContent(Stream inputStream)
    {
        long length = DecodeLength(inputStream, true);
        if (GetTagType() == ASN1Tag.BIT_STRING)
        {
            m_unusedBits = (byte)inputStream.ReadByte();
            m_data = new byte[length - 1];
            inputStream.Read(m_data, 0, (int)length - 1);
        }
        else
        {
            m_data = new byte[length];
            inputStream.Read(m_data, 0, (int)length);
        }

    }

    /// <summary>
    /// 添加协议对象
    /// </summary>
    /// <param name="child"></param>
    public void AddChild(Asn1Element child)
    {
        // A null child is ignored. The child's parent link is not set here; ParseChildren sets it
        // before adding.
        if (child != null)
        {
            m_components.Add(child);
        }
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="inputStream"></param>
    protected void ParseChildren(Stream inputStream)
    {
        long length = DecodeLength(inputStream, false);  // decode parent length

        if (GetTagType() == ASN1Tag.BIT_STRING)
        {
            m_unusedBits = (byte)inputStream.ReadByte();
            length--;
        }

        // Only a BIT_STRING whose length was 0 before the decrement can reach this.
        if (length < 0)
            throw new Exception(PdfNamedAction.b("13AFC4DD56413C99E346C8E8DB28E30B9DA2D369E29760C6", 1));

        // A zero length, as the indefinite form 0x80 yields, is read as a run of children ended by
        // two zero bytes.
        if (length <= 0)
        {
            //indefinite length: read children up to the end-of-contents octets
            while (true)
            {
                Asn1Element example = new Asn1Element();
                example.parent = this;
                // A failed or exhausted child parse ends the run without adding that child.
                if (!example.ParseStream(inputStream))
                    return;

                byte[] bytes = new byte[2];
                // Peeks two bytes for the end-of-contents marker 00 00; if it is absent, the
                // position is stepped back so the next child starts at the right place.
                inputStream.Read(bytes, 0, 2);
                if (bytes[0] == 0 && bytes[1] == 0)
                {
                    AddChild(example);
                    return;
                }

                inputStream.Position -= 2;
                AddChild(example);
            }
        }

        // With a definite length, the content is copied into its own stream so children cannot
        // read past this element's bounds. The first child that fails to parse stops the loop, and
        // any bytes after it are ignored.
        MemoryStream content = new MemoryStream((int)length);
        byte[] buffer = new byte[length];
        inputStream.Read(buffer, 0, (int)length);

        content.Write(buffer, 0, buffer.Length);
        content.Position = 0;

        while (content.Position < content.Length)
        {
            Asn1Element example = new Asn1Element();
            example.parent = this;
            if (!example.ParseStream(content))
                break;
            AddChild(example);
        }

        content.Close();
    }

    /// <summary>
    /// Resets all state. m_components must exist before AddChild or parsing touches it, and every
    /// constructor path runs this first.
    /// </summary>
    private void Init()
    {
        m_components = new ArrayList();
        m_data = null;
        m_unusedBits = 0;
        parent = null;
    }
}
