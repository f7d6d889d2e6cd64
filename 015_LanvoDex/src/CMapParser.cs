using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Globalization;


/// <summary>
/// This class provides the capability to parse and use PDF (PostScript) CMapping streams.
/// This stream is a simple dictionary(but using postscript syntax) that describes mappings from
/// CIDs to Unicodes.  This is to be used when extracting text from a PDF document.
/// </summary>
internal class CMapParser
{
    private const string BeginBfChar = "beginbfchar";
    private const string BeginBfRange = "beginbfrange";
    private const string BeginCidChar = "begincidchar";
    private const string BeginCidRange = "begincidrange";
    private const string BeginCodeSpaceRange = "begincodespacerange";
    private const string EndBfChar = "endbfchar";
    private const string EndBfRange = "endbfrange";
    private const string EndCidChar = "endcidchar";
    private const string EndCidRange = "endcidrange";
    private const string EndCodeSpaceRange = "endcodespacerange";
    private const string UseCMapOperator = "usecmap";
    private const string WModeKey = "/WMode";
    private const string BeginResource = "%%BeginResource:";

    private string cmapName;
    private bool isVertical;
    private readonly string registry;
    private readonly string ordering;
    private readonly int supplement;
    private bool loadingUseCMap;
    private int expectedCount;
    private static string delimiters;
    private PdfStream outputStream;
    private bool isCountVariable = true;
    internal readonly Dictionary<int, ArrayList> unicodeByCode = new Dictionary<int, ArrayList>();
    private readonly Dictionary<string, ArrayList> codesByUnicode = new Dictionary<string, ArrayList>();

    static CMapParser()
    {
        delimiters = " \t\r\n";
    }

    public CMapParser()
    {
        cmapName = "UCS";
        isVertical = true;
        registry = "Identity";
        ordering = "H";
        supplement = 0;
    }

    public CMapParser(
        string nameValue,
        bool vertical,
        string registry,
        string ordering,
        int supplement )
    {
        cmapName = nameValue;
        isVertical = vertical;
        this.registry = registry;
        this.ordering = ordering;
        this.supplement = supplement;
    }


    /// <summary>
    /// Constructs private instance of the <see cref="CMapParser"/> class.
    /// </summary>
    /// <param name="stream">Input stream containing CMap.</param>
    public CMapParser(
        Stream stream )
    {
        try
        {
            Parse( stream );
        }
        catch (EndOfStreamException)
        {
            // for embedded cmaps
        }
    }


    /// <summary>
    /// Constructs private instance of the <see cref="CMapParser"/> class.
    /// </summary>
    /// <param name="stream">Input stream containing CMap.</param>
    /// <param name="encodingSize">Size of encoding.</param>
    public CMapParser(
        Stream  stream,
        int encodingSize )
        : this( stream )
    {
        expectedCount = encodingSize;
        isCountVariable = false;
    }


    /// <summary>
    /// Constructs private instance of the <see cref="CMapParser"/> class.
    /// </summary>
    /// <param name="cmapName">Name of the CMap.</param>
    public CMapParser(
        string cmapName )
    {
        LoadByName( cmapName );
    }


    /// <summary>
    /// Constructs private instance of the <see cref="CMapParser"/> class.
    /// </summary>
    /// <param name="stream">Input stream containing CMap.</param>
    /// <param name="cmapName">Name of the CMap.</param>
    public CMapParser(
        Stream  stream,
        string cmapName )
        : this( cmapName )
    {
        Parse( stream );
    }


    /// <summary>
    /// Gets the stream that receives the encoded CMap after each change.
    /// </summary>
    public PdfStream GetWriter()
    {
        return outputStream;
    }


    /// <summary>
    /// Sets the stream that receives the encoded CMap after each change.
    /// </summary>
    public void SetWriter( PdfStream value )
    {
        outputStream = value;
    }


