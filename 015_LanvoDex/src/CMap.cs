/*
 * Parses and writes PDF CMap programs that map character codes to Unicode hex strings or CIDs,
 * keeping a forward table from code to sequences and a reverse table from sequence to codes.
 * Loading reads the text token by token, treats the token before each begin keyword as its entry
 * count, and can pull in predefined CMaps from an embedded resource through usecmap or a map name.
 * Every AddEntry updates both tables and, when an OwnerStream is set, rewrites that stream with
 * the bytes from ToBytes. Serialising builds a PostScript CMap resource: a header, one code space
 * range, bfrange blocks of at most 100 ranges, and a trailer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;
using System.Reflection;

internal class CMap
{
    private const string beginBfChar = "beginbfchar";
    private const string beginBfRange = "beginbfrange";
    private const string beginCidchar = "begincidchar";
    private const string beginCidrange = "begincidrange";
    private const string begincodespacerange = "begincodespacerange";
    private const string endBfChar = "endbfchar";
    private const string endBfRange = "endbfrange";
    private const string endCidchar = "endcidchar";
    private const string endCidRange = "endcidrange";
    private const string endcodespacerange = "endcodespacerange";
    private const string usecmap = "usecmap";
    private const string wMode = "/WMode";
    private const string begin = "%%BeginResource:";
    private string name;
    private bool horizontalwriting;
    private readonly string registry;
    private readonly string ordering;
    private readonly int supplement;
    private bool loadingUsedCMap;
    /// <summary>
    /// Largest destination length in bytes seen so far, where two hex digits count as one byte; the
    /// Identity rule in LoadCMap and the (Stream, int) constructor set it directly.
    /// </summary>
    private int codenamelength;
    private static readonly string separators;
    private PdfStream ownerStream;
    /// <summary>
    /// While true, AddEntry raises CodeLength to the longest sequence it is given; the (Stream,
    /// int) constructor turns this off after loading so the value it sets stays fixed.
    /// </summary>
    private bool trackCodeLength = true;
    /// <summary>
    /// Keyed by code; each list holds uppercase hex strings, and index 0 is the one GetUnicode
    /// returns.
    /// </summary>
    internal readonly Dictionary<int, ArrayList> unicodeByCode = new Dictionary<int, ArrayList>();
    /// <summary>
    /// Reverse of unicodeByCode, keyed by uppercase hex string; it lets GetCodesByName find every
    /// code that produces a sequence.
    /// </summary>
    private readonly Dictionary<string, ArrayList> cidMap = new Dictionary<string, ArrayList>();

    public CMap()
        : this(string.Empty, true, string.Empty, string.Empty, 0)
    {
    }

    public CMap(string name, bool horizontalWriting, string registry, string ordering, int supplement)
    {
        this.name = name;
        this.horizontalwriting = horizontalWriting;
        this.registry = registry;
        this.ordering = ordering;
        this.supplement = supplement;
    }

    public CMap(Stream toUnicodeStream)
    {
        // An EndOfStreamException from LoadCMap is dropped here, so entries read before it stay in
        // the map.
        try
        {
            this.LoadCMap(toUnicodeStream);
        }
        catch (EndOfStreamException) { }
    }

    public CMap(Stream cMapStream, int bytes)
        : this(cMapStream)
    {
        this.codenamelength = bytes;
        this.trackCodeLength = false;
    }

    public CMap(string mapName)
    {
        this.LoadPredefinedCMap(mapName);
    }

    public CMap(Stream cMapStream, string mapName)
        : this(mapName)
    {
        this.LoadCMap(cMapStream);
    }

    public PdfStream OwnerStream
    {
        get { return this.ownerStream; }
        set { this.ownerStream = value; }
    }

    public int CodeLength
    {
        get { return this.codenamelength; }
    }

    public string CMapName
    {
        get { return this.name; }
    }

    public bool IsHorizontal
    {
        get { return this.horizontalwriting; }
    }

    public string Registry
    {
        get { return this.registry; }
    }

    public string Ordering
    {
        get { return this.ordering; }
    }

    public int Supplement
    {
        get { return this.supplement; }
    }

    /// <summary>Gets the mapped codes.</summary>
    public int[] Codes
    {
        // Copies the keys, so changing the returned array does not touch the map.
        get { return (int[])new ArrayList(this.unicodeByCode.Keys).ToArray(typeof(int)); }
    }

    /// <summary>Gets CMaps.</summary>
    internal CMapCollection LoadCollection()
    {
        // The embedded resource is read as a CMapCollection, and a new collection is built on each
        // call.
        string predefinedCMapsResourceName = "LanvoDex.dll";

        CMapCollection cmaps = null;
        using (Stream cMapStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(predefinedCMapsResourceName))
        {
            cmaps = new CMapCollection();
            cmaps.Load(cMapStream, false);
        }
        return cmaps;
    }

    /// <summary>Adds a code-unicode pair.</summary>
    public void AddEntry(int code, string sequence, bool first)
    {
        // Two hex digits count as one byte, so "00410042" gives a length of 4.
        int length = sequence.Length / 2;
        if (this.trackCodeLength && length > this.codenamelength)
            this.codenamelength = length;
        // Uppercasing makes lookups by sequence independent of the case of the hex digits in the
        // source.
        sequence = sequence.ToUpper();
        if (!this.unicodeByCode.ContainsKey(code))
            this.unicodeByCode[code] = new ArrayList();
        // A sequence marked first is inserted at the front and becomes the value GetUnicode
        // returns; later sequences are appended after it.
        if (first)
            this.unicodeByCode[code].Insert(0, sequence);
        else
            this.unicodeByCode[code].Add(sequence);
        if (!this.cidMap.ContainsKey(sequence))
            this.cidMap[sequence] = new ArrayList();
        if (first)
            this.cidMap[sequence].Insert(0, code);
        else
            this.cidMap[sequence].Add(code);
        // With an owner set, each single addition serialises the whole map again and replaces the
        // stream's data.
        if (this.OwnerStream != null)
        {
            byte[] data = this.ToBytes();
            this.OwnerStream.SetData(data);
        }
    }

    public static bool ResourceExists(string fileName)
    {
        // The stream is opened only to test for null, and it is disposed at once.
        using (Stream predefinedCMapStream = OpenResource(fileName))
            return predefinedCMapStream != null;
    }

    /// <summary>Gets the bytes that describe this CMap object.</summary>
    public byte[] ToBytes()
    {
        return this.BuildCMap(this.CMapName, this.IsHorizontal, this.Registry, this.Ordering, this.Supplement);
    }

    /// <summary>Gets the bytes that describe this CMap object.</summary>
    public byte[] BuildCMap(string cMapName, bool cMapNameisHorizontalWriting, string registry, string ordering, int supplemnt)
    {
        using (MemoryStream memStream = new MemoryStream())
        using (StreamWriter cMapStream = new StreamWriter(memStream))
        {
            int cidRanges = 0;
            // The bfrange blocks are built first into a separate buffer, so they can be copied in
            // after the header.
            byte[] cmap = this.WriteRanges(out cidRanges);
            cMapStream.WriteLine("%!PS-Adobe-3.0 Resource-CMap");
            cMapStream.WriteLine(string.Empty);
            cMapStream.WriteLine("%%DocumentNeededResources: procset CIDInit");
            cMapStream.WriteLine(string.Empty);
            cMapStream.WriteLine("%%IncludeResource: procset CIDInit");
            cMapStream.WriteLine(string.Empty);
            cMapStream.WriteLine("/CIDInit /ProcSet findresource begin 12 dict begin begincmap /CIDSystemInfo 3 dict dup begin");
            cMapStream.WriteLine(string.Format("/Registry ({0}) def", registry));
            cMapStream.WriteLine(string.Format("/Ordering ({0}) def", ordering));
            cMapStream.WriteLine(string.Format("/Supplement {0} def", supplemnt));
            cMapStream.WriteLine("end def");
            cMapStream.WriteLine(string.Empty);
            cMapStream.WriteLine(string.Format("/CMapName /{0} def", cMapName));
            cMapStream.WriteLine("/CMapType 0 def");
            cMapStream.WriteLine(string.Format(wMode + " {0} def", (cMapNameisHorizontalWriting ? 0 : 1)));
            this.WriteCodeSpaceRange(cMapStream);
            // Flushing pushes the buffered header text into memStream before the range bytes are
            // written to memStream directly; without it the header would land after the ranges.
            cMapStream.Flush();
            memStream.Write(cmap, 0, cmap.Length);
            cMapStream.WriteLine("endcmap");
            cMapStream.WriteLine("CMapName currentdict /CMap defineresource pop");
            cMapStream.WriteLine("end");
            cMapStream.WriteLine("end");
            // The trailer is still buffered in the writer, so this flush is needed before ToArray
            // is read.
            cMapStream.Flush();
            memStream.Seek(0L, SeekOrigin.Begin);
            return memStream.ToArray();
        }
    }

    /// <summary>Replaces all code-unicode pairs with those read from a Stream.</summary>
    public void ReplaceFromStream(Stream stream)
    {
        this.unicodeByCode.Clear();
        this.LoadCMap(stream);
    }

    /// <summary>Gets the first unicode sequence mapped to the specified code.</summary>
    public string GetUnicode(int cid)
    {
        // A code with no entry, or with an empty list, gives an empty string rather than null.
        ArrayList arrayList;
        if (this.unicodeByCode.TryGetValue(cid, out arrayList) && arrayList != null && arrayList.Count > 0)
            return (string)arrayList[0];
        return string.Empty;
    }

    /// <summary>Whether this CMap contains the specified code.</summary>
    public bool ContainsCode(int cid)
    {
        return this.unicodeByCode.ContainsKey(cid);
    }

    public string DecodeText(string encodecode)
    {
        // For these two names each char's low byte is taken as one raw byte, and the byte run is
        // decoded with code page 932.
        if (this.CMapName == "90ms-RKSJ-H" || this.CMapName == "90ms-RKSJ-V")
        {
            Encoding encoding = Encoding.GetEncoding(932);
            byte[] bytes = new byte[encodecode.Length];
            for (int index = 0; index < bytes.Length; ++index)
                bytes[index] = (byte)encodecode[index];
            return encoding.GetString(bytes);
        }
        string str2 = this.CMapName.ToUpper(CultureInfo.InvariantCulture);
        Encoding.GetEncoding(str2);
        string str3 = "";
        char[] charArray = encodecode.ToCharArray();
        // A char whose value is a mapped code is kept as it is. Otherwise its low byte becomes the
        // high byte of one char, and the next char's low byte, if any, fills the low byte, so
        // chars 0x30 and 0x42 give 0x3042.
        for (int index = 0; index < charArray.Length; ++index)
        {
            if (this.ContainsCode(charArray[index]))
            {
                str3 += charArray[index];
                continue;
            }
            char ch = (char)((charArray[index] & 255) << 8);
            if (index < charArray.Length - 1)
                ch = (char)(ch | (charArray[++index] & 255));
            str3 += ch;
        }
        return str3;
    }

    /// <summary>Returns the unicode sequences mapped to the specified code.</summary>
    public string[] GetUnicodeValues(int cid)
    {
        ArrayList arrayList;
        // A missing code gives an array holding one empty string, never an empty array.
        if (this.unicodeByCode.TryGetValue(cid, out arrayList) && arrayList != null && arrayList.Count > 0)
            return (string[])arrayList.ToArray(typeof(string));
        return new string[1] { string.Empty };
    }

    /// <summary>Gets the unicode sequence mapped to the code given in hexadecimal.</summary>
    public string GetUnicodeByHex(string cid)
    {
        // The text is parsed as hexadecimal, so "0041" looks up code 65.
        return this.GetUnicode(int.Parse(cid, NumberStyles.HexNumber));
    }

    /// <summary>Returns the codes mapped to the specified unicode sequence.</summary>
    public int[] GetCodesByName(string unicode)
    {
        unicode = unicode.ToUpper();
        ArrayList arrayList;
        if (this.cidMap.TryGetValue(unicode, out arrayList))
            return (int[])arrayList.ToArray(typeof(int));
        // An unknown sequence gives an array holding a single 0.
        return new int[1];
    }

    public int[] GetCodesByHexCode(int cid)
    {
        // No zero padding is added, so 65 becomes "41".
        string str = Convert.ToString(cid, 16).ToUpper();
        return this.GetCodesByName(str);
    }

    private CodeRange[] GetRanges()
    {
        // First pass finds the lowest and highest code; the second pass walks every integer
        // between them and skips the ones not mapped.
        int first = int.MaxValue;
        int last = int.MinValue;
        foreach (int key in this.unicodeByCode.Keys)
        {
            if (key < first)
                first = key;
            if (key > last)
                last = key;
        }
        ArrayList arrayList = new ArrayList();
        CodeRange range = new CodeRange(first, first, this.GetUnicode(first));
        for (int code = first + 1; code <= last; ++code)
        {
            if (!this.unicodeByCode.ContainsKey(code))
                continue;
            string unicode = this.GetUnicode(code);
            // Only a range whose IsMultiUnit is false can grow, and the next code must be
            // adjacent, its parsed value must equal range.GetDelta() plus the code, and the range
            // must not already span 256 codes (End - Start of 255).
            if (!range.IsMultiUnit())
            {
                int value = int.Parse(unicode, NumberStyles.HexNumber);
                if (range.End + 1 == code && range.GetDelta() + code == value && range.End - range.Start != 255)
                {
                    range.End = range.End + 1;
                    continue;
                }
            }
            // Any break closes the current range and starts a new one at this code, so the output
            // is ordered by code.
            arrayList.Add(range);
            range = new CodeRange(code, code, unicode);
        }
        // The last open range is never added inside the loop, so it is added here.
        arrayList.Add(range);
        return (CodeRange[])arrayList.ToArray(typeof(CodeRange));
    }

    private byte[] WriteRanges(out int ranges)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        using (StreamWriter streamWriter = new StreamWriter(memoryStream))
        {
            CodeRange[] codeRanges = this.GetRanges();
            // Ranges are written in blocks of 100, with the remainder in the last block: 250
            // ranges give 3 blocks of 100, 100 and 50.
            ranges = codeRanges.Length / 100 + 1;
            int num1 = codeRanges.Length % 100;
            int index1 = 0;
            for (int num2 = 0; num2 < ranges; ++num2)
            {
                int num3 = num2 == ranges - 1 ? num1 : 100;
                streamWriter.Write(num3);
                streamWriter.Write(" ");
                streamWriter.WriteLine(beginBfRange);
                for (int index2 = 0; index2 < num3; ++index2)
                {
                    CodeRange range = codeRanges[index1++];
                    // Start and end are formatted as at least four uppercase hex digits, and the
                    // destination is written as stored.
                    streamWriter.WriteLine(string.Format("<{0}> <{1}> <{2}>", (object)range.Start.ToString("X4"), (object)range.End.ToString("X4"), (object)range.Unicode));
                }
                streamWriter.WriteLine(endBfRange);
            }
            streamWriter.Flush();
            memoryStream.Seek(0L, SeekOrigin.Begin);
            return memoryStream.ToArray();
        }
    }

    private void WriteCodeSpaceRange(StreamWriter sw)
    {
        int key1 = int.MaxValue;
        int key2 = int.MinValue;
        // Only codes whose first sequence is at most 4 hex digits count toward the lowest and
        // highest code, which are then written as the one code space range.
        foreach (int key3 in this.unicodeByCode.Keys)
        {
            if (this.GetUnicode(key3).Length > 4)
                continue;
            if (key3 < key1)
                key1 = key3;
            if (key3 > key2)
                key2 = key3;
        }
        sw.WriteLine("1 " + begincodespacerange);
        sw.WriteLine(string.Format("<{0}> <{1}>", (object)key1.ToString("X4"), (object)key2.ToString("X4")));
        sw.WriteLine(endcodespacerange);
    }

    private void LoadCMap(Stream cMapStream)
    {
        using (StreamReader streamReader = new StreamReader(cMapStream))
        {
            try
            {
                // Holds the token read before the current one, so in "2 beginbfchar" the count 2
                // comes from key, and in "/Name usecmap" the map name does too.
                string key = string.Empty;
                while (!streamReader.EndOfStream)
                {
                    string str1 = this.ReadToken(streamReader);
                    switch (str1)
                    {
                        case begincodespacerange:
                            this.SkipCodeSpaceRange(streamReader);
                            break;
                        case beginBfChar:
                            this.LoadBfChar(streamReader, int.Parse(key), endBfChar);
                            break;
                        case beginBfRange:
                            this.LoadBfRange(streamReader, int.Parse(key), endBfRange);
                            break;
                        case beginCidchar:
                            this.LoadCidChar(streamReader, int.Parse(key), endCidchar);
                            break;
                        case beginCidrange:
                            this.LoadCidRange(streamReader, int.Parse(key), endCidRange);
                            break;
                        case usecmap:
                            // The flag stays set while the base map loads, so its /WMode cannot
                            // change this map's writing direction; the finally block clears it
                            // even if the load fails.
                            this.loadingUsedCMap = true;
                            try
                            {
                                this.LoadPredefinedCMap(key.Trim().TrimStart('/'));
                            }
                            finally
                            {
                                this.loadingUsedCMap = false;
                            }
                            break;
                        case wMode:
                            // The value is the token right after /WMode; 0 means horizontal, and
                            // any other number means vertical.
                            string mode = this.ReadToken(streamReader);
                            if (mode != null && mode != string.Empty && !this.loadingUsedCMap)
                                this.horizontalwriting = int.Parse(mode) == 0;
                            break;
                        case begin:
                            // Only a "%%BeginResource: CMap (name)" header sets the name, with the
                            // parentheses trimmed; a name containing "Identity" fixes the code
                            // length at 2 bytes.
                            if (this.ReadToken(streamReader) == "CMap")
                            {
                                this.name = this.ReadToken(streamReader).Trim('(', ')');
                                if (this.name.Contains("Identity"))
                                    this.codenamelength = 2;
                            }
                            break;
                    }
                    key = str1;
                }
            }
            catch (Exception ex)
            {
                // Errors are turned into EndOfStreamException only when the reader has reached the
                // end; any other error ends the load without a report, and the entries read so far
                // are kept.
                if (streamReader.EndOfStream)
                    throw new EndOfStreamException("encoding=", ex);
            }
        }
    }

    /// <summary>
    /// Returns the DataStream of the entry whose key is the resource name joined with resName, or
    /// null when there is no such entry.
    /// </summary>
    internal static Stream OpenResource(string resName)
    {
        string predefinedCMapsResourceName = "LanvoDex.dll";

        CMapCollection cmaps = null;
        ZipEntry file = null;

        using (Stream cMapStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(predefinedCMapsResourceName))
        {
            cmaps = new CMapCollection();
            cmaps.Load(cMapStream, false);
            cmaps.GetFiles().TryGetValue(predefinedCMapsResourceName + resName, out file);
        }
        if (file == null)
            return null;
        return file.DataStream;
    }

    private void LoadPredefinedCMap(string mapName)
    {
        using (Stream predefinedCMapStream = OpenResource(mapName))
        {
            // usecmap and the map-name constructors both come here, so an unknown name throws
            // ArgumentException instead of giving an empty map.
            if (predefinedCMapStream == null)
                throw new ArgumentException(string.Format("CMap {0} was not found.", mapName));
            this.LoadCMap(predefinedCMapStream);
        }
    }

    private void SkipCodeSpaceRange(StreamReader cMapStream)
    {
    }

    /// <summary>
    /// Each of count entries is a low and a high code in hex, followed by an array of destinations,
    /// one starting hex string, or a decimal number.
    /// </summary>
    private void LoadBfRange(StreamReader cMapStream, int count, string endstr)
    {
        for (int index = 0; index < count; ++index)
        {
            string str1 = this.ReadHex(cMapStream, '<', '>');
            string str2 = this.ReadHex(cMapStream, '<', '>');
            int num1 = int.Parse(str1, NumberStyles.HexNumber);
            int num2 = int.Parse(str2, NumberStyles.HexNumber);
            this.SkipWhitespace(cMapStream);
            if (cMapStream.Peek() == '[')
            {
                // Only the '[' is consumed; ReadHex skips any chars before each '<', so the
                // closing ']' is passed over when later tokens are read.
                cMapStream.Read();
                for (int cid = num1; cid <= num2; ++cid)
                {
                    string unicode = this.ReadHex(cMapStream, '<', '>');
                    bool flag = true;
                    for (int startIndex = 0; startIndex < unicode.Length; startIndex += 4)
                    {
                        // Each destination is split into chunks of up to four hex digits, and the
                        // first chunk becomes the code's main value, so <00410042> adds "0041" and
                        // then "0042".
                        this.AddEntry(cid, unicode.Substring(startIndex, Math.Min(4, unicode.Length - startIndex)), flag);
                        flag = false;
                    }
                }
            }
            else if (cMapStream.Peek() == '<')
            {
                string unicode = this.ReadHex(cMapStream, '<', '>');
                int length = unicode.Length;
                if (length > 8)
                {
                    // Strings longer than 8 digits are not counted upward, so they are accepted
                    // only for a single code.
                    if (num1 != num2)
                        throw new NotSupportedException("Ranges of long destination strings are not supported.");
                    bool flag = true;
                    for (int startIndex = 0; startIndex < unicode.Length; startIndex += 4)
                    {
                        this.AddEntry(num1, unicode.Substring(startIndex, Math.Min(4, unicode.Length - startIndex)), flag);
                        flag = false;
                    }
                }
                else
                {
                    int start = int.Parse(unicode, NumberStyles.HexNumber);
                    for (int cid = num1; cid <= num2; ++cid)
                    {
                        // The start value is counted up and padded to the source width, so <0010>
                        // <0012> <0041> maps 0x10, 0x11 and 0x12 to "0041", "0042" and "0043".
                        string sequence = (start + (cid - num1)).ToString(string.Format("X{0}", length));
                        bool flag = true;
                        for (int startIndex = 0; startIndex < unicode.Length; startIndex += 4)
                        {
                            this.AddEntry(cid, sequence.Substring(startIndex, Math.Min(4, unicode.Length - startIndex)), flag);
                            flag = false;
                        }
                    }
                }
            }
            else
            {
                // A bare number is decimal, and each code gets that number plus its offset in the
                // range as four hex digits, so 10 for codes 5 to 6 gives "000A" and "000B".
                int num4 = int.Parse(this.ReadToken(cMapStream));
                for (int cid = num1; cid <= num2; ++cid)
                    this.AddEntry(cid, (cid - num1 + num4).ToString("X4"), true);
            }
        }
        // Tokens up to the matching end keyword are skipped, and reaching the end of the stream
        // also stops the loop.
        while (this.ReadToken(cMapStream) != endstr && !AtEnd(cMapStream))
        {
        }
    }

    /// <summary>
    /// Takes the same three forms as LoadBfRange, but destinations are stored whole and are not
    /// split into four-digit chunks.
    /// </summary>
    private void LoadCidRange(StreamReader cMapStream, int count, string endstr)
    {
        for (int index = 0; index < count; ++index)
        {
            string str1 = this.ReadHex(cMapStream, '<', '>');
            string str2 = this.ReadHex(cMapStream, '<', '>');
            int num1 = int.Parse(str1, NumberStyles.HexNumber);
            int num2 = int.Parse(str2, NumberStyles.HexNumber);
            this.SkipWhitespace(cMapStream);
            if (cMapStream.Peek() == '[')
            {
                cMapStream.Read();
                for (int cid = num1; cid <= num2; ++cid)
                    this.AddEntry(cid, this.ReadHex(cMapStream, '<', '>'), true);
            }
            else if (cMapStream.Peek() == '<')
            {
                string unicode = this.ReadHex(cMapStream, '<', '>');
                int length = unicode.Length;
                if (length > 8)
                {
                    if (num1 != num2)
                        throw new NotSupportedException("Ranges of long destination strings are not supported.");
                    this.AddEntry(num1, unicode, true);
                }
                else
                {
                    int start = int.Parse(unicode, NumberStyles.HexNumber);
                    for (int cid = num1; cid <= num2; ++cid)
                        this.AddEntry(cid, (start + (cid - num1)).ToString(string.Format("X{0}", length)), true);
                }
            }
            else
            {
                int num3 = int.Parse(this.ReadToken(cMapStream));
                for (int cid = num1; cid <= num2; ++cid)
                    this.AddEntry(cid, (cid - num1 + num3).ToString("X4"), true);
            }
        }
        while (this.ReadToken(cMapStream) != endstr && !AtEnd(cMapStream))
        {
        }
    }

    /// <summary>
    /// A hex destination is stored as it is, and a decimal one becomes four hex digits, so
    /// "&lt;20&gt; 1" maps code 0x20 to "0001".
    /// </summary>
    private void LoadCidChar(StreamReader cMapStream, int count, string endstr)
    {
        for (int num1 = 0; num1 < count; ++num1)
        {
            string str1 = this.ReadHex(cMapStream, '<', '>');
            this.SkipWhitespace(cMapStream);
            string sequence;
            if (cMapStream.Peek() == '<')
                sequence = this.ReadHex(cMapStream, '<', '>');
            else
                sequence = int.Parse(this.ReadToken(cMapStream)).ToString("X4");
            int cid = int.Parse(str1, NumberStyles.HexNumber);
            this.AddEntry(cid, sequence, true);
        }
        while (this.ReadToken(cMapStream) != endstr && !AtEnd(cMapStream))
        {
        }
    }

    private void LoadBfChar(StreamReader cMapStream, int count, string endstr)
    {
        for (int num1 = 0; num1 < count; ++num1)
        {
            string str1 = this.ReadHex(cMapStream, '<', '>');
            this.SkipWhitespace(cMapStream);
            int cid = int.Parse(str1, NumberStyles.HexNumber);
            if (cMapStream.Peek() == '<')
            {
                string unicode = this.ReadHex(cMapStream, '<', '>');
                bool flag = true;
                // As in LoadBfRange, a long destination is split into four-digit chunks, and only
                // the first chunk goes to the front of the list.
                for (int startIndex = 0; startIndex < unicode.Length; startIndex += 4)
                {
                    this.AddEntry(cid, unicode.Substring(startIndex, Math.Min(4, unicode.Length - startIndex)), flag);
                    flag = false;
                }
            }
            else
            {
                int num2 = int.Parse(this.ReadToken(cMapStream));
                this.AddEntry(cid, num2.ToString("X4"), true);
            }
        }
        while (this.ReadToken(cMapStream) != endstr && !AtEnd(cMapStream))
        {
        }
    }

    /// <summary>
    /// Reads up to the next separator and consumes exactly one separator, so a run of separators
    /// yields empty tokens in between.
    /// </summary>
    private string ReadToken(StreamReader reader)
    {
        StringBuilder stringBuilder = new StringBuilder();
        while (!AtEnd(reader) && !this.IsSeparator(reader))
            stringBuilder.Append((char)reader.Read());
        if (!AtEnd(reader))
            reader.Read();
        return stringBuilder.ToString();
    }

    private string ReadHex(StreamReader cMapStream, char leftChar, char rightChar)
    {
        // Any chars before the opening delimiter are thrown away, which is how stray brackets and
        // words between hex strings are skipped.
        while (cMapStream.Peek() != leftChar && !AtEnd(cMapStream))
            cMapStream.Read();
        cMapStream.Read();
        this.SkipWhitespace(cMapStream);
        StringBuilder stringBuilder = new StringBuilder();
        // Digits stop at the closing delimiter or at the first separator; the char consumed after
        // any whitespace is normally the closing delimiter.
        while (!AtEnd(cMapStream) && !this.IsSeparator(cMapStream) && cMapStream.Peek() != rightChar)
            stringBuilder.Append((char)cMapStream.Read());
        if (!AtEnd(cMapStream))
        {
            this.SkipWhitespace(cMapStream);
            if (!AtEnd(cMapStream))
                cMapStream.Read();
        }
        return stringBuilder.ToString();
    }

    private void SkipWhitespace(StreamReader cMapStream)
    {
        while (!AtEnd(cMapStream) && this.IsSeparator(cMapStream))
            cMapStream.Read();
    }

    public static bool AtEnd(StreamReader reader)
    {
        return reader.EndOfStream;
    }

    private bool IsSeparator(StreamReader cMapStream)
    {
        // At the end of the stream Peek returns -1, which casts to U+FFFF, and that char is not in
        // the separator set.
        return ContainsOrdinal(separators, new string((char)cMapStream.Peek(), 1));
    }

    public static bool ContainsOrdinal(string str, string startStr)
    {
        // A null or empty argument on either side gives false.
        if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(startStr))
            return false;
        return str.IndexOf(startStr, StringComparison.Ordinal) >= 0;
    }

    static CMap()
    {
        // The separators are space, tab, carriage return, line feed, form feed and NUL.
        separators = " \t\r\n\f\0";
    }
}
