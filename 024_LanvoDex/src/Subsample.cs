using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

/// <summary>
/// Add and TryAddItem both report success through their bool result, so callers can check whether
/// the item was accepted.
/// </summary>
internal interface IItemList : IEnumerable
{
    bool Add(object value);

    bool TryAddItem(object value);

    /// <summary>
    /// Returns false when the value was not removed.
    /// </summary>
    bool RemoveItem(object value);
}

#if LANVODEX_CSS_WORD_GROUP
internal interface IPageStyle
{
    float Scale { get; }

    float Offset { get; set; }

    bool Visible { get; }

    bool Enabled { set; }

    PointF Location { get; }

    Matrix Transform { get; }

    Color Tint { get; }

    PropertyBag2 Content { get; }

    PropertyBag2 Background { get; }
}
#endif

/// <summary>
/// Fills the supplied buffer for the given code and returns an int result; the buffer is owned by
/// the caller.
/// </summary>
internal delegate int CharBufferHandler(ulong code, char[] buffer);

internal interface IShapeTransform
{
    bool IsEnabled { get; }

    IShapeTransform Clone();

    BrushBase TransformBounds(RectangleF bounds, StyleContext context, bool flag);
}

/// <summary>
/// Pairs each Subscribe with one Unsubscribe on the same sink; a sink left subscribed stays
/// reachable from the registry.
/// </summary>
internal interface IObserverRegistry
{
    void Subscribe(IMessageSink sink);

    void Unsubscribe(IMessageSink sink);
}

#if LANVODEX_024_UNNAMED_INTERFACES // IDistanceMeasure: named by no compiled file, on types held nowhere
internal interface IDistanceMeasure
{
    /// <summary>
    /// Takes two positions and returns the distance between them as a double.
    /// </summary>
    double GetDistance(IPosition first, IPosition second);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IDataSeries: named by no compiled file, on types held nowhere
internal interface IDataSeries : DisposableBase
{
    IBitmapLayer Owner { get; }

    double[] Values { get; }
}
#endif

internal delegate void ProgressChangedHandler(object sender, ProgressEventArgs args);

#if LANVODEX_024_UNNAMED_DECLS // ItemComparer(ItemRecord2): named by no compiled file (its namers 024 RenderState2, 062 RecordHeader.4 are not built; 062 Delegates.cs's copy is under #if); ItemRecord2 held nowhere
internal delegate int ItemComparer(ItemRecord2 item);
#endif

// Out: a second declaration of the name (CS0101); the build keeps 015 FenteRa.8.cs NativeRecord; nothing compiled names this one.
#if LANVODEX_024_DUPLICATE_COPIES
/// <summary>
/// Native interop record; field order and widths determine the unmanaged layout, so fields are kept
/// in declared order including the reserved slots.
/// </summary>
internal struct NativeRecord
{
    /// <summary>
    /// Size field of a native record; callers set it to the marshalled size of the struct before
    /// passing it.
    /// </summary>
    public uint Size;
    public uint Version;
    public IntPtr Handle;
    public LinkInfo Info;
    public IntPtr Reserved1;
    public uint Count1;
    public IntPtr Reserved2;
    public uint Count2;
    public IntPtr Reserved3;
    public uint Count3;
    public IntPtr Reserved4;
    public uint Count4;
    public IntPtr Reserved5;
    public uint Mode;
    public uint Options;
    public LinkInfo ExtraInfo;
    public IntPtr Reserved6;
}
#endif

// Out: a second declaration of the name (CS0101); the build keeps 024 Project.cs Interval; nothing compiled names this one.
#if LANVODEX_024_DUPLICATE_COPIES
/// <summary>
/// Start and End are 64-bit, so intervals can span positions beyond the int range.
/// </summary>
internal struct Interval
{
    public long Start;
    public long End;
}
#endif

internal interface IReaderFactory
{
    IFlaggedValue Create();
}

// A font-making interface (Create from a field descriptor, keyed item, reader or font query) over FontProgram3, which no file holds;
// named and implemented by no file: out.
#if LANVODEX_024_FONT_BUILDER_INTERFACE
internal interface IElementBuilder
{
    FontProgram3 Create(FieldDescriptor descriptor);

