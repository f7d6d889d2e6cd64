/*
 * Holds one metafile playback session. It opens an EmfPlusReader on the source stream and builds
 * the record decoder, object table, point reader, canvas, drawable factory and player. Each helper
 * gets this renderer, so they reach one another through its properties. Processing a record or
 * writing a warning sets Ready on the shared LayoutOptions. That flag is separate from the
 * renderer's own ready flag, which is copied at construction.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;
using System.Drawing;

internal class MetafileRenderer
{
    private readonly DrawableFactory painter;

    private readonly LayoutOptions context;

    private readonly Canvas2 layout;

    private readonly MetafileSource source;

    private readonly ObjectTable2 shapeHandler;

    private readonly PointReader dispatcher;

    private readonly EmfPlusReader reader;

    private readonly RecordHeader2 decoder;

    private readonly EmfPlusPlayer canvas;

    private readonly UnitConverter converter;

    /// <summary>
    /// Copied from options.Ready once in the constructor. Later writes to Context.Ready do not
    /// change it, and the Ready setter here does not change Context.
    /// </summary>
    private bool ready;

    public MetafileRenderer(MetafileSource source, SizeF size, LayoutOptions options)
    {
        this.source = source;
        this.context = options;
        // The reader must exist before the decoder, which takes it as an argument.
        this.reader = new EmfPlusReader(source.GetStream());
        this.decoder = new RecordHeader2(this.reader);
        // Each helper receives this renderer while the fields assigned on later lines are still
        // null. A helper constructor must not read those properties through it.
        this.shapeHandler = new ObjectTable2(this);
        this.dispatcher = new PointReader(this);
        this.layout = new Canvas2(this, size);
        this.painter = new DrawableFactory(this);
        this.canvas = new EmfPlusPlayer(this);
        this.converter = new UnitConverter();
        this.ready = options.Ready;
    }

    public bool Ready
    {
        get
        {
            return this.ready;
        }
        set
        {
            this.ready = value;
        }
    }

    public DrawableFactory Painter
    {
        get
        {
            return this.painter;
        }
    }

    public LayoutOptions Context
    {
        get
        {
            return this.context;
        }
    }

    public EmfPlusPlayer Canvas
    {
        get
        {
            return this.canvas;
        }
    }

    public Canvas2 Layout
    {
        get
        {
            return this.layout;
        }
    }

    public RecordHeader2 Decoder
    {
        get
        {
            return this.decoder;
        }
    }

    public EmfPlusReader Reader
    {
        get
        {
            return this.reader;
        }
    }

    public ObjectTable2 ShapeHandler
    {
        get
        {
            return this.shapeHandler;
        }
    }

    public PointReader Dispatcher
    {
        get
        {
            return this.dispatcher;
        }
    }

    /// <summary>
    /// Fetches the warning callback from Context on every access instead of keeping it.
    /// </summary>
    public IBrushSource Log
    {
        get
        {
            return this.Context.GetWarningCallback();
        }
    }

    public MetafileSource Source
    {
        get
        {
            return this.source;
        }
    }

    public UnitConverter Converter
    {
        get
        {
            return this.converter;
        }
    }

    public void ProcessRecord(GdiEmfPlusRecordType recordType)
    {
        // The looked-up name is not kept; the lasting effect is marking Context as Ready.
        RecordNames.GetName(recordType);
        this.Context.Ready = true;
    }

    public void WriteWarning(string message)
    {
        this.Log.Warning(WarningTypeCore.Layout, WarningSourceCore.Metafile, message);
        this.Context.Ready = true;
    }

    public void WriteWarning(string message, string argument)
    {
        this.Log.Warning(WarningTypeCore.Layout, WarningSourceCore.Metafile, message, (object) argument);
        this.Context.Ready = true;
    }

    /// <summary>
    /// Changes no state, unlike ProcessRecord and the WriteWarning overloads, which set
    /// Context.Ready.
    /// </summary>
    public void IgnoreRecord(GdiEmfPlusRecordType recordType)
    {
    }
}
