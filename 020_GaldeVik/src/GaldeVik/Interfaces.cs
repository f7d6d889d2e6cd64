// Interfaces the barcode code implements and calls but no file declares; members are those its
// implementers and callers name.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using GaldeVik;

internal interface IBarcodeProperties
{
    CodeValue ᜀ();
    void ᜀ(string value);
    void ᜁ(string value);
    System.Drawing.Font ᜦ();
    Color ᜠ();
    void ᜃ(Color value);
    BarcodeDashType ᜡ();
    StringAlignment ᜢ();
    float ᜉ();
    void ᜄ(float value);
    BarCodeLabelStyle ᜏ();
    void ᜀ(BarCodeLabelStyle value);
    BarCodeLabelStyle ᜐ();
    GraphicsUnit ᜊ();
    DrawOption ᜩ();
    System.Drawing.Text.TextRenderingHint ᜪ();
    bool ᜈ();
    float ᜁ();
    float ᜂ();
    void ᜁ(float value);
    float ᜍ();
    void ᜅ(float value);
    float ᜄ();
    float ᜅ();
    void ᜃ(float value);
    void ᜇ(float value);
    void ᜆ(float value);
    Margins ᜑ();
    float ᜨ();
    void ᜊ(float value);
    float ᜫ();
    void ᜋ(float value);
    float ᜬ();
    void ᜌ(float value);
    float ᜣ();
    void ᜉ(float value);
    Bitmap ᜃ();
    bool ᜋ();
    Color ᜎ();
    void ᜂ(Color value);
    BorderStyle ᜌ();
    CodabarChar ᜤ();
    void ᜀ(CodabarChar value);
    CodabarChar ᜥ();
    void ᜁ(CodabarChar value);
    Color ᜇ();
    Color ᜆ();
    void ᜀ(Color value);
    void ᜀ(int value);
    void ᜂ(bool value);
    float ᜟ();
    void ᜈ(float value);
    string ᜧ();
    void ᜂ(string value);
    void ᜭ();

}

internal interface Brush2 : IDisposable, ICloneable
{
    int Height { get; }
    int Width { get; }
    void Rotate(int degree);
}

namespace GaldeVik
{
    /// <summary>The settings a barcode is drawn from (controls, handler query strings).</summary>
    public interface IBarcodeSettings
    {
        bool AutoResize { get; set; }
        Color BackColor { get; set; }
        float BarHeight { get; set; }
        Color BorderColor { get; set; }
        DashStyle BorderDashStyle { get; set; }
        float BorderWidth { get; set; }
        float BottomMargin { get; set; }
        CodabarChar CodabarStartChar { get; set; }
        CodabarChar CodabarStopChar { get; set; }
        Code128SetMode Code128SetMode { get; set; }
        int ColumnCount { get; set; }
        string Data { get; set; }
        string Data2D { get; set; }
        float DpiX { get; set; }
        float DpiY { get; set; }
        Color ForeColor { get; set; }
        bool HasBorder { get; set; }
        float ImageHeight { get; set; }
        float ImageWidth { get; set; }
        float LeftMargin { get; set; }
        int MacroFileIndex { get; set; }
        int MacroSegmentIndex { get; set; }
        Pdf417DataMode Pdf417DataMode { get; set; }
        Pdf417ECL Pdf417ECL { get; set; }
        bool Pdf417Truncated { get; set; }
        QRCodeDataMode QRCodeDataMode { get; set; }
        QRCodeECL QRCodeECL { get; set; }
        ResolutionType ResolutionType { get; set; }
        float RightMargin { get; set; }
        float Rotate { get; set; }
        int RowCount { get; set; }
        bool ShowCheckSumChar { get; set; }
        bool ShowText { get; set; }
        bool ShowTextOnBottom { get; set; }
        bool ShowTopText { get; set; }
        string SupData { get; set; }
        float SupSpace { get; set; }
        StringAlignment TextAlignment { get; set; }
        Color TextColor { get; set; }
        Font TextFont { get; set; }
        float TextMargin { get; set; }
        TextRenderingHint TextRenderingHint { get; set; }
        float TopMargin { get; set; }
        string TopText { get; set; }
        StringAlignment TopTextAligment { get; set; }
        Color TopTextColor { get; set; }
        Font TopTextFont { get; set; }
        BarCodeType Type { get; set; }
        GraphicsUnit Unit { get; set; }
        bool UseAntiAlias { get; set; }
        CheckSumMode UseChecksum { get; set; }
        float WideNarrowRatio { get; set; }
        float X { get; set; }
        float XYRatio { get; set; }
        float Y { get; set; }
    }
}

/// <summary>Walks the scan lines (segments) of an image.</summary>
internal interface IEdgeEnumerator : System.Collections.IEnumerator
{
    Document2 CurrentSegment();
}

/// <summary>Walks the points of a line or outline.</summary>
internal interface IPointEnumerator : System.Collections.IEnumerator
{
    Point GetCurrent();
}

/// <summary>Collects the grey values met along a scan line.</summary>
internal interface Border
{
    void Add(int value);
}

/// <summary>A handler that adds itself to the listeners of an element node.</summary>
internal interface IHandler
{
    void Register(ElementNode node);
}

/// <summary>The listeners of an element node.</summary>
internal interface IListenerList
{
    void Add(HandlerBase handler);
    void Invoke(object sender, NodeEventArgs args);
}

/// <summary>Takes each barcode item a scan line finds.</summary>
internal interface ScanOptions2
{
    void MergeEntry(BarcodeItem item);
}

/// <summary>Compares a value with a threshold.</summary>
internal interface CellMatcher
{
    bool IsLess(int left, int right);
}

/// <summary>Tells whether a pixel lies below a grey limit.</summary>
internal interface EdgeProber
{
    bool IsBelowLimit(int x, int y, int limit, PixelGrid grid);
}

/// <summary>Makes the graphics a barcode is drawn on.</summary>
internal interface IImageEncoder
{
    Graphics Render(DerivedFieldDescriptor metrics, System.IO.MemoryStream stream);
}

/// <summary>Finishes a drawn barcode (for example saves it).</summary>
internal interface IRenderOptions
{
    void SaveToFile(Graphics graphics, System.IO.MemoryStream stream, object state);
}

/// <summary>Told about each ring of points a region fill reaches.</summary>
internal interface IFillObserver
{
    void BeginLevel(System.Collections.ArrayList points);
    void EndLevel(System.Collections.ArrayList points);
}

/// <summary>A reader of a coded byte stream: the bytes and the index of the next one.</summary>
internal class sprᡧ
{
    protected byte[] any;
    protected int aoa;

    internal sprᡧ()
    {
    }

    internal sprᡧ(byte[] data)
    {
        any = data;
    }
}

/// <summary>A reader of one step of a codeword stream.</summary>
internal interface CodecState
{
}