    /// <summary>
    /// Get the number of bytes that each character in the
    /// string to be encoded requires.
    /// </summary>
    public int GetExpectedCount()
    {
        return expectedCount;
    }


    /// <summary>
    /// Gets the name.
    /// </summary>
    public string GetCMapName()
    {
        return cmapName;
    }


    /// <summary>
    /// Gets the vertical.
    /// </summary>
    public bool GetIsVertical()
    {
        return isVertical;
    }


    /// <summary>
    /// Gets the registry.
    /// </summary>
    public string GetRegistry()
    {
        return registry;
    }


    /// <summary>
    /// Gets the ordering.
    /// </summary>
    public string GetOrdering()
    {
        return ordering;
    }

    /// <summary>
    /// Gets the supplement.
    /// </summary>
    public int GetSupplement()
    {
        return supplement;
    }

    /// <summary>
    /// Gets the available character codes.
    /// </summary>
    public int[] GetCidKeys()
    {
        return new ArrayList( unicodeByCode.Keys ).ToArray( typeof(int) ) as int[];
    }

    /// <summary>
    /// Loads the embedded CMap archive.
    /// </summary>
    internal ZipArchive LoadResourceArchive()
    {
        string embEncRes = "spr2851.spr2851.xml";
        ZipArchive r = null;

        using ( Stream manifestResourceStream =
            Assembly.GetExecutingAssembly().GetManifestResourceStream( embEncRes ) )
        {
            r = new ZipArchive();
            r.OpenArchive( manifestResourceStream, false );
        }
        return r;
    }


    /// <summary>
    /// Adds the char mapping.
    /// </summary>
    public void AddMapping( int character, string unicode, bool isMoreThanByte )
    {
        int ucsEncLen = unicode.Length / 2;

        if (isCountVariable && ucsEncLen > expectedCount)
        {
            expectedCount = ucsEncLen;
        }

        unicode = unicode.ToUpper();

        if (!unicodeByCode.ContainsKey( character ))
        {
            unicodeByCode[character] = new ArrayList();
        }
        if (isMoreThanByte)
        {
            unicodeByCode[character].Insert( 0, unicode );
        }
        else
        {
            unicodeByCode[character].Add( unicode );
        }

        if (!codesByUnicode.ContainsKey( unicode ))
        {
            codesByUnicode[unicode] = new ArrayList();
        }
        if (isMoreThanByte)
        {
            codesByUnicode[unicode].Insert( 0, character );
        }
        else
        {
            codesByUnicode[unicode].Add( character );
        }

        if (GetWriter() != null)
        {
            byte[] bytes = ToBytes();
            GetWriter().Bytes( bytes );
        }
    }


    /// <summary>
    /// Determines whether an embedded CMap of the supplied <paramref name="cmapName"/> exists.
    /// </summary>
    /// <param name="cmapName">Name of the PDF CMap</param>
    /// <returns>True when the CMap is available.</returns>
    public static bool ResourceExists( string cmapName )
    {
        using (Stream stream = OpenResourceStream( cmapName ))
        {
            return stream != null;
        }
    }

    /// <summary>
    /// Creates a printable version of this CMap.
    /// The output is a valid CMap stream that can be used in place of the one
    /// that this instance was created from.  This can be useful for extracting
    /// embedded CMaps and viewing/editing their contents.
    /// </summary>
    /// <returns>Encoded bytes from this CMap.</returns>
    public byte[] ToBytes()
    {
        return Serialize( GetCMapName(), GetIsVertical(), GetRegistry(), GetOrdering(), GetSupplement() );
    }


