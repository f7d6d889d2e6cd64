/*
 * Collects reader options through chained With methods and setters, then turns them into a
 * conversion step when the inherited StreamCopier calls OpenFromStream or OpenFromSource. Both
 * open methods build a CharStreamWriter over the other end and pass it to CreateStep. CreateStep
 * wraps the stream in a StreamDecoder and picks the step type. Options are read only at that
 * moment, so every With call must come before opening. The strict and encoding setters also change
 * detectBom and useDefaultEncoding, so the order of those calls matters.
 */
using System.IO;








using System.Security.Permissions;

using System.Text;



internal class StreamReaderBuilder2 : StreamCopier
{
    private string fileName;
    private BooleanToggle loadMode;
    private string folderPath;
    private Encoding textEncoding;
    private bool useDefaultEncoding;
    private bool detectBom;
    private bool isStrict;
    private bool checkCrc;
    private bool leaveOpen;
    /// <summary>
    /// Passed with outputStream and leaveOpen to both step types. It stays zero unless
    /// WithBufferSize is called.
    /// </summary>
    private int bufferSize;
    private Stream outputStream;
    private bool flushOnWrite;
    private ToggleState2 toggleState;
    private bool allowEmptyEntries;
    private bool enforceLimits;
    /// <summary>
    /// Stored as object and handed to ElementWriter unchanged. WithInputStream is its only setter.
    /// </summary>
    private object inputStream;
    /// <summary>
    /// Defaults are code page 1252 instead of textEncoding, BOM detection on, streams left open,
    /// and toggleState Off, which sends CreateStep down the CompositeReader path.
    /// </summary>
    internal StreamReaderBuilder2()
    {
        useDefaultEncoding = true;
        detectBom = true;
        leaveOpen = true;
        toggleState = ToggleState2.Off;
    }

    /// <summary>
    /// This is the only place toggleState can get a value other than Off, since no setter exists
    /// for it.
    /// </summary>
    private StreamReaderBuilder2(ToggleState2 state)
    {
        useDefaultEncoding = true;
        detectBom = true;
        leaveOpen = true;
        toggleState = state;
    }

    private RtfConversionStep CreateStep(Stream stream, bool isSource, HtmlEscapingWriter writer, IFlushListener flushListener)
    {
        UseBuffering = true;
        StreamDecoder decoder = new StreamDecoder(stream, isSource, GetReadBufferSize(), flushListener);
        // With toggleState On the step is an IndentedWriter, and fileName, folderPath, loadMode
        // and the ElementWriter options are all ignored.
        if ((toggleState == ToggleState2.On))
        {
            return new IndentedWriter(decoder, writer, outputStream, leaveOpen, bufferSize);
        }
        ResourceBase resource = null;
        // A resource is built only when a file name or folder path is set; with both null,
        // CompositeReader receives null. loadMode On chooses BinaryPackageWriter, and any other
        // value chooses BufferedStreamReader2.
        if (((fileName != null)
                    || (folderPath != null)))
        {
            if ((loadMode == BooleanToggle.On))
            {
                resource = new BinaryPackageWriter(fileName, folderPath, loadMode, false, null);
            }
            else
            {
                resource = new BufferedStreamReader2(fileName, folderPath);
            }
        }
        return new CompositeReader(decoder, new ElementWriter(writer, enforceLimits, enforceLimits, 72, 78, null, detectBom, isStrict, checkCrc, inputStream), resource, flushOnWrite, outputStream, leaveOpen, bufferSize);
    }

    internal override RtfConversionStep OpenFromStream(Stream stream, ByteSink sink)
    {
        ByteSink target = sink;
        bool isLastDataType_ = false;
        bool contextLess_ = false;
        // When useDefaultEncoding is true, code page 1252 is used whatever textEncoding holds;
        // otherwise textEncoding is passed as set.
        HtmlEscapingWriter writer = new CharStreamWriter(target, isLastDataType_, contextLess_, ((useDefaultEncoding == true)
                        ? Encoding.GetEncoding(1252)
                        : textEncoding), useDefaultEncoding, this, null);
        // The sink also serves as the flush listener, so a sink that does not implement
        // IFlushListener makes this cast throw InvalidCastException.
        return CreateStep(stream, false, writer, (IFlushListener)sink);
    }

