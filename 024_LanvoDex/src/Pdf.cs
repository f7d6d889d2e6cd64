/*
 * Small helpers for font and document parsing. PostScriptTokenReader decodes charstring numbers
 * and operator codes at the cursor sft inherited from PsObject, and CharStringCipher applies the
 * rolling-key XOR used for eexec and charstring data. ByteStringConverter maps between bytes and
 * strings one code unit per byte and searches byte arrays. ServiceLocator is a process-wide
 * singleton that lazily supplies default reader, writer, parser, cache, resolver and validator
 * services unless the setters replace them. The other classes hold chart marker settings, decode
 * signed counts from a bit reader, and combine or label conditions and text sources.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using LanvoDex.Actions;



#region Others

/// <summary>
/// Reads one charstring element at the current position: GetObjectType tells whether ReadNumber or
/// ReadToken applies, and each reads from the byte at sft, leaving sft on the last byte it
/// consumed.
/// </summary>
internal class PostScriptTokenReader : PsObject
{
    public PostScriptTokenReader(ByteSource source) : base(source)
    {
    }

    /// <summary>
    /// Classifies by the lead byte alone and does not move sft: 0 to 31 are operator codes,
    /// reported as Name, and 32 to 255 begin a number, reported as Int.
    /// </summary>
    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum GetObjectType()
    {
        byte b = this.sfs.aetr(this.sft);
        if (b < 32)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
    }

    /// <summary>
    /// Decodes a Type 1 charstring integer whose size is set by the lead byte. Multi-byte forms
    /// advance sft with prefix increments, so sft ends on the final byte read and the caller must
    /// step past it. When the source ends too early the method returns 0 without moving sft.
    /// </summary>
    public int ReadNumber()
    {
        int num14 = 14;
        byte b = sfs.aetr(sft);
        if (b <= 31)
        {
            throw new ParseException(PdfNamedAction.b("", num14));
        }
        if (b <= 246)
        {
            // One-byte form: 32 to 246 map to -107 to 107, e.g. 139 gives 0.
            return b - 139;
        }
        if (b <= 250)
        {
            if (sft + 1 >= sfs.aett())
            {
                return 0;
            }
            int next = sfs.aetr(++sft);
            // Lead bytes 247 to 250 plus one more byte cover 108 to 1131, e.g. 248 followed by 10
            // gives 1*256+10+108 = 374.
            return (b - 247) * 256 + next + 108;
        }
        if (b <= 254)
        {
            if (sft + 1 >= sfs.aett())
            {
                return 0;
            }
            int next = sfs.aetr(++sft);
            // Mirror image for 251 to 254, covering -108 to -1131, e.g. 251 followed by 0 gives
            // -108.
            return -((b - 251) * 256) - next - 108;
        }
        // Only lead byte 255 reaches here, and it needs four more bytes, hence the check on sft+4.
        if (sft + 4 >= sfs.aett())
        {
            return 0;
        }
        int b1 = sfs.aetr(++sft);
        int b2 = sfs.aetr(++sft);
        int b3 = sfs.aetr(++sft);
        int b4 = sfs.aetr(++sft);
        // The four bytes form a big-endian 32-bit signed value; when b1 is 128 or more the shift
        // fills the sign bit and the result is negative.
        return b1 << 24 | b2 << 16 | b3 << 8 | b4;
    }

    public double ReadReal()
    {
        return 0.0;
    }

    /// <summary>
    /// Maps an operator code at sft to its name. Codes above 31 are numbers and throw
    /// ParseException, and code 12 is an escape whose next byte selects a second table.
    /// </summary>
    public string ReadToken()
    {
        int num12 = 9;
        byte b = sfs.aetr(sft);
        if (b > 31)
        {
            throw new ParseException(PdfNamedAction.b("", num12));
        }
        switch (b)
        {
            case 1:
                return PdfNamedAction.b("", num12);
            case 3:
                return PdfNamedAction.b("", num12);
            case 4:
                return PdfNamedAction.b("", num12);
            case 5:
                return PdfNamedAction.b("", num12);
            case 6:
                return PdfNamedAction.b("", num12);
            case 7:
                return PdfNamedAction.b("", num12);
            case 8:
                return PdfNamedAction.b("", num12);
            case 9:
                return PdfNamedAction.b("", num12);
            case 10:
                return PdfNamedAction.b("", num12);
            case 11:
                return PdfNamedAction.b("", num12);
            case 12:
            {
                // An escape at the end of the source returns without consuming a second byte.
                if (sft + 1 >= sfs.aett())
                {
                    return PdfNamedAction.b("", num12);
                }
                int escaped = sfs.aetr(++sft);
                switch (escaped)
                {
                    case 0:
                        return PdfNamedAction.b("", num12);
                    case 1:
                        return PdfNamedAction.b("", num12);
                    case 2:
                        return PdfNamedAction.b("", num12);
                    case 6:
                        return PdfNamedAction.b("", num12);
                    case 7:
                        return PdfNamedAction.b("", num12);
                    case 12:
                        return PdfNamedAction.b("", num12);
                    case 16:
                        return PdfNamedAction.b("", num12);
                    case 17:
                        return PdfNamedAction.b("", num12);
                    case 33:
                        return PdfNamedAction.b("", num12);
                    default:
                        return PdfNamedAction.b("", num12);
                }
            }
            case 13:
                return PdfNamedAction.b("", num12);
            case 14:
                return PdfNamedAction.b("", num12);
            case 21:
                return PdfNamedAction.b("", num12);
            case 22:
                return PdfNamedAction.b("", num12);
            case 30:
                return PdfNamedAction.b("", num12);
            case 31:
                return PdfNamedAction.b("", num12);
            default:
                return PdfNamedAction.b("", num12);
        }
    }
}

/// <summary>
/// Implements the type 1 font decryption algorithm. Depending on the current decryption mode (eexec or charstring) it takes the corresponding key.
/// Encryption an Decryption is both performed XOR.
/// </summary>
internal class CharStringCipher
{
    private const int KeyMultiplier = 52845; // c1
    private const int KeyIncrement = 22719; // c2
    private int key; // r

    /// <summary>
    /// A new instance is intialised with the corresponding key for the current decryption mode. The key is changed while this class decrypts.
    /// </summary>
    public CharStringCipher(Mode mode)
    {
        // A mode outside the two cases leaves the key at 0.
        switch(mode)
        {
            case Mode.Eexec:
                key = 55665; // eexec key
                break;
            case Mode.Charstring:
                key = 4330; // charstringkey
                break;
        }
    }

    public byte Encrypt(byte value)
    {
        // The output is the input XORed with the high byte of the key; from the eexec key 55665
        // the first mask is 55665>>8 = 217.
        byte cp = (byte)(value ^ ((key)>>8));
        // The key advances from the plain byte and the old key. The product can exceed the int
        // range, but unchecked wrap-around keeps the low 16 bits, so the mask still gives the
        // value modulo 65536. Every call changes the key, so a stream's bytes must pass through
        // one instance in order.
        key = (((value + key) * KeyMultiplier) + KeyIncrement) & 0xFFFF;
        return cp;
    }

    public byte Decrypt(byte value)
    {
        byte cp = (byte)(value ^ ((key) >> 8));
        // The key advances from the plain byte cp just as Encrypt does, so bytes encrypted by a
        // fresh instance come back unchanged through a fresh instance of the same mode.
        key = ((cp + (key)) * KeyMultiplier + KeyIncrement) & 0xFFFF;
        return cp;
    }

    internal enum Mode
    {
        Eexec = 0,
        Charstring
    }
}

/// <summary>
/// SetValues keeps the caller's array reference, so later changes to that array show through
/// Values, and Values returns null until it is set.
/// </summary>
internal class NumberArrayHolder
{
    private double[] values;

    public double[] Values()
    {
        return this.values;
    }

    public void SetValues(double[] value)
    {
        this.values = value;
    }
}

/// <summary>
/// Implements several string functions which cannot map with .net fuctions. These functions are including comparison,optimized cast between binary and string, substring, substring at index and replacements.
/// </summary>
internal class ByteStringConverter
{
    /// <summary>
    /// Convert binary to string
    /// </summary>
    /// <returns>The resulting string</returns>
    public static string DecodeAscii(byte[] data)
    {
        // Encoding.ASCII turns each byte above 127 into '?' before the replacements run in
        // sequence.
        string text = System.Text.Encoding.ASCII.GetString(data);
        text = text.Replace(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        text = System.Text.RegularExpressions.Regex.Replace(text, PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        text = System.Text.RegularExpressions.Regex.Replace(text, PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        return text;
    }

    /// <summary>
    /// Convert binary to string
    /// </summary>
    /// <returns>The resulting string</returns>
    public static string BytesToString(byte[] data)
    {
        // Each byte becomes the char with the same code, 0 to 255, so StringToBytes gives back the
        // exact bytes, which DecodeAscii cannot promise.
        char[] chars = new char[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            chars[i] = (char)data[i];
        }
        return new string(chars);
    }

    /// <summary>
    /// Convert string to binary
    /// </summary>
    public static byte[] StringToBytes(string text)
    {
        byte[] bytes = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            // The cast keeps only the low 8 bits, so a char above 255 is altered, e.g. U+0141
            // (321) becomes 65.
            bytes[i] = (byte)text[i];
        }
        return bytes;
    }

    /// <summary>
    /// check whether both have the same length and the second is contained in the first
    /// </summary>
    public static bool ContainsSequence(byte[] data, byte[] sequence)
    {
        int i = 0;
        // With equal lengths MatchesAt can only succeed at index 0, so the result amounts to
        // byte-by-byte equality; two empty arrays give false because the loop never runs.
        if (data.Length != sequence.Length)
        {
            return false;
        }
        for (i = 0; i < data.Length; ++i)
        {
            if(MatchesAt(data, i, sequence))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// check whether the second is contained in the first
    /// </summary>
    public static bool HasSequence(byte[] data, byte[] sequence)
    {
        // Tries every start index: an empty sequence matches at index 0 of any non-empty array,
        // while empty data always gives false.
        for (int i = 0; i < data.Length; i++)
        {
            if (MatchesAt(data, i, sequence))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// check whether the second is contained in the first at the given index
    /// </summary>
    public static bool MatchesAt(byte[] data, int index, byte[] sequence)
    {
        // Rejects starts where the sequence would run past the end, so the loop never indexes
        // outside data.
        if (index + sequence.Length > data.Length)
        {
            return false;
        }
        for (int i = index; i < index + sequence.Length; i++)
        {
            if (data[i] != sequence[i - index])
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// A single instance is built by the static constructor, and the private constructor keeps other
/// code from creating more.
/// </summary>
internal class ServiceLocator : ServiceLocatorBase
{
    private static ServiceLocator instance;
    private WriterService writer;
    private ReaderService reader;
    private ParserService parser;
    private CacheService cache;
    private ResolverService resolver;
    private ValidatorService validator;

    static ServiceLocator()
    {
        ServiceLocator.instance = new ServiceLocator();
    }

    public static ServiceLocator Instance()
    {
        return ServiceLocator.instance;
    }

    private ServiceLocator()
    {
    }

    /// <summary>
    /// Each getter builds its default service on first use when none was set. A setter replaces it,
    /// and setting null makes the next getter build a fresh default.
    /// </summary>
    public ReaderService Reader()
    {
        if (this.reader == null)
        {
            this.reader = new DefaultReaderService();
        }
        return this.reader;
    }

    public void SetReader(ReaderService value)
    {
        this.reader = value;
    }

    public WriterService Writer()
    {
        if (this.writer == null)
        {
            this.writer = new DefaultWriterService();
        }
        return this.writer;
    }

    public void SetWriter(WriterService value)
    {
        this.writer = value;
    }

    public CacheService Cache()
    {
        if (this.cache == null)
        {
            this.cache = new DefaultCacheService();
        }
        return this.cache;
    }

    public void SetCache(CacheService value)
    {
        this.cache = value;
    }

    public ResolverService Resolver()
    {
        if (this.resolver == null)
        {
            this.resolver = new DefaultResolverService();
        }
        return this.resolver;
    }

    public void SetResolver(ResolverService value)
    {
        this.resolver = value;
    }

    public ParserService Parser()
    {
        if (this.parser == null)
        {
            this.parser = new DefaultParserService();
        }
        return this.parser;
    }

    public void SetParser(ParserService value)
    {
        this.parser = value;
    }

    public ValidatorService Validator()
    {
        if (this.validator == null)
        {
            this.validator = new DefaultValidatorService();
        }
        return this.validator;
    }

    public void SetValidator(ValidatorService value)
    {
        this.validator = value;
    }
}

internal class StreamParserFactory : ActionBase
{
    /// <summary>
    /// Wraps the given stream in an RleEncodingStream and returns it as the ActionResult.
    /// </summary>
    protected override ActionResult __n5feceb66ffc86f38d952786c(Stream stream)
    {
        return new RleEncodingStream(stream);
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        return PdfNamedAction.b("", 1);
    }
}

internal class MarkerOptions
{
    /// <summary>
    /// -1 marks that no size has been stored, and Size then reports DefaultSize.
    /// </summary>
    private int size = -1;
    internal const int DefaultSize = 7;
    private MarkerDetails details;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle style;

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle Style()
    {
        return this.style;
    }

    internal void SetStyle(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle value)
    {
        this.style = value;
    }

    internal int Size()
    {
        // HasCustomSize is true only while size is negative, so a stored size is returned and an
        // unset one falls back to 7.
        if (!this.HasCustomSize())
        {
            return this.size;
        }
        return DefaultSize;
    }

    internal void SetSize(int value)
    {
        // Values outside 2 to 72 are ignored and leave the previous size in place.
        if (value < 2 || value > 72)
        {
            return;
        }
        this.size = value;
    }

    internal MarkerDetails Details()
    {
        // Created on first access, so Details never returns null.
        if (this.details == null)
        {
            this.details = new MarkerDetails();
        }
        return this.details;
    }

    internal bool HasCustomSize()
    {
        return this.size < 0;
    }
}

internal class ShortReader
{
    private readonly BaseStreamReader reader;

    public ShortReader(MemoryStream stream)
    {
        this.reader = new BaseStreamReader(stream, false);
    }

    /// <summary>
    /// Counts consecutive true results from afvj until a false one, then reads one more result as
    /// the sign if the count is nonzero. For example true, true, false, true gives -2, and a single
    /// false gives 0 with no sign read.
    /// </summary>
    public short ReadInt16()
    {
        short num = 0;
        while (reader.afvj())
        {
            num++;
        }
        if (num > 0 && reader.afvj())
        {
            num *= -1;
        }
        return num;
    }
}

internal class CommonAttributeNames
{
    public static string PrimaryKey;
    public static string SecondaryKey;
    public static string TertiaryKey;
    public static string QuaternaryKey;
    public const string TitleAttribute = "title";
    public const string IdAttribute = "id";
    static CommonAttributeNames()
    {
        // All four keys come from the same lookup with key 9 and are assigned once, when the class
        // is first used.
        int key = 9;
        PrimaryKey = PdfNamedAction.b("", key);
        SecondaryKey = PdfNamedAction.b("", key);
        TertiaryKey = PdfNamedAction.b("", key);
        QuaternaryKey = PdfNamedAction.b("", key);
    }
}

internal class AndCondition2 : ConditionBase
{
    public AndCondition2(ActionHelper first, ActionHelper second)
        : base(first, second)
    {
    }

    internal override bool Accepts(ActionContext2 context)
    {
        // The non-short-circuit & evaluates both conditions even when the first one fails.
        return this.stt().ijg(context) & this.sts().ijg(context);
    }

    internal override string ToString2()
    {
        // The two parts are joined with no separator.
        return this.stt().ToString() + this.sts().ToString();
    }
}

internal class AttributesSource : SourceBase
{
    public AttributesSource(string value)
        : base(value)
    {
    }

    /// <summary>
    /// Every instance reports the Attributes kind, whatever its value.
    /// </summary>
    public override ITextSource.SourceType Kind()
    {
        return ITextSource.SourceType.Attributes;
    }
}

#endregion
