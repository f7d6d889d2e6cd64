/*
 * Holds the state that one metafile playback shares: a binary reader over the document stream, a
 * record parser on that reader, and helper objects. Each helper receives this context so it can
 * reach the others through its accessors. Warnings go to the collector held by the rendering
 * options, and every warning or HandleRecord call also marks those options incomplete. The EMF+
 * flag starts from the options and can be switched later through the setter.
 */
using System.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class PlaybackContext {
    private readonly EmfPlusGeometryBuilder objectTable;
    private readonly MetafileRenderingOptions options;
    private readonly MetafilePageLayout pageLayout;
    private readonly MetafileImage document;
    private readonly RecordHandlerMap recordHandlers;
    private readonly EmfPlusPathReader objectRegistry;
    private readonly MetafileBinaryReader reader;
    private readonly EmfRecordParser recordParser;
    private readonly GraphicsStateTracker stateTracker;
    private readonly UnitConverter2 unitConverter;
    /// <summary>
    /// Copied from the options at construction; the setter changes only this field, not the
    /// options.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// The reader is created before the parser because the parser reads through it. Each helper
    /// gets this context while the constructor is still running. So fields assigned after that
    /// helper, such as objectTable for pageLayout or unitConverter for all of them, are still null
    /// at that point.
    /// </summary>
    public PlaybackContext(MetafileImage document, SizeF size, MetafileRenderingOptions options) {
        this.document = document;
        this.options = options;
        this.reader = new MetafileBinaryReader(document.GetStream());
        this.recordParser = new EmfRecordParser(this.reader);
        this.recordHandlers = new RecordHandlerMap(this);
        this.objectRegistry = new EmfPlusPathReader(this);
        this.pageLayout = new MetafilePageLayout(this, size);
        this.objectTable = new EmfPlusGeometryBuilder(this);
        this.stateTracker = new GraphicsStateTracker(this);
        this.unitConverter = new UnitConverter2();
        this.isEnabled = options.EmfPlusEnabled();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() {
        return isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value) {
        isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public EmfPlusGeometryBuilder ObjectTable() {
        return objectTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafileRenderingOptions Options() {
        return options;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsStateTracker StateTracker() {
        return stateTracker;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafilePageLayout PageLayout() {
        return pageLayout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public EmfRecordParser RecordParser() {
        return recordParser;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafileBinaryReader Reader() {
        return reader;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RecordHandlerMap RecordHandlers() {
        return recordHandlers;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public EmfPlusPathReader ObjectRegistry() {
        return objectRegistry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WarningCollector Warnings() {
        return Options().Warnings();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafileImage Document() {
        return document;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public UnitConverter2 UnitConverter() {
        return unitConverter;
    }

    /// <summary>
    /// Looks up the record's EMF+ name without keeping it and flags the output as incomplete.
    /// </summary>
    public void HandleRecord(GdiEmfPlusRecordType recordType) {
        MetafileRecordNames.EmfPlusRecordName(recordType);
        Options().SetIncomplete(true);
    }

    /// <summary>
    /// Logs a layout warning from the metafile source; any warning also marks the rendered result
    /// incomplete.
    /// </summary>
    public void ReportWarning(string message) {
        Warnings().Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, message);
        Options().SetIncomplete(true);
    }

    /// <summary>
    /// Same as the one-argument form, with the argument passed to the collector alongside the
    /// format string.
    /// </summary>
    public void ReportWarning(string format, string argument) {
        Warnings().Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, format, argument);
        Options().SetIncomplete(true);
    }

    public void SkipRecord(GdiEmfPlusRecordType recordType) {
    }
}