    FontProgram3 Create(FieldDescriptor descriptor, BinaryStream stream);

    FontProgram3 Create(KeyedItem item, ByteReader reader);

    FontProgram3 Create(KeyedItem item);

    FontProgram3 Create(KeyedItem item, FontProgram3 baseFont, EnabledFlag flag);

    FontProgram3 Create(FontQuery query);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IBinder: the DrawingML effect reader (into the effect set ShapeEffectCollection, or one IShapeEffect), named by no compiled file
internal interface IBinder
{
    void Read(ShapeEffectCollection effects, XmlStreamReader reader);

    IShapeEffect Read(XmlStreamReader reader);
}
#endif

internal interface IAdapter
{
    ScaledElement Read(XmlStreamReader reader);

    GraphicElement Translate(XmlStreamReader reader);
}

/// <summary>
/// Sequential layout record with fixed-size inline arrays; its marshalled size depends only on the
/// SizeConst values, never on array contents.
/// </summary>
internal struct FixedBlock
{
    /// <summary>
    /// Marshalled inline as exactly 2 uints; the array must hold exactly 2 elements when passed to
    /// native code, or marshalling fails or truncates.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public uint[] Header;
    /// <summary>
    /// Marshalled inline as exactly 4 uints; reordering these fields changes every later offset in
    /// the native block.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public uint[] LongWords;
    /// <summary>
    /// Marshalled inline as exactly 64 bytes; the managed array length must match the constant, as
    /// the native layout has no length field.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] Buffer64;
    /// <summary>
    /// Marshalled inline as exactly 16 bytes, placed directly after the 64-byte buffer, so field
    /// order fixes the native offsets.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] Buffer16;
}

#if LANVODEX_024_UNNAMED_INTERFACES // CellEntry: named by no compiled file, on types held nowhere
internal struct CellEntry
{
    public int Row;
    public int Column;
    public CellValue Value;
}
#endif

internal interface IChannelPair
{
    ChartAxis Primary { get; }

    ChartAxis Secondary { get; }
}

// Out: a second declaration of the name (CS0101); the build keeps 024 Interfaces.cs IBoundedShape; nothing compiled names this one.
#if LANVODEX_024_DUPLICATE_COPIES
/// <summary>
/// Each rectangle property has a matching method that returns it under a given matrix, so callers
/// can get transformed bounds without changing Transform.
/// </summary>
internal interface IBoundedShape
{
    RectangleF Bounds { get; }

    RectangleF GetBoundsTransformed(Matrix matrix);

    RectangleF ClipBounds { get; }

    RectangleF GetClipBoundsTransformed(Matrix matrix);

    Matrix Transform { get; set; }

    Matrix Projection { get; }

    Matrix ViewTransform { get; }

    RectangleF Extent { get; }

    RectangleF GetExtentTransformed(Matrix matrix);

    /// <summary>
    /// Write-only; the clipped state can be set here but not read back through this interface.
    /// </summary>
    bool IsClipped { set; }

    bool IsEmpty { get; }

    IRegionDefinition Region { get; set; }

    bool ContainsPoint(PointF point);

    bool ContainsRect(RectangleF rect);
}
#endif

// Out: a second struct of the name of 015 protected.cs IndexedEntry (CS0101); the name's only compiled user, the EMF player (015 EmfRecordPlayer.2.2 CreateBrush), reads the 015 one (index + brush entry); nothing compiled reads Value.
#if LANVODEX_024_DUPLICATE_COPIES
internal struct IndexedEntry
{
    public int Index;
    public IIndexValue Value;
}
#endif

// Out: a second declaration of the name (CS0101); the build keeps 015 FenteRa.8.cs IWarningSink (the same two Warn overloads).
#if LANVODEX_024_DUPLICATE_COPIES
internal interface IWarningSink
{
    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore type, LanvoDex.General.Paper.Base.WarningSourceCore source, string message);

    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore type, LanvoDex.General.Paper.Base.WarningSourceCore source, string message, object data);
}
#endif