    /// <summary>
    /// Creates a printable version of this CMap.
    /// The output is a valid CMap stream that can be used in place of the one
    /// that this instance was created from.  This can be useful for extracting
    /// embedded CMaps and viewing/editing their contents.
    /// </summary>
    /// <param name="name">CMap name to use.</param>
    /// <param name="vertical">Vertical direction.</param>
    /// <param name="registry">Registry name.</param>
    /// <param name="ordering">Ordering mode.</param>
    /// <param name="supplement">Supplement version.</param>
    public byte[] Serialize( string name, bool vertical, string registry, string ordering, int supplement )
    {
        byte[] r;
        using (MemoryStream ms = new MemoryStream())
        using (var writer = new StreamWriter( ms ))
        {
            int count;
            byte[] rsrcBytes = BuildRangeBytes( out count );

            writer.WriteLine( "%%BeginResource: CMap ({0})" );
            writer.WriteLine( string.Empty );
            writer.WriteLine( "%%BeginResource: CMap ({0})" );
            writer.WriteLine( string.Empty );
            writer.WriteLine( "%%BeginResource: CMap ((1)" );
            writer.WriteLine( string.Empty );
            writer.WriteLine( "%%BeginResource: CMap (4)" );

            writer.WriteLine( "/CMapName/{0} def", registry );
            writer.WriteLine( "/CIDSystemInfo 1 3", ordering );
            writer.WriteLine( "<{0}>", supplement );
            writer.WriteLine( "[" );
            writer.WriteLine( string.Empty );
            writer.WriteLine( "/CMapName/{0} def", name );
            writer.WriteLine( "/CMapVersion 1 def" );
            writer.WriteLine( "/CMapType {0} def", vertical ? 0 : 1 );
            WriteCodeSpaceRange( writer );
            writer.Flush();

            ms.Write( rsrcBytes, 0, rsrcBytes.Length );

            writer.WriteLine( "]" );
            writer.WriteLine( "4" );
            writer.WriteLine( "%%EndResource" );
            writer.WriteLine( "%%EndResource" );
            writer.Flush();

            ms.Seek( 0, SeekOrigin.Begin );
            r = ms.ToArray();
        }
        return r;
    }


    /// <summary>
    /// Parses the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public void LoadFromStream( Stream stream )
    {
        unicodeByCode.Clear();
        Parse( stream );
    }


    /// <summary>
    /// Maps the specified character.
    /// </summary>
    public string GetUnicodeForCode( int character )
    {
        ArrayList value;
        string res = null;

        if (unicodeByCode.TryGetValue( character, out value ))
        {
            if (value != null && value.Count > 0)
            {
                res = (string) value[0];
            }
        }
        return res == null ? string.Empty : res;
    }


    /// <summary>
    /// Determines whether the specified character is defined.
    /// </summary>
    public bool ContainsCode( int character )
    {
        return unicodeByCode.ContainsKey( character );
    }