    internal override RtfConversionStep OpenFromSource(ByteSink source, Stream stream)
    {
        Stream target = stream;
        // Marks the writer as last data type and gives it the source. CreateStep then reads from
        // the source cast to Stream, with isSource true and no flush listener.
        bool isLastDataType_ = true;
        bool contextLess_ = false;
        HtmlEscapingWriter writer = new CharStreamWriter(target, isLastDataType_, contextLess_, ((useDefaultEncoding == true)
                        ? Encoding.GetEncoding(1252)
                        : textEncoding), useDefaultEncoding, this, source);
        return CreateStep((Stream)source, true, writer, null);
    }

    internal StreamReaderBuilder2 WithFolderPath(string value)
    {
        SetFolderPath(value);
        return this;
    }

    internal StreamReaderBuilder2 WithFileName(string value)
    {
        SetFileName(value);
        return this;
    }

    internal StreamReaderBuilder2 WithLoadMode(BooleanToggle value)
    {
        SetLoadMode(value);
        return this;
    }

    internal StreamReaderBuilder2 WithStrict(bool value)
    {
        SetIsStrict(value);
        return this;
    }

    /// <summary>
    /// Forwards the value to SetReadBufferSize. CreateStep reads it back through GetReadBufferSize
    /// when it sizes the StreamDecoder.
    /// </summary>
    internal StreamReaderBuilder2 WithCodePage(int value)
    {
        SetReadBufferSize(value);
        return this;
    }

    internal StreamReaderBuilder2 WithEncoding(Encoding value)
    {
        SetTextEncoding(value);
        return this;
    }

    internal override void ApplyProperty(OptionKey key, object value)
    {
        // Sets textEncoding directly without touching useDefaultEncoding, so while that flag stays
        // true the writers still use code page 1252.
        if ((key == OptionKey.Encoding))
        {
            textEncoding = ((Encoding)(value));
        }
        base.OnProcess(key, value);
    }

    internal StreamReaderBuilder2 WithInputStream(Stream value)
    {
        inputStream = value;
        return this;
    }

    internal StreamReaderBuilder2 WithCheckCrc(bool value)
    {
        checkCrc = value;
        return this;
    }

    internal StreamReaderBuilder2 WithLeaveOpen(bool value)
    {
        leaveOpen = value;
        return this;
    }

    internal StreamReaderBuilder2 WithBufferSize(int value)
    {
        bufferSize = value;
        return this;
    }

    internal StreamReaderBuilder2 WithOutputStream(Stream value)
    {
        outputStream = value;
        return this;
    }

    internal StreamReaderBuilder2 WithFlushOnWrite(bool value)
    {
        flushOnWrite = value;
        return this;
    }

    internal StreamReaderBuilder2 WithDetectBom(bool value)
    {
        detectBom = value;
        return this;
    }

    internal StreamReaderBuilder2 WithEnforceLimits(bool value)
    {
        SetEnforceLimits(value);
        return this;
    }

    internal StreamReaderBuilder2 WithAllowEmptyEntries(bool value)
    {
        SetAllowEmptyEntries(value);
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal string GetFolderPath()
    {
        return folderPath;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetFolderPath(string value)
    {
        folderPath = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal string GetFileName()
    {
        return fileName;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetFileName(string value)
    {
        fileName = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    private BooleanToggle GetLoadMode()
    {
        return loadMode;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    private void SetLoadMode(BooleanToggle value)
    {
        loadMode = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal bool GetIsStrict()
    {
        return isStrict;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetIsStrict(bool value)
    {
        isStrict = value;
        // Strict forces detectBom on, but false leaves it as it was. WithStrict(true) then
        // WithDetectBom(false) ends with detection off, while the reverse order ends with it on.
        if (value)
        {
            detectBom = true;
        }
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal Encoding GetTextEncoding()
    {
        return textEncoding;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetTextEncoding(Encoding value)
    {
        textEncoding = value;
        // A null encoding restores the code page 1252 default. Any non-null encoding switches both
        // open methods to it.
        useDefaultEncoding = (value == null);
    }

    [System.Runtime.CompilerServices.SpecialName()]
    private ToggleState2 GetToggleState()
    {
        return toggleState;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal bool GetEnforceLimits()
    {
        return enforceLimits;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetEnforceLimits(bool value)
    {
        enforceLimits = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal bool GetAllowEmptyEntries()
    {
        return allowEmptyEntries;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetAllowEmptyEntries(bool value)
    {
        allowEmptyEntries = value;
    }
}
