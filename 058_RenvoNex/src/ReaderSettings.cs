using System.Text;

internal partial class ReaderSettings : StreamCopier
{
    /// <summary>
    /// Defaults: ciy 32768 sizes the StreamBuffer, cjk 512 and cjj 64 go to ChunkReader, and cji
    /// 4096 goes to TemplateParser2. cjb true makes ApplyFilter write with code page 1252.
    /// </summary>
    internal ReaderSettings()
    {
        cis = true;
        ciy = 32768;
        cjb = true;
        cjf = -1;
        cjg = true;
        cji = 4096;
        cjj = 64;
        cjk = 512;
        cjm = true;
        cjp = true;
        cjr = true;
    }
    /// <summary>
    /// Same defaults, but cjb is cleared even when the encoding passed is null, unlike
    /// SetTextEncoding. This makes ApplyFilter use cja.
    /// </summary>
    internal ReaderSettings(Encoding encoding)
    {
        cis = true;
        ciy = 32768;
        cjb = true;
        cjf = -1;
        cjg = true;
        cji = 4096;
        cjj = 64;
        cjk = 512;
        cjm = true;
        cjp = true;
        cjr = true;
        cja = encoding;
        cjb = false;
    }
    internal RtfConversionStep CreateReader(LevelChoice level, StreamDecoder decoder, HtmlEscapingWriter output)
    {
        // The level is stored on both paths, so IsSimpleLevel and IsStructuredLevel report the
        // most recent build.
        cje = level;
        if (LevelChoice.Structured != level)
        {
            ResourceBase package = null;
            // A package writer is made only when a source name or file name is set.
            if (null != civ || null != cix)
                package = new BinaryPackageWriter(civ, cix, ciw, cit, ciu);
            CharStreamDecoder charDecoder = new CharStreamDecoder(output, cit, !cjl);
            return new BytecodeCompiler(decoder, new HtmlWriter(charDecoder, package as BinaryPackageWriter, cjc, cit, ciu), null, false);
        }

        BinaryPackageWriter writer = null;
        if (null != civ || null != cix)
        {
            writer = new BinaryPackageWriter(civ, cix, ciw, cit, ciu);
            ciz = true;
        }
        // ciz is only ever turned on here. A package writer, cit, cjc or a non-null ciu each force
        // the TemplateParser2 branch.
        if (cit || cjc || null != ciu)
            ciz = true;

        StreamBuffer buffer = new StreamBuffer(decoder, ciy);
        BaseSource source;
        if (!ciz)
        {
            source = new ChunkReader(buffer, false, false, cjk, cjj);
        }
        else
        {
            ChunkReader chunks = new ChunkReader(buffer, false, false, cjk, cjj);
            source = new TemplateParser2(chunks, writer, null != ciu, cji);
        }
        // HasMessage is only called when a package writer exists. Without the parser branch, the
        // CharStreamDecoder flag is false.
        return new ElementSource(source, new CharStreamDecoder(output, cit, ciz && !cjl), false, cjc, cit, ciu, cjr, null != writer && writer.HasMessage(), cjg, cjh, cjf, cjd);
    }
    private RtfConversionStep CreateReaderCore(System.IO.Stream stream, bool fromSink, HtmlEscapingWriter output, IFlushListener listener)
    {
        // Buffering is turned on before any branch, so every chain built here has it.
        UseBuffering = true;
        if (cis)
        {
            PartStream part = stream as PartStream;
            // The direct path needs a PartStream that is not from a sink, with ljt and ljs set and
            // lju still 0. Any other input goes to ReaderPipeline2 along with these settings.
            if (fromSink || null == part || null == part.ljt || 0 != part.lju || null == part.ljs)
                return new ReaderPipeline2(new StreamDecoder(stream, fromSink, GetReadBufferSize(), listener), output, this);

            // After this, lju is no longer 0, so a later call on the same part fails the check
            // above.
            part.lju = int.MaxValue;
            StreamDecoder partDecoder = new StreamDecoder(part.ljs, GetReadBufferSize(), listener, part.ljt);
            // The level here comes from part.ljw(), not from cje.
            return CreateReader(part.ljw(), partDecoder, output);
        }

        StreamDecoder decoder = new StreamDecoder(stream, fromSink, GetReadBufferSize(), listener);
        ResourceBase package = null;
        if (null != civ || null != cix)
            package = new BinaryPackageWriter(civ, cix, ciw, cit, ciu);
        CharStreamDecoder charDecoder = new CharStreamDecoder(output, cit, !cjl);
        return new BytecodeCompiler(decoder, new HtmlWriter(charDecoder, package as BinaryPackageWriter, cjc, cit, ciu), null, false);
    }
    internal override RtfConversionStep ApplyFilter(System.IO.Stream input, ByteSink sink)
    {
        // The input is read from the stream and written to the sink, which also serves as the
        // flush listener.
        HtmlEscapingWriter writer = new CharStreamWriter(sink, false, false, cjb ? System.Text.Encoding.GetEncoding(1252) : cja, cjb, this, null);
        return CreateReaderCore(input, false, writer, (IFlushListener)sink);
    }
    internal override RtfConversionStep ApplyFilter(ByteSink source, System.IO.Stream output)
    {
        // In this direction the sink is the input, cast to Stream, and no flush listener is
        // passed.
        var writer = new CharStreamWriter(output, true, false, cjb ? System.Text.Encoding.GetEncoding(1252) : cja, cjb, this, source);
        return CreateReaderCore((System.IO.Stream)source, true, writer, (IFlushListener)null);
    }
    internal ReaderSettings WithLeaveOpen(bool leaveOpen)
    {
        SetLeaveOpen(leaveOpen);
        return this;
    }
    internal ReaderSettings WithFileName(string fileName)
    {
        SetFileName(fileName);
        return this;
    }
    internal ReaderSettings WithSourceName(string sourceName)
    {
        SetSourceName(sourceName);
        return this;
    }
    internal ReaderSettings WithContentType(BooleanToggle contentType)
    {
        SetContentType(contentType);
        return this;
    }
    internal ReaderSettings WithTransferMode(ErrorHandler transferMode)
    {
        SetTransferMode(transferMode);
        return this;
    }
    internal ReaderSettings WithChunkSize(int chunkSize)
    {
        SetReadBufferSize(chunkSize);
        return this;
    }
    internal ReaderSettings WithBufferSize(int bufferSize)
    {
        // ciy sizes the StreamBuffer in CreateReader. WithChunkSize sets the base read size that
        // StreamDecoder uses instead.
        ciy = bufferSize;
        return this;
    }
    internal ReaderSettings WithBuffering(bool buffering)
    {
        SetRequiresBuffering(buffering);
        return this;
    }
    internal ReaderSettings WithTextEncoding(Encoding encoding)
    {
        SetTextEncoding(encoding);
        return this;
    }
    internal ReaderSettings WithIgnoreHeaders(bool ignoreHeaders)
    {
        cjd = ignoreHeaders;
        return this;
    }
    internal override void OnProcess(OptionKey key, object value)
    {
        // The Encoding key sets cja but leaves cjb as it is. While cjb is true, ApplyFilter still
        // uses code page 1252.
        switch (key)
        {
            case OptionKey.Encoding:
                cja = (Encoding)value;
                break;
            case OptionKey.Level:
                cje = (LevelChoice)value;
                break;
        }
        base.OnProcess(key, value);
    }
    internal ReaderSettings WithMaxDepth(int maxDepth)
    {
        cjf = maxDepth;
        return this;
    }
    internal bool IsSimpleLevel()
    {
        return LevelChoice.Simple == cje;
    }
    internal bool AutoDecode()
    {
        return cis;
    }
    internal void SetAutoDecode(bool autoDecode)
    {
        cis = autoDecode;
    }
    internal bool IsStructuredLevel()
    {
        return LevelChoice.Structured == cje;
    }
    internal bool LeaveOpen()
    {
        return cit;
    }
    internal void SetLeaveOpen(bool leaveOpen)
    {
        cit = leaveOpen;
    }
    internal string FileName()
    {
        return cix;
    }
    internal void SetFileName(string fileName)
    {
        cix = fileName;
    }
    internal string SourceName()
    {
        return civ;
    }
    internal void SetSourceName(string sourceName)
    {
        civ = sourceName;
    }
    internal BooleanToggle ContentType()
    {
        return ciw;
    }
    internal void SetContentType(BooleanToggle contentType)
    {
        ciw = contentType;
    }
    internal ErrorHandler TransferMode()
    {
        return ciu;
    }
    internal void SetTransferMode(ErrorHandler transferMode)
    {
        ciu = transferMode;
    }
    internal int BufferSize()
    {
        return ciy;
    }
    internal void SetBufferSize(int bufferSize)
    {
        ciy = bufferSize;
    }
    internal bool RequiresBuffering()
    {
        return ciz;
    }
    internal void SetRequiresBuffering(bool requiresBuffering)
    {
        ciz = requiresBuffering;
    }
    internal Encoding TextEncoding()
    {
        return cja;
    }
    internal void SetTextEncoding(Encoding encoding)
    {
        cja = encoding;
        // A null encoding sets cjb, so ApplyFilter falls back to code page 1252.
        cjb = null == encoding;
    }
    internal bool KeepFragments()
    {
        return cjc;
    }
    internal void SetKeepFragments(bool keepFragments)
    {
        cjc = keepFragments;
    }
}
