using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

// PdfDocumentException: the library's one document exception is LanvoDex.Exceptions.PdfDocumentException
// (the name is joined to it in 062 src/LanvoDex/RenamedTypes.PdfCore.cs); this copy's base class is held by no folder.

#if LANVODEX_015_PAGE_DRAWING_HELPER
// Out: static page-setup writers over IPdfWriter (document start, page size, content), named by no compiled file.
internal class PageDrawingHelper {
    private PageDrawingHelper() {
    }

    public static void DrawSizedPage(IPdfWriter writer, SizeF pageSize, bool alternateLayout) {
        WriteDocumentStart(writer);
        WritePageSize(writer, pageSize);
        WritePageContent(writer, alternateLayout);
        writer.yda();
    }

    public static void DrawFooter(IPdfWriter writer) {
        WriteDocumentStart(writer);
        writer.yda();
    }

    private static void WriteDocumentStart(IPdfWriter writer) {
        writer.ycz(PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        writer.ydi(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
    }

    private static void WritePageSize(IPdfWriter writer, SizeF pageSize) {
        bool isLandscape = pageSize.Width > pageSize.Height;
        int width = isLandscape ? MathUtil2.yge(pageSize.Height) : MathUtil2.yge(pageSize.Width);
        int height = isLandscape ? MathUtil2.yge(pageSize.Width) : MathUtil2.yge(pageSize.Height);
        WriteOuterElement(writer, PdfNamedAction.b("", 8));
        WriteNamedElement(writer, OrientationHelper.zdk(pageSize, isLandscape));
        WritePropertyElement(writer, PdfNamedAction.b("", 8));
        WriteValueElement(writer, PdfNamedAction.b("", 8), width.ToString());
        writer.ydc();
        WritePropertyElement(writer, PdfNamedAction.b("", 8));
        WriteValueElement(writer, PdfNamedAction.b("", 8), height.ToString());
        writer.ydc();
        writer.ydc();
        writer.ydc();
        WriteOuterElement(writer, PdfNamedAction.b("", 8));
        WriteNamedElement(writer, isLandscape ? PdfNamedAction.b("", 8) : PdfNamedAction.b("", 8));
        writer.ydc();
        writer.ydc();
    }

    private static void WritePageContent(IPdfWriter writer, bool alternateLayout) {
        string name = alternateLayout ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15);
        WriteOuterElement(writer, name);
        WriteNamedElement(writer, PdfNamedAction.b("", 15));
        writer.ydc();
        writer.ydc();
    }

    private static void WriteOuterElement(IPdfWriter writer, string value) {
        writer.ydb(PdfNamedAction.b("", 1));
        writer.ydi(PdfNamedAction.b("", 1), value);
    }

    private static void WriteNamedElement(IPdfWriter writer, string value) {
        writer.ydb(PdfNamedAction.b("", 1));
        writer.ydi(PdfNamedAction.b("", 1), value);
    }

    private static void WritePropertyElement(IPdfWriter writer, string value) {
        writer.ydb(PdfNamedAction.b("", 7));
        writer.ydi(PdfNamedAction.b("", 7), value);
    }

    private static void WriteValueElement(IPdfWriter writer, string key, string value) {
        writer.ydb(PdfNamedAction.b("", 15));
        writer.ydi(PdfNamedAction.b("", 15), key);
        writer.ydc(value);
        writer.ydc();
    }
}
#endif

#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): the shading resource of 015's PDF writer (made only by its GraphicsContentWriter/ResourceRegistry2) and its object writer.
internal class ShadingResource : ContentElement {
    private DocumentContext context;
    private PageGeometry geometry;
    private RectangleF bounds;
    internal ShadingPattern pattern;

    public ShadingResource(DocumentContext context, PageGeometry geometry) : base(context) {
        this.geometry = geometry;
        this.pattern = new ShadingPattern(context, geometry.aamx(), geometry.aamw());
        this.context = context;
        this.bounds = new RectangleF(geometry.aamz().X, geometry.aamz().Y, geometry.aamy().X - geometry.aamz().X, geometry.aamy().Y - geometry.aamz().Y);
    }

    internal override PdfResourceType ResourceType {
        get {
            return PdfResourceType.Shading;
        }
    }

    internal void WriteShading(PdfObjectWriter writer) {
        writer.RegisterObject(this);
        writer.WriteEndLine();
        writer.WriteIntValue(PdfNamedAction.b("", 15), 2);
        writer.WriteRectangle(PdfNamedAction.b("", 15), this.bounds);
        writer.WriteNameValue(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
        writer.WriteNameValue(PdfNamedAction.b("", 15), this.pattern.hze());
        writer.WriteLineEnd();
        writer.WriteEndMarker();
        this.pattern.__n4523540f1504cd17100c4835(writer);
    }

    public override void WriteContent(PdfObjectWriter writer) {
        WriteShading(writer);
    }

    protected int GetShadingKind() {
        return 2;
    }
}

internal class PdfObjectWriter : PdfContentWriter {
    internal PdfDocumentBase2.ResourceSet Catalog;
    private DescriptorBase xref;

    public PdfObjectWriter(Stream stream) : base(stream) {
        this.xref = new DescriptorBase();
        this.xref.ydo(0, 0);
    }

    public int GetObjectCount() {
        return this.xref.ydq();
    }

    /// <summary>
    /// register new reference.
    /// </summary>
    public void RegisterObject(ContentElement element) {
        this.xref.ydo(element.hzd(), (int)this.GetOutputStream().Position);
        var objectNumber = element.hzd();
        this.WriteText(objectNumber.ToString());
        this.WriteTextLine(" 0 R");
    }

    /// <summary>
    /// Appends an end of line.
    /// </summary>
    public void WriteEndMarker() {
        this.WriteText("\n");
    }

    /// <summary>
    /// Appends an xref section.
    /// </summary>
    /// <returns>Returns the position of the newly added xref section.</returns>
    public int WriteXrefTable() {
        var position = (int)this.GetOutputStream().Position;
        this.WriteTextLine(PdfNamedAction.b("", 6));
        this.WriteText(PdfNamedAction.b("", 6));
        var count = this.xref.ydq();
        this.WriteTextLine(count.ToString());
        this.WriteTextLine(" \n");
        for (var i = 1; i < this.xref.ydq(); i++) {
            this.WriteFormattedText(PdfNamedAction.b("", 6), this.xref.yds(i));
        }
        return position;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class WriterAdapter : PdfResourceBase, IProviderAccessor {
    private readonly FontResourceProvider fontProvider;

    public WriterAdapter(PdfDocument document, IHostProvider2 host) {
        fontProvider = new FontResourceProvider(document.__n4e07408562bedb8b60ce05c1(), host);
    }

    ISegmentStyle IProviderAccessor.Provider {
        get {
            return fontProvider;
        }
    }
}
#endif
