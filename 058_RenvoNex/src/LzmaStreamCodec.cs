/*
 * Builds a conversion pipeline that reads from a stream or byte sink and writes to the other,
 * running the scanner through a chunk reader, a template parser and an HTML-RTF converter. The
 * fluent With* methods and the properties store settings in shared fields. Each ApplyFilter call
 * reads those fields when it builds the pipeline, so settings must be applied before ApplyFilter
 * to take effect. The constructor seeds the defaults.
 */
using System.IO;
using System.Text;

internal partial class LzmaStreamCodec : StreamCopier
{
    /// <summary>
    /// Chains the scanner into a ChunkReader, then TemplateParser2, then HtmlRtfConverter, with the
    /// walker taking the converter's output; Buffered, WithOffset, WithMaxCount and WithMaxDepth
    /// feed the inner stages.
    /// </summary>
    private RtfConversionStep CreateConverter(TextScanner scanner, NodeWalker walker)
    {
        BinaryPackageWriter packageWriter;
        // UseBuffering is set to true on every build, whatever Buffered holds.
        UseBuffering = true;
        packageWriter = null;
        // The package writer is built only when FileName or Password is set. With both null,
        // TemplateParser2 receives a null writer.
        if (nbg != null || nbi != null)
        {
            packageWriter = new BinaryPackageWriter(nbg, nbi, nbh, false, null);
        }
        ChunkReader chunkReader = new ChunkReader(scanner, nbe, false, nbp, nbn);
        return new HtmlRtfConverter(new TemplateParser2(chunkReader, packageWriter, false, nbl), walker, false);
    }

    internal override RtfConversionStep ApplyFilter(Stream input, ByteSink output)
    {
        // The two overloads differ in which side is a Stream, and they pass opposite boolean flags
        // to the reader and the walker. The read buffer size is fetched now, so WithBufferSize has
        // to come first.
        TextScanner reader = new BufferedTextReader(input, false, nbj, nbd, nbo, nbm, GetReadBufferSize(), this, output);
        NodeWalker walker = new StreamContext(output, false, true, this, null, nbf, nbk);
        return CreateConverter(reader, walker);
    }

    internal override RtfConversionStep ApplyFilter(ByteSink input, Stream output)
    {
        TextScanner reader = new BufferedTextReader(input, true, nbj, nbd, nbo, nbm, GetReadBufferSize(), this, null);
        // In this direction the walker is also given the input sink, while the reader gets no
        // output sink.
        NodeWalker walker = new StreamContext(output, true, true, this, input, nbf, nbk);
        return CreateConverter(reader, walker);
    }

    /// <summary>
    /// Each With* method returns this, so calls can be chained before ApplyFilter.
    /// </summary>
    internal LzmaStreamCodec WithAutoDetect(bool enabled)
    {
        DetectEncoding = enabled;
        return this;
    }

    internal LzmaStreamCodec WithTrimming(bool enabled)
    {
        Buffered = enabled;
        return this;
    }

    internal LzmaStreamCodec WithPassword(string password)
    {
        Password = password;
        return this;
    }

    internal LzmaStreamCodec WithName(string name)
    {
        FileName = name;
        return this;
    }

    internal LzmaStreamCodec WithLoadOptions(BooleanToggle options)
    {
        LoadOptions = options;
        return this;
    }

    /// <summary>
    /// The cache reaches the pipeline only through StreamContext.
    /// </summary>
    internal LzmaStreamCodec WithCache(Cache cache)
    {
        nbf = cache;
        return this;
    }

    internal LzmaStreamCodec WithEncoding(Encoding encoding)
    {
        TextEncoding = encoding;
        return this;
    }

    internal LzmaStreamCodec WithBufferSize(int size)
    {
        SetReadBufferSize(size);
        return this;
    }

    /// <summary>
    /// An Encoding option is also stored as TextEncoding before the base class handles it, so later
    /// ApplyFilter calls pass it to the reader.
    /// </summary>
    internal override void OnProcess(OptionKey key, object value)
    {
        if (key == OptionKey.Encoding)
        {
            nbj = (Encoding)value;
        }
        base.OnProcess(key, value);
    }

    internal LzmaStreamCodec WithInputStream(Stream stream)
    {
        nbk = stream;
        return this;
    }

    internal LzmaStreamCodec WithMaxDepth(int value)
    {
        nbl = value;
        return this;
    }

    internal LzmaStreamCodec WithChunkSize(int value)
    {
        nbm = value;
        return this;
    }

    internal LzmaStreamCodec WithMaxCount(int value)
    {
        nbn = value;
        return this;
    }

    internal LzmaStreamCodec WithLimit(int value)
    {
        nbo = value;
        return this;
    }

    internal LzmaStreamCodec WithOffset(int value)
    {
        nbp = value;
        return this;
    }

    internal LzmaStreamCodec WithStrict(bool enabled)
    {
        nbq = enabled;
        return this;
    }

    internal LzmaStreamCodec WithCapacity(int value)
    {
        nbr = value;
        return this;
    }

    internal LzmaStreamCodec WithOutputStream(Stream stream)
    {
        nbs = stream;
        return this;
    }

    internal LzmaStreamCodec WithFlag(bool enabled)
    {
        nbt = enabled;
        return this;
    }

    internal LzmaStreamCodec WithBlockSize(int value)
    {
        nbu = value;
        return this;
    }

    internal LzmaStreamCodec WithStream(Stream stream)
    {
        nbv = stream;
        return this;
    }

    internal bool DetectEncoding
    {
        get { return nbd; }
        set { nbd = value; }
    }

    internal bool Buffered
    {
        get { return nbe; }
        set { nbe = value; }
    }

    internal string Password
    {
        get { return nbi; }
        set { nbi = value; }
    }

    internal string FileName
    {
        get { return nbg; }
        set { nbg = value; }
    }

    internal BooleanToggle LoadOptions
    {
        get { return nbh; }
        set { nbh = value; }
    }

    internal Encoding TextEncoding
    {
        get { return nbj; }
        set { nbj = value; }
    }

    /// <summary>
    /// The defaults are: DetectEncoding and Buffered true; max depth, chunk size and limit 4096;
    /// max count 64; offset 512.
    /// </summary>
    public LzmaStreamCodec()
    {
        nbd = true;
        nbe = true;
        nbl = 4096;
        nbm = 4096;
        nbn = 64;
        nbo = 4096;
        nbp = 512;
        nbq = true;
        nbt = true;
    }
}
