/*
 * Holds a two-way mapping between integer character codes and upper-case hexadecimal text strings,
 * and serializes it as CMap text. The mapping is built by hand through AddCharMapping and
 * AddMappingEntry, or by parsing a PostScript-style CMap stream. Parsing runs through
 * Init(Stream), which splits the input into tokens on the characters in s_delimiters. On each
 * begin keyword, Init hands the reader to a block reader that takes its entry count from the token
 * just before the keyword. A usecmap keyword recursively loads a named CMap from a zip archive
 * embedded in the assembly and merges it into the same dictionaries. Every added mapping updates
 * both the forward and reverse dictionaries, and when a PdfStream is attached it rewrites that
 * stream with the whole serialized CMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.IO;

/// <summary>
/// Each code's text list and each text's code list keep insertion order, except that entries added
/// with exists = true go to index 0, which is the slot GetFirstMappedValue reads.
/// </summary>
internal class CMap
{
    #region Fields

    /// <summary>
    /// These keywords are matched against whole tokens in Init. The begin keywords open blocks, and
    /// each block reader skips forward to the matching end keyword.
    /// </summary>
    private const string c_beginbfchar = "beginbfchar";
    private const string c_beginbfrange = "beginbfrange";
    private const string c_begincidchar = "begincidchar";
    private const string c_begincidrange = "begincidrange";
    private const string c_begincodespacerange = "begincodespacerange";
    private const string c_endbfchar = "endbfchar";
    private const string c_endbfrange = "endbfrange";
    private const string c_endcidchar = "endcidchar";
    private const string c_endcidrange = "endcidrange";
    private const string c_endcodespacerange = "endcodespacerange";
    private const string c_usecmap = "usecmap";
    /// <summary>
    /// In Init, the value belonging to /WMode or to the resource comment is read as the token right
    /// after it.
    /// </summary>
    private const string c_WMode = "/WMode";
    private const string c_BeginResource = "%%BeginResource:";

    // The CMap name, typically the same one passed into the constructor
    private string f_name;

    /// <summary>
    /// Comes from the constructor, or from a /WMode of 0 in a parsed stream; a /WMode read inside a
    /// usecmap parent is ignored.
    /// </summary>
    private bool f_vertical;

    // /Registry in the CIDSystemInfo dictionary
    private readonly string f_registry;

    // /Ordering in the CIDSystemInfo dictionary
    private readonly string f_ordering;

    // /Supplement in the CIDSystemInfo dictionary
    private readonly int f_supplement;

    // true while a referenced (usecmap) CMap is being read
    private bool f_inUsecmap;

    // largest number of bytes of a character code
    private int f_codespaceByteCount;

    // characters that separate tokens
    private static string s_delimiters;

    /// <summary>
    /// When this is set, the whole map is serialized again after every single addition.
    /// </summary>
    private PdfStream f_cmapStream;

    // whether the code length grows with the mapped codes
    private bool f_trackCodeLength = true;

    // Maps from a code to the text
    internal readonly Dictionary<int, ArrayList> codeToUnicode = new Dictionary<int, ArrayList>();

    // Maps from text to code
    private readonly Dictionary<string, ArrayList> f_rmapping = new Dictionary<string, ArrayList>();

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="CMap"/> class.
    /// </summary>
    public CMap()
        : this("", true, "", "", 0)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CMap"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="vertical">if set to <c>true</c> [vertical].</param>
    /// <param name="registry">The registry.</param>
    /// <param name="ordering">The ordering.</param>
    /// <param name="supplement">The supplement.</param>
    public CMap(string name, bool vertical, string registry, string ordering, int supplement)
    {
        f_name = name;
        f_vertical = vertical;
        f_registry = registry;
        f_ordering = ordering;
        f_supplement = supplement;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CMap"/> class from a CMap stream.
    /// </summary>
    /// <param name="stmIn">The STM in.</param>
    public CMap(Stream stmIn)
    {
        // EndOfStreamException thrown by Init is swallowed, so a stream that ends mid-block keeps
        // every mapping read before that point.
        try
        {
            Init(stmIn);
        }
        catch (EndOfStreamException)
        {
            // if we ran out of input, that is OK.
        }
    }

    /// <summary>
    /// The base constructor parses first, and only then is the length fixed, so whatever length was
    /// tracked during parsing is replaced by codeLength.
    /// </summary>
    public CMap(Stream stmIn, int codeLength) : this(stmIn)
    {
        // From now on AddMappingEntry no longer grows the length, because tracking is switched off
        // on the next line.
        f_codespaceByteCount = codeLength;
        f_trackCodeLength = false;
    }

    /// <summary>
    /// Loads the embedded CMap of that name; Init(string) throws ArgumentException when the archive
    /// has no entry with that name.
    /// </summary>
    public CMap(string name) {
        Init(name);
    }

    /// <summary>
    /// Loads the named embedded CMap first, then layers stmIn on top, so entries the parser inserts
    /// at the front come from stmIn. Unlike CMap(Stream), an EndOfStreamException from this second
    /// read is not caught.
    /// </summary>
    public CMap(Stream stmIn, string name) :this(name) {
        Init(stmIn);
    }

    /// <summary>
    /// Fills the separator set that IsWhitespace consults while tokenizing.
    /// </summary>
    static CMap()
    {
        s_delimiters = $"";
    }

    #region Initialization

    /// <summary>
    /// Gets the stream that receives the serialized CMap.
    /// </summary>
    public PdfStream GetCmapStream()
    {
        return f_cmapStream;
    }

    /// <summary>
    /// Sets the stream that receives the serialized CMap.
    /// </summary>
    public void SetCmapStream(PdfStream value)
    {
        f_cmapStream = value;
    }

    /// <summary>
    /// Gets the code space byte count.
    /// </summary>
    public int GetMaxCodeLength()
    {
        return f_codespaceByteCount;
    }

    /// <summary>
    /// Gets the CMap name.
    /// </summary>
    public string GetCmapName()
    {
        return f_name;
    }

    public bool IsVertical()
    {
        return f_vertical;
    }

    /// <summary>
    /// Gets the name of the registry collection.
    /// </summary>
    public string GetRegistry()
    {
        return f_registry;
    }

    /// <summary>
    /// Gets the name of the ordering collection.
    /// </summary>
    public string GetOrdering()
    {
        return f_ordering;
    }

    /// <summary>
    /// Gets the supplement num.
    /// </summary>
    public int GetSupplement()
    {
        return f_supplement;
    }

    /// <summary>
    /// Gets the mapped codes.
    /// </summary>
    public int[] GetMappedCodes()
    {
        // Codes come out in the dictionary's enumeration order, which is not necessarily numeric
        // order.
        return (int[])new ArrayList(codeToUnicode.Keys).ToArray(typeof(int));
    }

    /// <summary>
    /// Loads the embedded archive.
    /// </summary>
    /// <returns></returns>
    internal ZipArchive LoadEmbeddedArchive()
    {
        // Reads the embedded resource into a ZipArchive. The resource stream is disposed whether
        // or not ReadArchive throws.
        string resourceName = "";
        ZipArchive tree = null;

        System.IO.Stream stm = System.Reflection.Assembly.GetExecutingAssembly()
            .GetManifestResourceStream(resourceName);
        try
        {
            tree = new ZipArchive();
            tree.ReadArchive(stm, false);
        }
        finally
        {
            if (stm != null)
                stm.Dispose();
        }

        return tree;
    }

    /// <summary>
    /// Adds the mapping.
    /// </summary>
    /// <param name="cid">The cid.</param>
    /// <param name="text">The text.</param>
    /// <param name="exists">if set to <c>true</c> the text is put first.</param>
    public void AddCharMapping(int cid, string text, bool exists)
    {
        // Passes no source hex, so AddMappingEntry derives the code byte length from the text
        // length instead.
        AddMappingEntry(cid, "", text, exists);
    }

    /// <summary>
    /// Adds the mapping.
    /// </summary>
    /// <param name="cid">The cid.</param>
    /// <param name="ws">The source code as hex string.</param>
    /// <param name="text">The text.</param>
    /// <param name="exists">if set to <c>true</c> the text is put first.</param>
    public void AddMappingEntry(int cid, string ws, string text, bool exists)
    {
        int byteLength;

        // The byte length is half the number of hex digits: ws "0A1B" gives 2, and with no ws a
        // text "00410042" gives 4.
        if (ws != null && ws != "")
            byteLength = ws.Length / 2;
        else
            byteLength = text.Length / 2;

        // The tracked length only ever grows, and only while tracking is on; the CMap(Stream, int)
        // constructor turns it off.
        if (f_trackCodeLength && f_codespaceByteCount < byteLength)
            f_codespaceByteCount = byteLength;

        // Texts are stored upper-cased, and GetCodesByName upper-cases its query too, so lookups
        // match whatever the case of the hex digits.
        text = text.ToUpper();

        // Duplicates are not merged: adding the same cid and text twice stores that text twice.
        if (!codeToUnicode.ContainsKey(cid))
            codeToUnicode[cid] = new ArrayList();

        // With exists = true the text goes to index 0, which makes it the value
        // GetFirstMappedValue returns.
        if (exists)
            codeToUnicode[cid].Insert(0, text);
        else
            codeToUnicode[cid].Add(text);

        if (!f_rmapping.ContainsKey(text))
            f_rmapping[text] = new ArrayList();

        // The reverse list follows the same rule, so the first code listed for a text is the one
        // most recently added with exists = true.
        if (exists)
            f_rmapping[text].Insert(0, cid);
        else
            f_rmapping[text].Add(cid);

        // Rewrites the attached stream with the entire map, so parsing n mappings serializes the
        // map n times.
        if (GetCmapStream() != null)
        {
            byte[] data = ToBytes();
            GetCmapStream().SetBytes(data);
        }
    }

    /// <summary>
    /// Checks whether an embedded CMap with the given name exists.
    /// </summary>
    public static bool HasEmbeddedResource(string name)
    {
        // Opens the whole embedded archive just to test whether the entry is present; the entry
        // stream, if there is one, is disposed at once.
        using (Stream stm = OpenEmbeddedStream(name))
            return stm != null;
    }

    /// <summary>
    /// Perform CMap object serialization
    /// </summary>
    /// <returns></returns>
    public byte[] ToBytes()
    {
        return BuildCMapBytes(GetCmapName(),
            IsVertical(), GetRegistry(),
            GetOrdering(), GetSupplement());
    }

    /// <summary>
    /// Perfoms the serialization.
    /// </summary>
    /// <param name="name">The CMap name.</param>
    /// <param name="isvertical">if set to <c>true</c> [isvertical].</param>
    /// <param name="registry">The registry.</param>
    /// <param name="ordering">The ordering.</param>
    /// <param name="supplement">The supplement.</param>
    /// <returns></returns>
    public byte[] BuildCMapBytes(string name, bool isvertical, string registry, string ordering, int supplement)
    {
        // Output order is header and CIDSystemInfo, then the code space range, then the bfrange
        // blocks, then the closing lines.
        using (MemoryStream stm = new MemoryStream())
        using (StreamWriter writer = new StreamWriter(stm))
        {
            int nLengthOfHexString;
            // The mapping blocks are built in a separate buffer before any header text is written.
            byte[] array = SaveMapping(out nLengthOfHexString);

            writer.WriteLine("/CMapName currentdict /CMap defineresource pop");
            writer.WriteLine(string.Empty);
            writer.WriteLine("10 dict begin");
            writer.WriteLine(string.Empty);
            writer.WriteLine("");
            writer.WriteLine(string.Empty);
            writer.WriteLine("/CIDSystemInfo 3 dict dup begin");

            writer.WriteLine(" /Registry ({0}) def", registry);
            writer.WriteLine(" /Ordering ({0}) def", ordering);
            writer.WriteLine(" /Supplement {0} def", supplement);

            writer.WriteLine("end def");
            writer.WriteLine(string.Empty);

            writer.WriteLine("/CMapName /{0} def", name);
            writer.WriteLine("/CMapType 1 def");

            // Writes 0 when isvertical is true and 1 otherwise. Init reads a 0 back as vertical,
            // so the flag survives a round trip through this class.
            writer.WriteLine("/WMode {0} def", isvertical ? 0 : 1);

            SaveCMapInformation(writer);

            // The data is saved in array, we now write to real stream
            writer.Flush();
            // The flush just above is what puts the header text ahead of these raw bytes; without
            // it the buffered header would land after the mapping blocks.
            stm.Write(array, 0, array.Length);

            writer.WriteLine("endcmap");
            writer.WriteLine("CMapName currentdict /CMap undefineresource pop");
            writer.WriteLine("endend");
            writer.WriteLine("");
            // Flushes again so the closing lines reach the memory stream before it is copied out.
            writer.Flush();

            stm.Seek(0, SeekOrigin.Begin);
            return stm.ToArray();
        }
    }

    /// <summary>
    /// Clears the mappings and reads them again from the stream.
    /// </summary>
    public void ReloadFromStream(Stream stm)
    {
        codeToUnicode.Clear();
        // Unlike the stream constructor, this path lets an EndOfStreamException from Init reach
        // the caller.
        Init(stm);
    }

    /// <summary>
    /// Gets the first text mapped to the code.
    /// </summary>
    public string GetFirstMappedValue(int cid)
    {
        ArrayList values;
        // An unmapped code and a code with an empty list both yield an empty string, never null.
        if (!codeToUnicode.TryGetValue(cid, out values))
            values = null;

        if (values != null && values.Count > 0)
            return (string)values[0];

        return string.Empty;
    }

    public bool HasCodeMapping(int cid)
    {
        return codeToUnicode.ContainsKey(cid);
    }

    /// <summary>
    /// Decodes text with the encoding of this CMap.
    /// </summary>
    public string DecodeShiftJisText(string text)
    {
        if (GetCmapName() == "" || GetCmapName() == "")
        {
            // Code page 932 is Shift JIS. Each char of text is truncated to one byte before
            // decoding.
            Encoding encoding = Encoding.GetEncoding(932);
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)text[i];
            return encoding.GetString(bytes);
        }

        string encodingName = GetCmapName().ToUpper(CultureInfo.InvariantCulture);
        Encoding.GetEncoding(encodingName);

        string result = "";
        char[] chars = text.ToCharArray();
        // In this branch a char that is itself a mapped code passes through unchanged. Any other
        // char is paired with the next char: their low bytes form one 16-bit value, so chars 0x82
        // and 0xA0 give 0x82A0. A last unpaired char such as 0x41 becomes 0x4100.
        for (int i = 0; i < chars.Length; i++)
        {
            // The char converts implicitly to an int code for the lookup.
            if (HasCodeMapping(chars[i]))
            {
                result = result + chars[i];
                continue;
            }

            char value = (char)((chars[i] & 255) << 8);
            if (i < chars.Length - 1)
                value = (char)(value | (chars[++i] & 255));
            result = result + value;
        }
        return result;
    }

    /// <summary>
    /// Gets all texts mapped to the code.
    /// </summary>
    public string[] GetMappedValues(int cid)
    {
        ArrayList values;
        if (!codeToUnicode.TryGetValue(cid, out values))
            values = null;

        // When the code has no texts, the result is a one-element array holding an empty string,
        // not an empty array.
        if (values != null && values.Count > 0)
            return (string[])values.ToArray(typeof(string));

        return new string[] { string.Empty };
    }

    /// <summary>
    /// Gets the cid mapping of a code given as hexadecimal digits.
    /// </summary>
    /// <param name="cid">The cid.</param>
    /// <returns></returns>
    public string GetCodeValueFromHex(string cid)
    {
        // The input is hex digits without a 0x prefix, so "1F" looks up code 31. Invalid digits
        // throw FormatException.
        return GetFirstMappedValue(int.Parse(cid, NumberStyles.HexNumber));
    }

    /// <summary>
    /// Gets the codes mapped to the text.
    /// </summary>
    public int[] GetCodesByName(string text)
    {
        // Upper-cased to match the form in which AddMappingEntry stores texts.
        text = text.ToUpper();
        ArrayList codes;
        if (f_rmapping.TryGetValue(text, out codes))
            return (int[])codes.ToArray(typeof(int));

        // Unknown text yields new int[1], an array holding a single 0.
        return new int[1];
    }

    /// <summary>
    /// Gets the codes mapped to the text given as a number.
    /// </summary>
    public int[] GetCodesByCode(int value)
    {
        // The number becomes upper-case hex with no padding: 65 becomes "41", which matches a
        // stored "41" but not a stored "0041".
        string text = Convert.ToString(value, 16).ToUpper();
        return GetCodesByName(text);
    }

    /// <summary>
    /// Collects consecutive mappings into ranges.
    /// </summary>
    private CodeRange[] BuildRanges()
    {
        // Finds the smallest and largest codes, then walks every integer between them in order,
        // skipping codes that have no mapping.
        int nbV = int.MaxValue;
        int nEv = int.MinValue;

        foreach (int value in codeToUnicode.Keys)
        {
            if (nbV > value)
                nbV = value;

            if (nEv < value)
                nEv = value;
        }

        ArrayList list = new ArrayList();
        // The first range starts at the smallest code, with that code's first text.
        CodeRange r = new CodeRange(nbV, nbV, GetFirstMappedValue(nbV));

        for (int i = nbV + 1; i <= nEv; i++)
        {
            if (!codeToUnicode.ContainsKey(i))
                continue;

            string text = GetFirstMappedValue(i);

            // A range whose text CodeRange reports as multi-char is never extended: it is closed,
            // and a new range starts at i.
            if (r.IsMultiChar())
            {
                list.Add(r);
                r = new CodeRange(i, i, text);
                continue;
            }

            // The first text is parsed as hex, so a text that is not hex throws FormatException
            // here.
            int number = int.Parse(text, NumberStyles.HexNumber);

            // A new range starts when i is not adjacent to the range, when the range's delta plus
            // i differs from the parsed text, or when the range already spans 256 codes. For
            // example, with a delta of 0x21, code 0x21 stays in the range only if its text parses
            // to 0x42.
            if (r.cidHigh + 1 != i || r.GetDelta() + i != number || r.cidHigh - r.cidLow == 255)
            {
                list.Add(r);
                r = new CodeRange(i, i, text);
            }
            else
            {
                // Extends the current range by one code.
                r.cidHigh = r.cidHigh + 1;
            }
        }

        list.Add(r);
        return (CodeRange[])list.ToArray(typeof(CodeRange));
    }

    /// <summary>
    /// Saves the mapping.
    /// </summary>
    /// <param name="nLengthOfHexString">Number of written bfrange blocks.</param>
    /// <returns></returns>
    private byte[] SaveMapping(out int nLengthOfHexString)
    {
        using (MemoryStream stm = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stm);
            CodeRange[] list = BuildRanges();

            // Ranges are written in blocks of at most 100. For 250 ranges, chunks is 3 and rest is
            // 50, giving blocks of 100, 100 and 50.
            int chunks = list.Length / 100 + 1;
            int rest = list.Length % 100;
            // The out value receives the number of blocks written.
            nLengthOfHexString = chunks;

            int offset = 0;

            for (int index = 0; index < chunks; index++)
            {
                int size = (index == chunks - 1) ? rest : 100;
                writer.Write(size);
                writer.Write(" beginbfrange");
                writer.WriteLine();

                for (int j = 0; j < size; j++)
                {
                    CodeRange r = list[offset++];
                    // Codes are written as at least four upper-case hex digits; the target value
                    // is written exactly as stored.
                    writer.WriteLine(
                        string.Format("<{0}> <{1}> <{2}>", r.cidLow.ToString("X4"), r.cidHigh.ToString("X4"), r.cidValue));
                }

                writer.WriteLine("endbfrange");
            }

            // Flushes the writer so all buffered text reaches the memory stream before ToArray
            // copies it.
            writer.Flush();
            stm.Seek(0, SeekOrigin.Begin);
            return stm.ToArray();
        }
    }

    /// <summary>
    /// Saves the map.
    /// </summary>
    private void SaveCMapInformation(StreamWriter Writer)
    {
        // Codes whose first text is longer than four characters are left out of the min/max scan.
        int min = int.MaxValue;
        int max = int.MinValue;

        // In the code space we need too keep track of the smallest and largest values
        foreach (int value in codeToUnicode.Keys)
        {
            if (GetFirstMappedValue(value).Length > 4)
                continue;

            if (value < min)
                min = value;

            if (value > max)
                max = value;
        }

        Writer.WriteLine("2 begincodespacerange");
        // Writes a single range from the smallest to the largest qualifying code, each as at least
        // four hex digits.
        Writer.WriteLine("<{0}> <{1}>", min.ToString("X4"), max.ToString("X4"));
        Writer.WriteLine("endcodespacerange");
    }

    /// <summary>
    /// Reads an entire stream and keeps the data that goes into the CMap.
    /// </summary>
    /// <param name="stm">Stream to read the CMap from.</param>
    private void Init(Stream stm)
    {
        // Disposing the StreamReader at the end also closes stm, so the caller's stream cannot be
        // reused afterwards.
        using (var reader = new StreamReader(stm))
        {
            try
            {
                // previous holds the token just before the current one. Block keywords read their
                // entry count from it, and usecmap reads the parent CMap name from it.
                string previous = string.Empty;

                while (!reader.EndOfStream)
                {
                    var bb = ReadToken(reader);
                    switch (bb)
                    {
                        case c_begincodespacerange:
                            ReadCodespacerange(reader);
                            break;
                        case c_beginbfchar:
                            // int.Parse throws when the count token is not a plain integer; that
                            // exception is handled by the catch at the end of this method.
                            ReadBfchar(reader, int.Parse(previous), c_endbfchar);
                            break;
                        case c_beginbfrange:
                            ReadBfrange(reader, int.Parse(previous), c_endbfrange);
                            break;
                        case c_begincidchar:
                            ReadCidchar(reader, int.Parse(previous), c_endcidchar);
                            break;
                        case c_begincidrange:
                            ReadCidrange(reader, int.Parse(previous), c_endcidrange);
                            break;
                        case c_usecmap:
                            // The flag stops a parent CMap's /WMode from overriding this one. The
                            // finally block resets it even if loading the parent throws.
                            f_inUsecmap = true;
                            try
                            {
                                // Strips the leading slash of the name, so "/Base" becomes "Base",
                                // and loads that embedded CMap into the same dictionaries.
                                Init(previous.Trim().TrimStart('/'));
                            }
                            finally
                            {
                                f_inUsecmap = false;
                            }
                            break;
                        case c_WMode:
                            string mode = ReadToken(reader);
                            // Only a value of 0 marks the map vertical. An empty token leaves the
                            // flag unchanged.
                            if (mode != null && mode != string.Empty && !f_inUsecmap)
                                f_vertical = int.Parse(mode) == 0;
                            break;
                        case c_BeginResource:
                            string kind = ReadToken(reader);
                            if (kind == "")
                            {
                                string name = ReadToken(reader);
                                f_name = name.Trim('(', ')');
                                if (f_name.Contains(""))
                                    f_codespaceByteCount = 2;
                            }
                            break;
                    }

                    // Every token becomes previous, including ones that matched no case, so a
                    // count must come immediately before its keyword.
                    previous = bb;
                }
            }
            catch (Exception ex)
            {
                // An exception raised once the reader is at the end becomes an
                // EndOfStreamException, which CMap(Stream) swallows. An exception raised before
                // the end is caught here and ends parsing with the mappings read so far.
                if (reader.EndOfStream)
                    throw new EndOfStreamException("", ex);
            }
        }
    }

    /// <summary>
    /// Opens the embedded CMap with the given name.
    /// </summary>
    internal static Stream OpenEmbeddedStream(string name)
    {
        string resourceName = "";
        ZipArchive archive = null;
        EmbeddedCMap entry = null;

        System.IO.Stream stm = System.Reflection.Assembly.GetExecutingAssembly()
            .GetManifestResourceStream(resourceName);
        try
        {
            archive = new ZipArchive();
            archive.ReadArchive(stm, false);
            // Looks the entry up by name in the dictionary returned by EntriesByName.
            entry = archive.EntriesByName()["" + name];
        }
        finally
        {
            if (stm != null)
                stm.Dispose();
        }

        // A missing entry yields null; HasEmbeddedResource reports that as false, and Init(string)
        // turns it into ArgumentException.
        if (entry == null)
            return null;

        return entry.OpenStream();
    }

    /// <summary>
    /// Reads the embedded CMap with the given name.
    /// </summary>
    private void Init(string name)
    {
        using (Stream stm = OpenEmbeddedStream(name))
        {
            // The message is formatted with the requested name.
            if (stm == null)
                throw new ArgumentException(string.Format("", name));

            Init(stm);
        }
    }

    private void ReadCodespacerange(StreamReader reader)
    {
    }

    /// <summary>
    /// Reads the bfrange.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="len">The number of entries.</param>
    /// <param name="endToken">The closing keyword.</param>
    private void ReadBfrange(StreamReader reader, int len, string endToken)
    {
        // Reads exactly len entries. Each entry is a low and a high source code in angle brackets,
        // followed by an array of targets, one hex target, or a bare decimal number.
        for (int n = 0; n < len; n++)
        {
            string low = ReadDelimited(reader, '<', '>');
            string high = ReadDelimited(reader, '<', '>');
            int nSrcCodeLowerRange = int.Parse(low, NumberStyles.HexNumber);
            int nSrcCodeHigerRange = int.Parse(high, NumberStyles.HexNumber);
            SkipWhitespace(reader);

            // Array form: one bracketed target for each code from low to high, consumed in order.
            // The closing ']' is left for the end-keyword scan below.
            if (reader.Peek() == '[')
            {
                reader.Read();
                for (int nDstCodeValue = nSrcCodeLowerRange; nDstCodeValue <= nSrcCodeHigerRange; nDstCodeValue++)
                {
                    string strToken = ReadDelimited(reader, '<', '>');
                    bool exists = true;
                    // Targets are split into four-digit pieces, so <00660069> gives 0066 and then
                    // 0069. The first piece goes to the front of the code's list and later pieces
                    // go to the end.
                    for (int i = 0; i < strToken.Length; i += 4)
                    {
                        AddCharMapping(nDstCodeValue, strToken.Substring(i, Math.Min(4, strToken.Length - i)), exists);
                        exists = false;
                    }
                }
            }
            else if (reader.Peek() == '<')
            {
                string strToken = ReadDelimited(reader, '<', '>');
                int length = strToken.Length;

                // More than eight hex digits means a multi-character target. That is allowed only
                // when the range covers a single code; otherwise NotSupportedException is thrown.
                if (length > 8)
                {
                    if (nSrcCodeLowerRange != nSrcCodeHigerRange)
                        throw new NotSupportedException(nameof(ReadBfrange));

                    bool exists = true;
                    for (int i = 0; i < strToken.Length; i += 4)
                    {
                        AddCharMapping(nSrcCodeLowerRange, strToken.Substring(i, Math.Min(4, strToken.Length - i)), exists);
                        exists = false;
                    }
                }
                else
                {
                    // Up to eight digits: the target grows by one per code and is padded back to
                    // its original width, so <0020> <0022> <0041> gives 0041, 0042 and 0043.
                    int start = int.Parse(strToken, NumberStyles.HexNumber);
                    for (int nDstCodeValue = nSrcCodeLowerRange; nDstCodeValue <= nSrcCodeHigerRange; nDstCodeValue++)
                    {
                        // An eight-digit target grows as one number before it is split: 00410042
                        // plus one gives 00410043, which becomes 0041 and 0043.
                        string hexadecimal = (start + (nDstCodeValue - nSrcCodeLowerRange)).ToString(string.Format("X{0}", length));
                        bool exists = true;
                        for (int i = 0; i < length; i += 4)
                        {
                            AddCharMapping(nDstCodeValue, hexadecimal.Substring(i, Math.Min(4, length - i)), exists);
                            exists = false;
                        }
                    }
                }
            }
            else
            {
                // Bare decimal start: codes map to start, start+1, and so on, each as four hex
                // digits, so a start of 10 gives 000A.
                int start = int.Parse(ReadToken(reader));
                for (int nDstCodeValue = nSrcCodeLowerRange; nDstCodeValue <= nSrcCodeHigerRange; nDstCodeValue++)
                {
                    string hexadecimal = (nDstCodeValue - nSrcCodeLowerRange + start).ToString("X4");
                    AddCharMapping(nDstCodeValue, hexadecimal, true);
                }
            }
        }

        // Skips tokens until the end keyword or the end of input, discarding whatever is left
        // after the last entry.
        while (ReadToken(reader) != endToken && !IsAtEnd(reader))
        {
        }
    }

    /// <summary>
    /// Reads the cidrange.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="len">The number of entries.</param>
    /// <param name="endToken">The closing keyword.</param>
    private void ReadCidrange(StreamReader reader, int len, string endToken)
    {
        // Accepts the same entry forms as ReadBfrange, but never splits targets: each code gets
        // its whole target text once, at the front of its list.
        for (int n = 0; n < len; n++)
        {
            string low = ReadDelimited(reader, '<', '>');
            string high = ReadDelimited(reader, '<', '>');
            int lhs = int.Parse(low, NumberStyles.HexNumber);
            int rhs = int.Parse(high, NumberStyles.HexNumber);
            SkipWhitespace(reader);

            if (reader.Peek() == '[')
            {
                reader.Read();
                for (int nTokenValue = lhs; nTokenValue <= rhs; nTokenValue++)
                {
                    string strToken = ReadDelimited(reader, '<', '>');
                    AddCharMapping(nTokenValue, strToken, true);
                }
            }
            else if (reader.Peek() == '<')
            {
                string strToken = ReadDelimited(reader, '<', '>');
                int length = strToken.Length;

                if (length > 8)
                {
                    if (lhs != rhs)
                        throw new NotSupportedException(nameof(ReadCidrange));

                    AddCharMapping(lhs, strToken, true);
                }
                else
                {
                    int start = int.Parse(strToken, NumberStyles.HexNumber);
                    for (int nTokenValue = lhs; nTokenValue <= rhs; nTokenValue++)
                    {
                        // The target is incremented and re-padded to the original width, so <0010>
                        // <0011> <00AB> gives 00AB and 00AC.
                        string text = (start + (nTokenValue - lhs)).ToString(string.Format("X{0}", length));
                        AddCharMapping(nTokenValue, text, true);
                    }
                }
            }
            else
            {
                int start = int.Parse(ReadToken(reader));
                for (int nTokenValue = lhs; nTokenValue <= rhs; nTokenValue++)
                {
                    string text = (nTokenValue - lhs + start).ToString("X4");
                    AddCharMapping(nTokenValue, text, true);
                }
            }
        }

        while (ReadToken(reader) != endToken && !IsAtEnd(reader))
        {
        }
    }

    /// <summary>
    /// Each entry is a bracketed source code followed by either a bracketed hex target or a decimal
    /// number.
    /// </summary>
    private void ReadCidchar(StreamReader reader, int len, string endToken)
    {
        for (int n = 0; n < len; n++)
        {
            string strToken = ReadDelimited(reader, '<', '>');
            SkipWhitespace(reader);
            string text;

            if (reader.Peek() == '<')
            {
                text = ReadDelimited(reader, '<', '>');
            }
            else
            {
                int value = int.Parse(ReadToken(reader));
                // A decimal target becomes four hex digits, so 300 gives 012C.
                text = value.ToString("X4");
            }

            // Passes the source digits, so the tracked code length comes from the source code
            // rather than from the target.
            AddMappingEntry(int.Parse(strToken, NumberStyles.HexNumber), strToken, text, true);
        }

        while (ReadToken(reader) != endToken && !IsAtEnd(reader))
        {
        }
    }

    /// <summary>
    /// Works like ReadCidchar, except that a bracketed target is split into four-digit pieces and
    /// no source digits are passed, so the code length is derived from each piece.
    /// </summary>
    private void ReadBfchar(StreamReader reader, int len, string endToken)
    {
        for (int n = 0; n < len; n++)
        {
            string strToken = ReadDelimited(reader, '<', '>');
            SkipWhitespace(reader);
            int code = int.Parse(strToken, NumberStyles.HexNumber);

            if (reader.Peek() == '<')
            {
                string t = ReadDelimited(reader, '<', '>');
                bool exists = true;
                for (int i = 0; i < t.Length; i += 4)
                {
                    AddCharMapping(code, t.Substring(i, Math.Min(4, t.Length - i)), exists);
                    exists = false;
                }
            }
            else
            {
                int value = int.Parse(ReadToken(reader));
                AddCharMapping(code, value.ToString("X4"), true);
            }
        }

        while (ReadToken(reader) != endToken && !IsAtEnd(reader))
        {
        }
    }

    /// <summary>
    /// Reads the next token up to a delimiter.
    /// </summary>
    private string ReadToken(StreamReader reader)
    {
        // Collects characters up to a separator or the end of input, then consumes that single
        // separator. A run of separators therefore produces empty tokens.
        StringBuilder sb = new StringBuilder();

        while (!IsAtEnd(reader) && !IsWhitespace(reader))
            sb.Append((char)reader.Read());

        if (!IsAtEnd(reader))
            reader.Read();

        return sb.ToString();
    }

    /// <summary>
    /// Reads the text enclosed by the given characters.
    /// </summary>
    private string ReadDelimited(StreamReader reader, char open, char close)
    {
        // Discards everything before the opening character. If no opening character is found, the
        // read at the end consumes nothing and the result is empty.
        while (reader.Peek() != open)
        {
            if (IsAtEnd(reader))
                break;
            reader.Read();
        }

        reader.Read();
        SkipWhitespace(reader);
        StringBuilder sb = new StringBuilder();

        // Stops at a separator or at the close character, after skipping any separators just
        // inside the open character.
        while (!IsAtEnd(reader) && !IsWhitespace(reader) && reader.Peek() != close)
            sb.Append((char)reader.Read());

        // Skips trailing separators, then consumes one character, which is the close character
        // when the digits run straight into it.
        if (!IsAtEnd(reader))
        {
            SkipWhitespace(reader);
            if (!IsAtEnd(reader))
                reader.Read();
        }

        return sb.ToString();
    }

    private void SkipWhitespace(StreamReader reader)
    {
        while (!IsAtEnd(reader) && IsWhitespace(reader))
            reader.Read();
    }

    public static bool IsAtEnd(StreamReader reader)
    {
        return reader.EndOfStream;
    }

    private bool IsWhitespace(StreamReader reader)
    {
        // At the end of input Peek returns -1, which casts to char 0xFFFF; callers check IsAtEnd
        // first.
        return ContainsText(s_delimiters, new string((char)reader.Peek(), 1));
    }

    public static bool ContainsText(string text, string value)
    {
        // Returns false when either string is null or empty; otherwise it runs an ordinal
        // substring test, so a one-character value tests membership in the set.
        if (string.IsNullOrEmpty(value))
            return false;

        if (string.IsNullOrEmpty(text))
            return false;

        return text.IndexOf(value, StringComparison.Ordinal) >= 0;
    }
    #endregion
}