#if LANVODEX_HTML_DOM_GROUP // IDomEvent: out with the HTML DOM group (named by nothing the public front reaches)
/// <summary>
/// InitEvent takes the event type plus bubbling and cancel flags; StopPropagation and
/// PreventDefault act on the event after that.
/// </summary>
internal interface IDomEvent
{
    bool IsClosed { get; }

    bool IsOpen { get; }

    IDomNode Target { get; }

    LanvoDex.General.Paper.Dom.Events.EventPhaseType Phase { get; }

    IDomNode CurrentTarget { get; }

    /// <summary>
    /// Unsigned 64-bit, so the value is never negative.
    /// </summary>
    ulong TimeStamp { get; }

    string EventType { get; }

    void InitEvent(string eventType, bool canBubble, bool cancelable);

    void StopPropagation();

    void PreventDefault();
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IDocumentNode2: named by no compiled file, on types held nowhere
internal interface IDocumentNode2 : FontProgram3
{
    IDocumentOwner OwnerDocument { get; }

    FontProgram3 Parent { get; }
}
#endif

#if LANVODEX_015_ACTION_DICTIONARY // IEvaluator: named only by IDrawingContext (Interfaces.cs, under the same #if); out with 015 ActionDictionary
internal interface IEvaluator
{
    ActionDictionary Evaluate(XmlStreamReader reader);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IMergeableWriter: named by no compiled file, on types held nowhere
/// <summary>
/// Clone and Merge both return or take the same interface, so merged writers can be combined again.
/// </summary>
internal interface IMergeableWriter : IMatrixBase
{
    void Write(RenderPath path);

    void Merge(IMergeableWriter other);

    IMergeableWriter Clone();
}
#endif

internal interface IGdiObjectInfo
{
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType ObjectType { get; }