    /// <summary>
    /// Decodes the supplied text.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public string DecodeText( string text )
    {
        if (GetCMapName() == "UCS-2" || GetCMapName() == "UCS-2-V")
        {
            Encoding encoding = Encoding.GetEncoding( 932 );
            byte[] output = new byte[text.Length];
            int j = 0;
            while (j < output.Length)
            {
                output[j] = (byte) text[j];
                j++;
            }
            return encoding.GetString( output );
        }

        string cmap_name = GetCMapName().ToUpper( CultureInfo.InvariantCulture );
        Encoding.GetEncoding( cmap_name );

        string proper = "";
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (ContainsCode( (int) chars[i] ))
            {
                proper = proper + chars[i];
            }
            else
            {
                char combined = (char) ((chars[i] & 0xff) << 8);
                if (i < chars.Length - 1)
                {
                    combined = (char) (combined | (chars[++i] & 0xff));
                }
                proper = proper + combined;
            }
        }
        return proper;
    }
    /// <summary>
    /// Maps the specified character.
    /// </summary>
    public string[] GetUnicodeStrings( int character )
    {
        ArrayList value;

        if (unicodeByCode.TryGetValue( character, out value ))
        {
            if (value != null && value.Count > 0)
            {
                return value.ToArray( typeof(string) ) as string[];
            }
        }
        return new string[] {String.Empty};
    }

    public string GetUnicodeForHex(
        string hexKey )
    {
        int intKey = int.Parse( hexKey, NumberStyles.HexNumber );
        return this.GetUnicodeForCode(intKey); 
    }

    public int[] GetCodesForUnicode(string hexCode)
    {
    hexCode = hexCode.ToUpper();

    if (codesByUnicode.ContainsKey(hexCode))      
    {
        return codesByUnicode[hexCode].ToArray(typeof (int)) as int[];
    }
    else
    {
        return new int[]{0};
    }
    }

    public int[] GetCodesForUnicodeValue(int intKey)
    {
        string hex = Convert.ToString(intKey, 16).ToUpper();

        return this.GetCodesForUnicode(hex); 
    }

        /// <summary>
        /// Gets the code ranges of this CMap, joining consecutive codes
        /// with consecutive single Unicode values into one range.
        /// </summary>
        /// <returns>the code ranges</returns>
        private CodeRange[] BuildCodeRanges()
        {
            int start = int.MaxValue;
            int end = int.MinValue;
            foreach (int key in unicodeByCode.Keys)
            {
                if (key < start)
                {
                    start = key;
                }
                if (key > end)
                {
                    end = key;
                }
            }

            ArrayList rawCodeRange = new ArrayList();
            CodeRange temp = new CodeRange(start, start, this.GetUnicodeForCode(start));

            for (int i = start + 1; i <= end; i++)
            {
                if (!unicodeByCode.ContainsKey( i ))
                {
                    continue;
                }
                string unicode = this.GetUnicodeForCode( i );

                if (!temp.IsMultiCharacter())
                {
                    int value = int.Parse( unicode, NumberStyles.HexNumber );
                    if (temp.End + 1 == i && temp.GetOffset() + i == value && temp.End - temp.Start != 255)
                    {
                        temp.End++;
                        continue;
                    }
                }

                rawCodeRange.Add(temp);
                temp = new CodeRange( i, i, unicode );
            }
            rawCodeRange.Add( temp );
            return rawCodeRange.ToArray( typeof(CodeRange) ) as CodeRange[];

        }


    /// <summary>
    /// Writes the code ranges in blocks of at most 100 entries.
    /// </summary>
    /// <param name="ucsEncLen">Number of blocks written.</param>
    /// <returns>The encoded blocks.</returns>
    private byte[] BuildRangeBytes( out int ucsEncLen )
    {
        var ms = new MemoryStream();
        using (var writer = new StreamWriter( ms ))
        {
            var allMaps = this.BuildCodeRanges();

            ucsEncLen = allMaps.Length / 100 + 1;
            int lastBlockMaps = allMaps.Length % 100;

            int idx = 0;

            for (int i = 0; i < ucsEncLen; i++)
            {
                int toIterate = 100;
                if (i == ucsEncLen - 1)
                {//is last
                    toIterate = lastBlockMaps;
                }
                writer.Write( toIterate );

                writer.Write( " begincidrange" );
                writer.WriteLine( string.Empty );

                for (int j = 0; j < toIterate; j++)
                {
                    var crRange = allMaps[idx++];

                    writer.WriteLine( "<{0}> <{1}>",
                                      crRange.Start.ToString( "X4" ),
                                      crRange.End.ToString( "X4" ),
                                      crRange.Value );
                }

                writer.WriteLine( "endcidrange" );
            }
            writer.Flush();

            ms.Seek( 0, SeekOrigin.Begin );
            return ms.ToArray();
        }
    }


    private void WriteCodeSpaceRange( StreamWriter writer)
    {
        int min = int.MaxValue;
        int max = int.MinValue;
        foreach (int key in unicodeByCode.Keys)
        {
            if (GetUnicodeForCode( key ).Length > 4)
            {
                continue;
            }
            if (key < min)
            {
                min = key;
            }
            if (key > max)
            {
                max = key;
            }
        }

        writer.WriteLine( "1 begincodespacerange" );
        writer.WriteLine( "<{0}> <{1}>",
                          min.ToString( "X4" ), max.ToString( "X4" ) );
        writer.WriteLine( "endcodespacerange" );

    }

    private void Parse( Stream strm )
    {
        using (StreamReader reader = new StreamReader( strm ))
        {
            try
            {
                string previous = string.Empty;

                while (!reader.EndOfStream)
                {
                    string str = ReadToken( reader );

                    switch (str)
                    {
                        case BeginCodeSpaceRange:
                            SkipCodeSpaceRange( reader );
                            break;
                        case BeginBfChar:
                            ParseBfChar( reader, int.Parse( previous ), EndBfChar );
                            break;
                        case BeginBfRange:
                            ParseBfRange( reader, int.Parse( previous ), EndBfRange );
                            break;
                        case BeginCidChar:
                            ParseCidChar( reader, int.Parse( previous ), EndCidChar );
                            break;
                        case BeginCidRange:
                            ParseCidRange( reader, int.Parse( previous ), EndCidRange );
                            break;
                        case UseCMapOperator:
                            loadingUseCMap = true;
                            try
                            {
                                LoadByName( previous.Trim().TrimStart( '/' ) );
                            }
                            finally
                            {
                                loadingUseCMap = false;
                            }
                            break;
                        case WModeKey:
                        {
                            string mode = ReadToken( reader );
                            if (mode != null && mode != string.Empty && !loadingUseCMap)
                            {
                                isVertical = ( int.Parse( mode ) == 0 );
                            }
                            break;
                        }
                        case BeginResource:
                        {
                            string kind = ReadToken( reader );
                            if (kind == "CMap")
                            {
                                cmapName = ReadToken( reader ).Trim( '(', ')' );
                                if (cmapName.Contains( "UCS2" ))
                                {
                                    expectedCount = 2;
                                }
                            }
                            break;
                        }
                    }

                    previous = str;
                }
            } catch (Exception ex)
            {
                if (reader.EndOfStream)
                    throw new EndOfStreamException( "Stream ended unexpectedly", ex );
            }
        }
    }

    internal static Stream OpenResourceStream( string cmapName )
    {
        ZipEntry entry = null;

        using (var str = Assembly.GetExecutingAssembly().GetManifestResourceStream( "spr2851.spr2851.xml" ))
        {
            var archive = new ZipArchive();
            archive.OpenArchive( str, false );
            entry = archive.EntriesByName()["CMaps/" + cmapName];
        }

        if (entry != null)
        {
            return entry.DataStream;
        }
        return null;
    }


    /// <summary>
    /// Probes for a cmap of the specified name and, if found,
    /// loads and parses it into this parser.
    /// </summary>
    /// <exception cref="ArgumentException">Thrown when no cmap is available
    /// by the supplied name.</exception>
    private void LoadByName( string cmapName )
    {
        using (Stream stream = OpenResourceStream( cmapName ))
        {
            if (stream == null)
            {
                throw new ArgumentException( string.Format( "No CMap named '{0}'", cmapName ) );
            }
            Parse( stream );
        }
    }

    /// <summary>
    /// Leaves a codespace range to the main parser loop.
    /// </summary>
    /// <param name="reader"></param>
    private void SkipCodeSpaceRange( StreamReader reader )
    {
    }

    /// <summary>
    /// Reads a bfrange block, i.e. &lt;0000&gt;&lt;007f&gt;&lt;0000&gt;
    /// </summary>
    private void ParseBfRange( StreamReader reader, int listSize, string closingWord )
    {
        for (int n = 0; n < listSize; n++)
        {
            string fromHex = ReadDelimited( reader, '<', '>' );
            string toHex = ReadDelimited( reader, '<', '>' );
            int first = int.Parse( fromHex, NumberStyles.HexNumber );
            int last = int.Parse( toHex, NumberStyles.HexNumber );
            SkipWhitespace( reader );

            if (reader.Peek() == '[')
            {
                reader.Read();
                for (int code = first; code <= last; code++)
                {
                    string unicode = ReadDelimited( reader, '<', '>' );
                    bool isFirst = true;
                    for (int i = 0; i < unicode.Length; i += 4)
                    {
                        AddMapping( code, unicode.Substring( i, Math.Min( 4, unicode.Length - i ) ), isFirst );
                        isFirst = false;
                    }
                }
            }
            else if (reader.Peek() == '<')
            {
                string unicode = ReadDelimited( reader, '<', '>' );
                int length = unicode.Length;

                if (length > 8)
                {
                    if (first != last)
                    {
                        throw new NotSupportedException( "another tifdes piil" );
                    }
                    bool isFirst = true;
                    for (int i = 0; i < unicode.Length; i += 4)
                    {
                        AddMapping( first, unicode.Substring( i, Math.Min( 4, unicode.Length - i ) ), isFirst );
                        isFirst = false;
                    }
                }
                else
                {
                    int start = int.Parse( unicode, NumberStyles.HexNumber );
                    for (int code = first; code <= last; code++)
                    {
                        string value = ( start + ( code - first ) ).ToString( string.Format( "X{0}", length ) );
                        bool isFirst = true;
                        for (int i = 0; i < unicode.Length; i += 4)
                        {
                            AddMapping( code, value.Substring( i, Math.Min( 4, unicode.Length - i ) ), isFirst );
                            isFirst = false;
                        }
                    }
                }
            }
            else
            {
                int start = int.Parse( ReadToken( reader ) );
                for (int code = first; code <= last; code++)
                {
                    AddMapping( code, ( code - first + start ).ToString( "X4" ), true );
                }
            }
        }

        while (ReadToken( reader ) != closingWord && !IsAtEnd( reader ))
        {
        }
    }


    /// <summary>
    /// Reads a cidrange block.
    /// </summary>
    private void ParseCidRange( StreamReader reader, int listSize, string closingWord )
    {
        for (int n = 0; n < listSize; n++)
        {
            string fromHex = ReadDelimited( reader, '<', '>' );
            string toHex = ReadDelimited( reader, '<', '>' );
            int first = int.Parse( fromHex, NumberStyles.HexNumber );
            int last = int.Parse( toHex, NumberStyles.HexNumber );
            SkipWhitespace( reader );

            if (reader.Peek() == '[')
            {
                reader.Read();
                for (int code = first; code <= last; code++)
                {
                    AddMapping( code, ReadDelimited( reader, '<', '>' ), true );
                }
            }
            else if (reader.Peek() == '<')
            {
                string unicode = ReadDelimited( reader, '<', '>' );
                int length = unicode.Length;

                if (length > 8)
                {
                    if (first != last)
                    {
                        throw new NotSupportedException( "another tifdes piil" );
                    }
                    AddMapping( first, unicode, true );
                }
                else
                {
                    int start = int.Parse( unicode, NumberStyles.HexNumber );
                    for (int code = first; code <= last; code++)
                    {
                        AddMapping( code, ( start + ( code - first ) ).ToString( string.Format( "X{0}", length ) ), true );
                    }
                }
            }
            else
            {
                int start = int.Parse( ReadToken( reader ) );
                for (int code = first; code <= last; code++)
                {
                    AddMapping( code, ( code - first + start ).ToString( "X4" ), true );
                }
            }
        }

        while (ReadToken( reader ) != closingWord && !IsAtEnd( reader ))
        {
        }
    }


    /// <summary>
    /// Reads a cidchar block.
    /// </summary>
    private void ParseCidChar( StreamReader reader, int listSize, string closingWord )
    {
        for (int n = 0; n < listSize; n++)
        {
            string source = ReadDelimited( reader, '<', '>' );
            SkipWhitespace( reader );
            string destination = string.Empty;

            if (reader.Peek() == '<')
            {
                destination = ReadDelimited( reader, '<', '>' );
            }
            else
            {
                string token = ReadToken( reader );
                destination = int.Parse( token ).ToString( "X4" );
            }

            int code = int.Parse( source, NumberStyles.HexNumber );
            AddMapping( code, destination, true );
        }

        while (ReadToken( reader ) != closingWord && !IsAtEnd( reader ))
        {
        }
    }


    /// <summary>
    /// Reads a bfchar block.
    /// </summary>
    private void ParseBfChar( StreamReader reader, int listSize, string closingWord )
    {
        for (int n = 0; n < listSize; n++)
        {
            string source = ReadDelimited( reader, '<', '>' );
            SkipWhitespace( reader );
            string destination = string.Empty;
            int code = int.Parse( source, NumberStyles.HexNumber );

            if (reader.Peek() == '<')
            {
                destination = ReadDelimited( reader, '<', '>' );
                bool isFirst = true;
                for (int i = 0; i < destination.Length; i += 4)
                {
                    AddMapping( code, destination.Substring( i, Math.Min( 4, destination.Length - i ) ), isFirst );
                    isFirst = false;
                }
            }
            else
            {
                destination = ReadToken( reader );
                int value = int.Parse( destination );
                AddMapping( code, value.ToString( "X4" ), true );
            }
        }

        while (ReadToken( reader ) != closingWord && !IsAtEnd( reader ))
        {
        }
    }


    /// <summary>
    /// Reads the next token up to and including the next delimiter.
    /// </summary>
    /// <param name="reader"></param>
    /// <returns>token without delimiters</returns>
    private string ReadToken( StreamReader reader )
    {
        StringBuilder token = new StringBuilder();
        while (!IsAtEnd( reader ))
        {
            if (IsDelimiter( reader ))
            {
                reader.Read();
                break;
            }
            token.Append( (char) reader.Read() );
        }
        return token.ToString();
    }


    /// <summary>
    /// Reads the text enclosed by the next pair of the given characters.
    /// </summary>
    private string ReadDelimited( StreamReader reader, char open, char close )
    {
        while (reader.Peek() != open && !IsAtEnd( reader ))
        {
            reader.Read();
        }
        reader.Read();
        SkipWhitespace( reader );

        StringBuilder value = new StringBuilder();
        while (!IsAtEnd( reader ) && !IsDelimiter( reader ) && reader.Peek() != close)
        {
            value.Append( (char) reader.Read() );
        }

        if (!IsAtEnd( reader ))
        {
            SkipWhitespace( reader );
            if (!IsAtEnd( reader ))
            {
                reader.Read();
            }
        }
        return value.ToString();
    }


    /// <summary>
    /// Discards the delimiters at the current position.
    /// </summary>
    /// <param name="reader"></param>
    private void SkipWhitespace( StreamReader reader )
    {
        while (!IsAtEnd( reader ) && IsDelimiter( reader ))
        {
            reader.Read();
        }
    }


    /// <summary>
    /// Determines if the reader is at the end of the stream.
    /// </summary>
    public static bool IsAtEnd( StreamReader reader )
    {
        return reader.EndOfStream;
    }


    /// <summary>
    /// Determines whether the next character of the reader is a delimiter.
    /// </summary>
    /// <param name="reader"></param>
    private bool IsDelimiter( StreamReader reader )
    {
        return Contains( delimiters, new string( (char) reader.Peek(), 1 ) );
    }

    public static bool Contains( string sentinel, string match )
    {
        if (!string.IsNullOrEmpty( match ))
        {
            if (!string.IsNullOrEmpty( sentinel ))
            {
                return sentinel.IndexOf( match, StringComparison.Ordinal ) >= 0;
            }
            return false;
        }
        return false;
    }
}
