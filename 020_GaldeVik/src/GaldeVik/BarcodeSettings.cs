// Plain settings object the web handler fills from the query string, and the product's licence
// state. The licence part is a stand-in: no key is accepted, so the evaluation paths run.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GaldeVik
{
    public class BarcodeSettings : IBarcodeSettings
    {
        /// <summary>True only once a valid key was applied; this stand-in accepts none.</summary>
        public static bool HasValidKey { get; private set; }

        public static void ApplyKey(string key)
        {
            HasValidKey = false;
        }

        public static void RunLicenseCheck(bool web)
        {
            HasValidKey = false;
        }

        public bool AutoResize { get; set; } = true;
        public Color BackColor { get; set; } = Color.White;
        public float BarHeight { get; set; } = 15.0f;
        public Color BorderColor { get; set; } = Color.Black;
        public DashStyle BorderDashStyle { get; set; } = DashStyle.Solid;
        public float BorderWidth { get; set; } = 1f;
        public float BottomMargin { get; set; } = 1.0f;
        public CodabarChar CodabarStartChar { get; set; } = CodabarChar.A;
        public CodabarChar CodabarStopChar { get; set; } = CodabarChar.A;
        public Code128SetMode Code128SetMode { get; set; } = Code128SetMode.Auto;
        public int ColumnCount { get; set; } = 0;
        public string Data { get; set; } = "12345";
        public string Data2D { get; set; } = "12345";
        public float DpiX { get; set; } = 96f;
        public float DpiY { get; set; } = 96f;
        public Color ForeColor { get; set; } = Color.Black;
        public bool HasBorder { get; set; } = false;
        public float ImageHeight { get; set; } = 60f;
        public float ImageWidth { get; set; } = 120f;
        public float LeftMargin { get; set; } = 4.0f;
        public int MacroFileIndex { get; set; } = -1;
        public int MacroSegmentIndex { get; set; } = 0;
        public Pdf417DataMode Pdf417DataMode { get; set; } = Pdf417DataMode.Auto;
        public Pdf417ECL Pdf417ECL { get; set; } = Pdf417ECL.Level0;
        public bool Pdf417Truncated { get; set; } = false;
        public QRCodeDataMode QRCodeDataMode { get; set; } = QRCodeDataMode.Auto;
        public QRCodeECL QRCodeECL { get; set; } = QRCodeECL.L;
        public ResolutionType ResolutionType { get; set; } = ResolutionType.Graphics;
        public float RightMargin { get; set; } = 4.0f;
        public float Rotate { get; set; } = 0f;
        public int RowCount { get; set; } = 0;
        public bool ShowCheckSumChar { get; set; } = false;
        public bool ShowText { get; set; } = true;
        public bool ShowTextOnBottom { get; set; } = false;
        public bool ShowTopText { get; set; } = false;
        public string SupData { get; set; } = "";
        public float SupSpace { get; set; } = 4f;
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Center;
        public Color TextColor { get; set; } = Color.Black;
        public Font TextFont { get; set; } = new Font("Verdana", 8f);
        public float TextMargin { get; set; } = 1.0f;
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;
        public float TopMargin { get; set; } = 1.0f;
        public string TopText { get; set; } = "E-NORSAVEX";
        public StringAlignment TopTextAligment { get; set; } = StringAlignment.Center;
        public Color TopTextColor { get; set; } = Color.Black;
        public Font TopTextFont { get; set; } = new Font("Verdana", 8f);
        public BarCodeType Type { get; set; } = BarCodeType.Code128;
        public GraphicsUnit Unit { get; set; } = GraphicsUnit.Millimeter;
        public bool UseAntiAlias { get; set; } = false;
        public CheckSumMode UseChecksum { get; set; }
        public float WideNarrowRatio { get; set; } = 3f;
        public float X { get; set; } = 0.6f;
        public float XYRatio { get; set; } = 0f;
        public float Y { get; set; } = 2f;
    }
}