    int Index { get; }
}

internal struct PackedFlags
{
    public uint Value;
}

/// <summary>
/// Static string-to-int tables; each stays null until assigned, so a lookup made before then throws
/// NullReferenceException.
/// </summary>
internal class KeywordTables
{
    internal static Dictionary<string, int> LookupTable001;
    internal static Dictionary<string, int> LookupTable002;
    internal static Dictionary<string, int> LookupTable003;
    internal static Dictionary<string, int> LookupTable004;
    internal static Dictionary<string, int> LookupTable005;
    internal static Dictionary<string, int> LookupTable006;
    internal static Dictionary<string, int> LookupTable007;
    internal static Dictionary<string, int> LookupTable008;
    internal static Dictionary<string, int> LookupTable009;
    internal static Dictionary<string, int> LookupTable010;
    internal static Dictionary<string, int> LookupTable011;
    internal static Dictionary<string, int> LookupTable012;
    internal static Dictionary<string, int> LookupTable013;
    internal static Dictionary<string, int> LookupTable014;
    internal static Dictionary<string, int> LookupTable015;
    internal static Dictionary<string, int> LookupTable016;
    internal static Dictionary<string, int> LookupTable017;
    internal static Dictionary<string, int> LookupTable018;
    internal static Dictionary<string, int> LookupTable019;
    internal static Dictionary<string, int> LookupTable020;
    internal static Dictionary<string, int> LookupTable021;
    internal static Dictionary<string, int> LookupTable022;
    internal static Dictionary<string, int> LookupTable023;
    internal static Dictionary<string, int> LookupTable024;
    internal static Dictionary<string, int> LookupTable025;
    internal static Dictionary<string, int> LookupTable026;
    internal static Dictionary<string, int> LookupTable027;
    internal static Dictionary<string, int> LookupTable028;
    internal static Dictionary<string, int> LookupTable029;
    internal static Dictionary<string, int> LookupTable030;
    internal static Dictionary<string, int> LookupTable031;
    internal static Dictionary<string, int> LookupTable032;
    internal static Dictionary<string, int> LookupTable033;
    internal static Dictionary<string, int> LookupTable034;
    internal static Dictionary<string, int> LookupTable035;
    internal static Dictionary<string, int> LookupTable036;
    internal static Dictionary<string, int> LookupTable037;
    internal static Dictionary<string, int> LookupTable038;
    internal static Dictionary<string, int> LookupTable039;
    internal static Dictionary<string, int> LookupTable040;
    internal static Dictionary<string, int> LookupTable041;
    internal static Dictionary<string, int> LookupTable042;
    internal static Dictionary<string, int> LookupTable043;
    internal static Dictionary<string, int> LookupTable044;
    internal static Dictionary<string, int> LookupTable045;
    internal static Dictionary<string, int> LookupTable046;
    internal static Dictionary<string, int> LookupTable047;
    internal static Dictionary<string, int> LookupTable048;
    internal static Dictionary<string, int> LookupTable049;
    internal static Dictionary<string, int> LookupTable050;
    internal static Dictionary<string, int> LookupTable051;
    internal static Dictionary<string, int> LookupTable052;
    internal static Dictionary<string, int> LookupTable053;
    internal static Dictionary<string, int> LookupTable054;
    internal static Dictionary<string, int> LookupTable055;
    internal static Dictionary<string, int> LookupTable056;
    internal static Dictionary<string, int> LookupTable057;
    internal static Dictionary<string, int> LookupTable058;
    internal static Dictionary<string, int> LookupTable059;
    internal static Dictionary<string, int> LookupTable060;
    internal static Dictionary<string, int> LookupTable061;
    internal static Dictionary<string, int> LookupTable062;
    internal static Dictionary<string, int> LookupTable063;
    internal static Dictionary<string, int> LookupTable064;
    internal static Dictionary<string, int> LookupTable065;
    internal static Dictionary<string, int> LookupTable066;
    internal static Dictionary<string, int> LookupTable067;
    internal static Dictionary<string, int> LookupTable068;
    internal static Dictionary<string, int> LookupTable069;
    internal static Dictionary<string, int> LookupTable070;
    internal static Dictionary<string, int> LookupTable071;
    internal static Dictionary<string, int> LookupTable072;
    internal static Dictionary<string, int> LookupTable073;
    internal static Dictionary<string, int> LookupTable074;
    internal static Dictionary<string, int> LookupTable075;
    internal static Dictionary<string, int> LookupTable076;
    internal static Dictionary<string, int> LookupTable077;
    internal static Dictionary<string, int> LookupTable078;
    internal static Dictionary<string, int> LookupTable079;
    internal static Dictionary<string, int> LookupTable080;
    internal static Dictionary<string, int> LookupTable081;
    internal static Dictionary<string, int> LookupTable082;
    internal static Dictionary<string, int> LookupTable083;
    internal static Dictionary<string, int> LookupTable084;
    internal static Dictionary<string, int> LookupTable085;
    internal static Dictionary<string, int> LookupTable086;
    internal static Dictionary<string, int> LookupTable087;
    internal static Dictionary<string, int> LookupTable088;
    internal static Dictionary<string, int> LookupTable089;
    internal static Dictionary<string, int> LookupTable090;
    internal static Dictionary<string, int> LookupTable091;
    internal static Dictionary<string, int> LookupTable092;
    internal static Dictionary<string, int> LookupTable093;
    internal static Dictionary<string, int> LookupTable094;
    internal static Dictionary<string, int> LookupTable095;
    internal static Dictionary<string, int> LookupTable096;
    internal static Dictionary<string, int> LookupTable097;
    internal static Dictionary<string, int> LookupTable098;
    internal static Dictionary<string, int> LookupTable099;
    internal static Dictionary<string, int> LookupTable100;
    internal static Dictionary<string, int> LookupTable101;
    internal static Dictionary<string, int> LookupTable102;
    internal static Dictionary<string, int> LookupTable103;
    internal static Dictionary<string, int> LookupTable104;
    internal static Dictionary<string, int> LookupTable105;
    internal static Dictionary<string, int> LookupTable106;
    internal static Dictionary<string, int> LookupTable107;
    internal static Dictionary<string, int> LookupTable108;
    internal static Dictionary<string, int> LookupTable109;
    internal static Dictionary<string, int> LookupTable110;
    internal static Dictionary<string, int> LookupTable111;
    internal static Dictionary<string, int> LookupTable112;
    internal static Dictionary<string, int> LookupTable113;
    internal static Dictionary<string, int> LookupTable114;
    internal static Dictionary<string, int> LookupTable115;
    internal static Dictionary<string, int> LookupTable116;
    internal static Dictionary<string, int> LookupTable117;
    internal static Dictionary<string, int> LookupTable118;
    internal static Dictionary<string, int> LookupTable119;
    internal static Dictionary<string, int> LookupTable120;
    internal static Dictionary<string, int> LookupTable121;
    internal static Dictionary<string, int> LookupTable122;
    internal static Dictionary<string, int> LookupTable123;
    internal static Dictionary<string, int> LookupTable124;
    internal static Dictionary<string, int> LookupTable125;
    internal static Dictionary<string, int> LookupTable126;
    internal static Dictionary<string, int> LookupTable127;
    internal static Dictionary<string, int> LookupTable128;
    internal static Dictionary<string, int> LookupTable129;
    internal static Dictionary<string, int> LookupTable130;
    internal static Dictionary<string, int> LookupTable131;
    internal static Dictionary<string, int> LookupTable132;
    internal static Dictionary<string, int> LookupTable133;
    internal static Dictionary<string, int> LookupTable134;
    internal static Dictionary<string, int> LookupTable135;
    internal static Dictionary<string, int> LookupTable136;
    internal static Dictionary<string, int> LookupTable137;
    internal static Dictionary<string, int> LookupTable138;
    internal static Dictionary<string, int> LookupTable139;
    internal static Dictionary<string, int> LookupTable140;
    internal static Dictionary<string, int> LookupTable141;
    internal static Dictionary<string, int> LookupTable142;
    internal static Dictionary<string, int> LookupTable143;
    internal static Dictionary<string, int> LookupTable144;
    internal static Dictionary<string, int> LookupTable145;
    internal static Dictionary<string, int> LookupTable146;
    internal static Dictionary<string, int> LookupTable147;
    internal static Dictionary<string, int> LookupTable148;
    internal static Dictionary<string, int> LookupTable149;
    internal static Dictionary<string, int> LookupTable150;
    internal static Dictionary<string, int> LookupTable151;
}

internal delegate void RenderHandler(int x, int y, GlyphPoint point, object state);

// Out: a second declaration of the name (CS0101); the build keeps 015 _.cs NativeHandleInfo; nothing compiled names this one.
#if LANVODEX_024_DUPLICATE_COPIES
/// <summary>
/// IsValid is tracked separately from Handle, so a non-zero handle alone does not show the handle
/// can be used.
/// </summary>
internal struct NativeHandleInfo
{
    public IntPtr Handle;
    public bool IsValid;
    public IHandleContext Context;
}
#endif

internal struct IntSize
{
    public int Width;
    public int Height;
}

/// <summary>
/// Exposed to COM; both coordinates are fixed as 4-byte signed integers so the native layout is two
/// consecutive 32-bit values.
/// </summary>
[ComVisible(true)]
internal struct IntPoint
{
    [MarshalAs(UnmanagedType.I4)]
    public int X;
    [MarshalAs(UnmanagedType.I4)]
    public int Y;
}

/// <summary>
/// Data is read starting at Offset for Length bytes, not from index zero; the array may be larger
/// than Length.
/// </summary>
internal interface IByteBuffer
{
    int Length { get; }

    int Offset { get; }

    byte[] Data { get; }
}

#if LANVODEX_HTML_DOM_GROUP // IDrawingStyle: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IDrawingStyle
{
    ActionDictionary Source { get; }

    AxisDefinition Style { get; set; }

    IChainable Outline { get; }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode BlackWhiteMode { get; }

    ShapeEffectCollection Target { get; }

    FillStyle2 Geometry { get; set; }

    MaterialSettings Layout { get; }
}
#endif

/// <summary>
/// Length has a setter, so the stream can be grown or truncated through this interface; Position is
/// read-only here.
/// </summary>
internal interface IDocumentStream
{
    long Position { get; }

    long Length { get; set; }

    LanvoDex.PdfDocumentBase Document { get; set; }
}

#if LANVODEX_024_UNNAMED_INTERFACES // SelectionChangedHandler: named by no compiled file, on types held nowhere
internal delegate void SelectionChangedHandler(ISelectionSource source, ComparedItem item);
#endif

// Out: the chart plane interface 015 IPlaneLayout.cs in another rendering (OffsetPoint/ConvertPoints/GetAnchorPoint/ClearBounds = ToPoint/GetPoints/Origin/Reset); its implementer 015 ChartPlaneLayout and the chart renderers use that form.
#if LANVODEX_024_DUPLICATE_COPIES
/// <summary>
/// Left, Top, Right and Bottom are read-only here and are set together through SetBounds;
/// ClearBounds resets them.
/// </summary>
internal interface IPlaneLayout
{
    PointF OffsetPoint(float x, float y);

    PointF[] ConvertPoints(ChartSeries series);

    PointF GetAnchorPoint();

    void SetBounds(float left, float top, float right, float bottom);

    void ClearBounds();

    /// <summary>
    /// Begin and End are meant to be called as a pair around plane work.
    /// </summary>
    void Begin();

    void End();

    RectangleF GetBounds();

    RectangleF ViewBounds { get; }

    float Left { get; }

    float Top { get; }

    float Right { get; }

    float Bottom { get; }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType { get; }
}
#endif

internal interface IItemContainer
{
    ArrayList GetItems();

    ITextAnchorProvider AnchorProvider { get; }
}

internal interface IListMerger
{
    ArrayList Merge(ArrayList items, IScalarSource source);
}

internal interface IStringTransform
{
    string Transform(string value);
}

/// <summary>
/// The Entries array is a managed reference, so this struct cannot be blitted directly; the entries
/// are read separately from the fixed fields.
/// </summary>
internal struct ResourceDirectory
{
    public ushort Type;
    public ushort Count;
    public ushort Flags;
    public OpenTypeHeader[] Entries;
}

#if LANVODEX_024_UNNAMED_INTERFACES // IAcceptor2 (Accept(IVisitorTarget)): named by no compiled file; with 024 Interfaces.cs IVisitorTarget, the one type it names
internal interface IAcceptor2
{
    void Accept(IVisitorTarget target);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // ComDataRecord: named by no compiled file, on types held nowhere
/// <summary>
/// Record exchanged with COM; field order and the MarshalAs types define the native layout, so
/// fields must not be reordered, added or removed.
/// </summary>
[CLSCompliant(false)]
internal struct ComDataRecord
{
    [MarshalAs(UnmanagedType.U4)]
    public uint Kind;
    /// <summary>
    /// Marshalled as a pointer to a null-terminated UTF-16 string, so a null reference becomes a
    /// null pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    /// <summary>
    /// STGMEDIUM owns native storage; whoever receives it is responsible for releasing it once, not
    /// per copy of this struct.
    /// </summary>
    [MarshalAs(UnmanagedType.Struct)]
    public System.Runtime.InteropServices.ComTypes.STGMEDIUM Medium;
    [MarshalAs(UnmanagedType.U4)]
    public uint Reserved1;
    [MarshalAs(UnmanagedType.U4)]
    public uint Options;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Description;
    [MarshalAs(UnmanagedType.U4)]
    public uint Tag1;
    [MarshalAs(UnmanagedType.U4)]
    public uint Tag2;
    [MarshalAs(UnmanagedType.U4)]
    public uint Tag3;
    [MarshalAs(UnmanagedType.U4)]
    public uint Tag4;
    [MarshalAs(UnmanagedType.Struct)]
    public ComInfo Info;
    /// <summary>
    /// Guid has a fixed 16-byte native layout, so it needs no MarshalAs attribute.
    /// </summary>
    public Guid Id;
    /// <summary>
    /// Marshalled as a raw IUnknown pointer; the COM reference count follows the usual marshaller
    /// rules for interface pointers.
    /// </summary>
    [MarshalAs(UnmanagedType.IUnknown)]
    public object Target;
    [MarshalAs(UnmanagedType.U4)]
    public uint Status;
}
#endif

/// <summary>
/// Count and Index describe a position within a sequence; Index is expected to lie in the range 0
/// to Count - 1.
/// </summary>
internal interface IPageLayoutInfo
{
    char Separator { get; }

    ComparableElement Header { get; }

    Bounds2 Footer { get; }

    double Scale { get; }

    double Offset { get; }

    int Count { get; }

    int Index { get; }
}
