/*
 * Holds every setting needed to draw a barcode and turns those settings into bitmaps, metafiles,
 * saved files or printed pages on demand. The settings cover symbology, text, colours, sizes,
 * spacing, labels, rotation, unit and resolution. Public setters validate, clamp or replace
 * incoming values, and the explicit IBarcodeProperties members expose the same state through that
 * interface. Every render or save goes through PrepareRender: it builds a new EncoderBase from
 * ControlFactory for the current Symbology, passing this object as the settings source, and then
 * runs LoadLicense before the painter draws. Margin changes and Symbology changes both re-run
 * ValidateMargins, which only constrains DataMatrix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using GaldeVik;
using GaldeVik.WebUI;

[ToolboxItem(true)]
[DefaultProperty("CodeText")]
internal partial class BarcodeControl : IBarcodeProperties, IDisposable
{
    public const char DefaultSeparator = 'f';

    private Container components;
    private bool flag;
    private CodeValue symbology;
    /// <summary>
    /// Encoder that draws the output. It stays null until the first render or an assignment to
    /// Painter, and CreatePainter replaces it on every render.
    /// </summary>
    private EncoderBase painter;
    /// <summary>
    /// Starts empty, but the CodeText setter rejects empty text, so an empty value can only remain
    /// from the parameterless constructor.
    /// </summary>
    private string codeText;
    /// <summary>
    /// The DisplayText setter keeps this at no more than 1000 characters and turns blank input into
    /// an empty string. Each CodeText assignment also overwrites it.
    /// </summary>
    private string displayText;
    /// <summary>
    /// RawData keeps this non-null; an empty string is allowed.
    /// </summary>
    private string rawData;
    private bool showText;
    /// <summary>
    /// Bar, text and border colours default to ColorPalette.BlackTone, and only the background
    /// defaults to ColorPalette.WhiteTone.
    /// </summary>
    private Color foreColor;
    private Color textColor;
    private Color backColor;
    private Color borderColor;
    private BarcodeDashType frame;
    private StringAlignment textAlignment;
    private bool showLabel;
    private bool showBorder;
    private BorderStyle borderStyle;
    private CodabarChar startChar;
    private CodabarChar stopChar;
    private Code128SetMode code128SetMode;
    private Encoder3 encoderMode;
    private Checksummer checksum;
    private BarKind barKind;
    private TokenKind tokenKind;
    /// <summary>
    /// Integer angle that every Rotate overload uses as its base. It is separate from rotation,
    /// which holds the normalised float result.
    /// </summary>
    private int rotationAngle;
    private int rows;
    private BarcodeMode mode;
    private Pdf417DataMode pdf417DataMode;
    private bool pdf417Truncated;
    private Pdf417ECL pdf417ECL;
    private float wideNarrowRatio;
    private string supplementText;
    private string printerName;
    private DrawOption drawOption;
    private QRCodeECL qrCodeECL;
    private QRCodeDataMode qrMode;
    /// <summary>
    /// The default 0x17 (23) lies inside the 5 to 95 range that the BarHeight setter clamps to.
    /// </summary>
    private int barHeight;
    private BarcodeLineType symbol;
    private bool humanReadable;
    private int columns;
    /// <summary>
    /// -1 is the value the Version setter stores for any negative input, and it is also the
    /// starting value.
    /// </summary>
    private int version;
    /// <summary>
    /// Width and height default to 120 by 30 in the default unit, which the constructors set to
    /// millimetres. Their setters reject negatives but allow zero.
    /// </summary>
    private float width;
    private float height;
    private float moduleWidth;
    private float narrowBarWidth;
    private float quietZoneLeft;
    private float quietZoneTop;
    /// <summary>
    /// No constructor sets this, so it stays 0 until Dpi is assigned, and the setter accepts any
    /// value.
    /// </summary>
    private float dpi;
    private float textSpacing;
    private float labelSpacing;
    private float borderWidth;
    private float borderPadding;
    private System.Drawing.Font font;
    private Margins margins;
    private System.Drawing.Text.TextRenderingHint textRenderingHint;
    private BarCodeLabelStyle mainLabel;
    private BarCodeLabelStyle upperLabel;
    private BarCodeLabelStyle lowerLabel;
    private BarCodeLabelStyle footerLabel;
    /// <summary>
    /// The Rotation setter keeps this strictly between -360 and 360. C# % keeps the sign of the
    /// dividend, so negative angles stay negative.
    /// </summary>
    private float rotation;
    private GraphicsUnit unit;
    private ResolutionSize resolution;

    /// <summary>
    /// Writes every default straight to the fields, bypassing the property setters and their
    /// checks, then attaches the margin change handler. The other two constructors repeat the same
    /// defaults line for line, so a default changed here must be changed in all three.
    /// </summary>
    public BarcodeControl()
    {
        this.symbology = CodeValue.Code128;
        this.codeText = string.Empty;
        this.displayText = string.Empty;
        this.rawData = string.Empty;
        this.foreColor = ColorPalette.BlackTone;
        this.textColor = ColorPalette.BlackTone;
        this.backColor = ColorPalette.WhiteTone;
        this.borderColor = ColorPalette.BlackTone;
        this.frame = BarcodeDashType.Solid;
        this.textAlignment = StringAlignment.Center;
        this.showLabel = true;
        this.startChar = CodabarChar.A;
        this.stopChar = CodabarChar.A;
        this.code128SetMode = Code128SetMode.Auto;
        this.encoderMode = Encoder3.Auto;
        this.checksum = Checksummer.Enable;
        this.barKind = BarKind.Start2;
        this.tokenKind = TokenKind.None;
        this.wideNarrowRatio = 3F;
        this.supplementText = "";
        this.printerName = "";
        this.barHeight = 0x17;
        this.symbol = BarcodeLineType.Normal;
        this.version = -1;
        this.width = 120F;
        this.height = 30F;
        this.moduleWidth = 0.6F;
        this.narrowBarWidth = 0.6F;
        this.quietZoneLeft = 2F;
        this.quietZoneTop = 15F;
        this.textSpacing = 5F;
        this.labelSpacing = 5F;
        this.borderWidth = 1F;
        this.borderPadding = 4F;
        // Each label style below gets its own Font instance rather than sharing this.font, and
        // Dispose releases the main font and each label separately.
        this.font = new System.Drawing.Font("Arial", 8F);
        // Every side is at least 1, so switching Symbology to DataMatrix passes ValidateMargins
        // with these defaults.
        this.margins = new Margins(4F, 4F, 1F, 1F);
        this.mainLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.upperLabel = new BarCodeLabelStyle("Arial", true, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.lowerLabel = new BarCodeLabelStyle("Arial", false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.footerLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.unit = GraphicsUnit.Millimeter;
        this.resolution = new ResolutionSize(96F, 96F, ResolutionType.Graphics);
        // The subscription has to come after margins is assigned, because calling it earlier would
        // dereference a null field.
        this.SubscribeMargins();
    }

    /// <summary>
    /// Applies the same defaults, then sends codeText through the CodeText setter. Null or empty
    /// input therefore throws BarcodeEncodingException, and DisplayText is filled from the same
    /// value.
    /// </summary>
    public BarcodeControl(string codeText)
    {
        this.symbology = CodeValue.Code128;
        this.codeText = string.Empty;
        this.displayText = string.Empty;
        this.rawData = string.Empty;
        this.foreColor = ColorPalette.BlackTone;
        this.textColor = ColorPalette.BlackTone;
        this.backColor = ColorPalette.WhiteTone;
        this.borderColor = ColorPalette.BlackTone;
        this.frame = BarcodeDashType.Solid;
        this.textAlignment = StringAlignment.Center;
        this.showLabel = true;
        this.startChar = CodabarChar.A;
        this.stopChar = CodabarChar.A;
        this.code128SetMode = Code128SetMode.Auto;
        this.encoderMode = Encoder3.Auto;
        this.checksum = Checksummer.Enable;
        this.barKind = BarKind.Start2;
        this.tokenKind = TokenKind.None;
        this.wideNarrowRatio = 3F;
        this.supplementText = "";
        this.printerName = "";
        this.barHeight = 0x17;
        this.symbol = BarcodeLineType.Normal;
        this.version = -1;
        this.width = 120F;
        this.height = 30F;
        this.moduleWidth = 0.6F;
        this.narrowBarWidth = 0.6F;
        this.quietZoneLeft = 2F;
        this.quietZoneTop = 15F;
        this.textSpacing = 5F;
        this.labelSpacing = 5F;
        this.borderWidth = 1F;
        this.borderPadding = 4F;
        this.font = new System.Drawing.Font("Arial", 8F);
        this.margins = new Margins(4F, 4F, 1F, 1F);
        this.mainLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.upperLabel = new BarCodeLabelStyle("Arial", true, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.lowerLabel = new BarCodeLabelStyle("Arial", false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.footerLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.unit = GraphicsUnit.Millimeter;
        this.resolution = new ResolutionSize(96F, 96F, ResolutionType.Graphics);
        this.CodeText = codeText;
        this.SubscribeMargins();
    }

    /// <summary>
    /// Sets CodeText before Symbology. The Symbology setter returns at once when the value equals
    /// the default Code128. Otherwise it runs ValidateMargins against the default margins, which
    /// pass for every symbology.
    /// </summary>
    public BarcodeControl(string codeText, CodeValue symbology)
    {
        this.symbology = CodeValue.Code128;
        this.codeText = string.Empty;
        this.displayText = string.Empty;
        this.rawData = string.Empty;
        this.foreColor = ColorPalette.BlackTone;
        this.textColor = ColorPalette.BlackTone;
        this.backColor = ColorPalette.WhiteTone;
        this.borderColor = ColorPalette.BlackTone;
        this.frame = BarcodeDashType.Solid;
        this.textAlignment = StringAlignment.Center;
        this.showLabel = true;
        this.startChar = CodabarChar.A;
        this.stopChar = CodabarChar.A;
        this.code128SetMode = Code128SetMode.Auto;
        this.encoderMode = Encoder3.Auto;
        this.checksum = Checksummer.Enable;
        this.barKind = BarKind.Start2;
        this.tokenKind = TokenKind.None;
        this.wideNarrowRatio = 3F;
        this.supplementText = "";
        this.printerName = "";
        this.barHeight = 0x17;
        this.symbol = BarcodeLineType.Normal;
        this.version = -1;
        this.width = 120F;
        this.height = 30F;
        this.moduleWidth = 0.6F;
        this.narrowBarWidth = 0.6F;
        this.quietZoneLeft = 2F;
        this.quietZoneTop = 15F;
        this.textSpacing = 5F;
        this.labelSpacing = 5F;
        this.borderWidth = 1F;
        this.borderPadding = 4F;
        this.font = new System.Drawing.Font("Arial", 8F);
        this.margins = new Margins(4F, 4F, 1F, 1F);
        this.mainLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.upperLabel = new BarCodeLabelStyle("Arial", true, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.lowerLabel = new BarCodeLabelStyle("Arial", false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.footerLabel = new BarCodeLabelStyle(string.Empty, false, StringAlignment.Near, 0.0F, ColorPalette.BlackTone, new System.Drawing.Font("Arial", 8F));
        this.unit = GraphicsUnit.Millimeter;
        this.resolution = new ResolutionSize(96F, 96F, ResolutionType.Graphics);
        this.CodeText = codeText;
        this.Symbology = symbology;
        this.SubscribeMargins();
    }

    private void InitializeComponent()
    {
        this.components = new Container();
    }

    /// <summary>
    /// Unlike Label, this setter accepts null and stores it as given.
    /// </summary>
    internal BarCodeLabelStyle MainLabel
    {
        get { return this.mainLabel; }
        set { this.mainLabel = value; }
    }

    /// <summary>
    /// CreatePainter replaces the painter on every render, so a value assigned here lasts only
    /// until the next RenderBitmap, Save, SaveAsEmf or Print.
    /// </summary>
    internal EncoderBase Painter
    {
        get { return this.painter; }
        set { this.painter = value; }
    }

    /// <summary>
    /// Re-checks margins only when the value actually changes. The field is updated before the
    /// check, so setting DataMatrix while a margin is below 1 throws with the new symbology already
    /// stored.
    /// </summary>
    public CodeValue Symbology
    {
        get { return this.symbology; }
        set
        {
            if (value == this.symbology)
            {
                return;
            }
            this.symbology = value;
            this.ValidateMargins();
        }
    }

    /// <summary>
    /// Like the other explicit IBarcodeProperties members, this forwards to the public property or
    /// field, so interface callers go through the same validation.
    /// </summary>
    CodeValue IBarcodeProperties.ᜀ()
    {
        return this.Symbology;
    }

    /// <summary>
    /// Rejects null and empty text but accepts whitespace-only text. Every successful set also
    /// overwrites DisplayText, so custom display text must be assigned after CodeText. For example,
    /// CodeText "  " stores "  " while DisplayText becomes empty, because the trimmed value is
    /// empty.
    /// </summary>
    public string CodeText
    {
        get { return this.codeText; }
        set
        {
            if (value == null || value.Length == 0)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 13));
            }
            this.codeText = value;
            this.DisplayText = value;
        }
    }

    void IBarcodeProperties.ᜀ(string value)
    {
        this.CodeText = value;
    }

    /// <summary>
    /// Null throws, while an empty string is stored normally.
    /// </summary>
    internal string RawData
    {
        get { return this.rawData; }
        set
        {
            if (value == null)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 5));
            }
            this.rawData = value;
        }
    }

    /// <summary>
    /// Turns each byte into the char with the same code, 0 to 255, so bytes 0x41 0x42 give "AB".
    /// Null or empty arrays throw before codeText is touched. The field is written directly, so
    /// DisplayText keeps its previous value.
    /// </summary>
    public void SetCodeBytes(byte[] data)
    {
        if ((data != null) && (data.Length > 0))
        {
            this.codeText = "";
            byte[] buffer = data;
            for (int i = 0; i < buffer.Length; i++)
            {
                byte value = buffer[i];
                this.codeText = this.codeText + ((char)value);
            }
        }
        else
        {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 3));
        }
    }

    /// <summary>
    /// Null or whitespace-only input becomes an empty string. Any other input is kept untrimmed and
    /// cut to its first 1000 characters, so a 1200-character value keeps characters 0 to 999.
    /// </summary>
    public string DisplayText
    {
        get { return this.displayText; }
        set
        {
            if (value == null || value.Trim().Length == 0)
            {
                this.displayText = "";
                return;
            }
            if (value.Length <= 1000)
            {
                this.displayText = value;
            }
            else
            {
                this.displayText = value.Substring(0, 1000);
            }
        }
    }

    void IBarcodeProperties.ᜁ(string value)
    {
        this.DisplayText = value;
    }

    /// <summary>
    /// No constructor sets this, so it starts false, whereas ShowLabel starts true.
    /// </summary>
    public bool ShowText
    {
        get { return this.showText; }
        set { this.showText = value; }
    }

    /// <summary>
    /// Null is ignored and the current font is kept.
    /// </summary>
    public System.Drawing.Font Font
    {
        get { return this.font; }
        set
        {
            if (value != null)
            {
                this.font = value;
            }
        }
    }

    System.Drawing.Font IBarcodeProperties.ᜦ()
    {
        return this.Font;
    }

    public Color ForeColor
    {
        get { return this.foreColor; }
        set { this.foreColor = value; }
    }

    Color IBarcodeProperties.ᜠ()
    {
        return this.ForeColor;
    }

    void IBarcodeProperties.ᜃ(Color value)
    {
        this.ForeColor = value;
    }

    public BarcodeDashType Frame
    {
        get { return this.frame; }
        set { this.frame = value; }
    }

    BarcodeDashType IBarcodeProperties.ᜡ()
    {
        return this.Frame;
    }

    StringAlignment IBarcodeProperties.ᜢ()
    {
        return this.textAlignment;
    }

    public StringAlignment TextAlignment
    {
        get { return this.textAlignment; }
        set { this.textAlignment = value; }
    }

    float IBarcodeProperties.ᜉ()
    {
        return this.rotation;
    }

    /// <summary>
    /// The remainder keeps angles below one full turn: 450 stores 90, 360 stores 0, and -90 stays
    /// -90.
    /// </summary>
    public float Rotation
    {
        get { return this.rotation; }
        set { this.rotation = value % 360f; }
    }

    void IBarcodeProperties.ᜄ(float value)
    {
        this.Rotation = value;
    }

    /// <summary>
    /// Null does not remove the label. It hides the existing mainLabel by setting its ShowText to
    /// false.
    /// </summary>
    public BarCodeLabelStyle Label
    {
        get { return this.mainLabel; }
        set
        {
            if (value != null)
            {
                this.mainLabel = value;
                return;
            }
            this.mainLabel.ShowText = false;
        }
    }

    BarCodeLabelStyle IBarcodeProperties.ᜏ()
    {
        return this.Label;
    }

    void IBarcodeProperties.ᜀ(BarCodeLabelStyle value)
    {
        this.Label = value;
    }

    BarCodeLabelStyle IBarcodeProperties.ᜐ()
    {
        return this.footerLabel;
    }

    /// <summary>
    /// Works like Label: null hides the current footer label instead of replacing it.
    /// </summary>
    public BarCodeLabelStyle FooterLabel
    {
        get { return this.footerLabel; }
        set
        {
            if (value != null)
            {
                this.footerLabel = value;
                return;
            }
            this.footerLabel.ShowText = false;
        }
    }

    public GraphicsUnit Unit
    {
        get { return this.unit; }
        set { this.unit = value; }
    }

    GraphicsUnit IBarcodeProperties.ᜊ()
    {
        return this.Unit;
    }

    /// <summary>
    /// Null throws, so a resolution is always present for rendering.
    /// </summary>
    public ResolutionSize Resolution
    {
        get { return this.resolution; }
        set
        {
            if (value != null)
            {
                this.resolution = value;
                return;
            }
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 18));
        }
    }

    /// <summary>
    /// Print uses this only when it is non-null and non-empty. Otherwise the PrintDocument keeps
    /// its default printer.
    /// </summary>
    public string PrinterName
    {
        get { return this.printerName; }
        set { this.printerName = value; }
    }

    DrawOption IBarcodeProperties.ᜩ()
    {
        return this.drawOption;
    }

    public DrawOption DrawOption
    {
        get { return this.drawOption; }
        set { this.drawOption = value; }
    }

    public System.Drawing.Text.TextRenderingHint TextRenderingHint
    {
        get { return this.textRenderingHint; }
        set { this.textRenderingHint = value; }
    }

    System.Drawing.Text.TextRenderingHint IBarcodeProperties.ᜪ()
    {
        return this.TextRenderingHint;
    }

    public bool ShowLabel
    {
        get { return this.showLabel; }
        set { this.showLabel = value; }
    }

    bool IBarcodeProperties.ᜈ()
    {
        return this.ShowLabel;
    }

    /// <summary>
    /// Negative values throw, and zero is accepted.
    /// </summary>
    public float Width
    {
        get { return this.width; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 19));
            }
            this.width = value;
        }
    }

    float IBarcodeProperties.ᜁ()
    {
        return this.Width;
    }

    /// <summary>
    /// Negative values throw, and zero is accepted, matching Width.
    /// </summary>
    public float Height
    {
        get { return this.height; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 3));
            }
            this.height = value;
        }
    }

    float IBarcodeProperties.ᜂ()
    {
        return this.Height;
    }

    void IBarcodeProperties.ᜁ(float value)
    {
        this.Height = value;
    }

    float IBarcodeProperties.ᜍ()
    {
        return this.moduleWidth;
    }

    /// <summary>
    /// Zero is accepted here, unlike NarrowBarWidth, which must be strictly positive.
    /// </summary>
    public float ModuleWidth
    {
        get { return this.moduleWidth; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 2));
            }
            this.moduleWidth = value;
        }
    }

    void IBarcodeProperties.ᜅ(float value)
    {
        this.ModuleWidth = value;
    }

    /// <summary>
    /// Must be greater than zero, so 0 throws as well as negatives.
    /// </summary>
    public float NarrowBarWidth
    {
        get { return this.narrowBarWidth; }
        set
        {
            if (value <= 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 9));
            }
            this.narrowBarWidth = value;
        }
    }

    float IBarcodeProperties.ᜄ()
    {
        return this.NarrowBarWidth;
    }

    /// <summary>
    /// Must be greater than zero, so 0 throws.
    /// </summary>
    public float QuietZoneLeft
    {
        get { return this.quietZoneLeft; }
        set
        {
            if (value <= 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 18));
            }
            this.quietZoneLeft = value;
        }
    }

    float IBarcodeProperties.ᜅ()
    {
        return this.QuietZoneLeft;
    }

    void IBarcodeProperties.ᜃ(float value)
    {
        this.QuietZoneLeft = value;
    }

    /// <summary>
    /// Must be greater than zero, like QuietZoneLeft.
    /// </summary>
    public float QuietZoneTop
    {
        get { return this.quietZoneTop; }
        set
        {
            if (value <= 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 9));
            }
            this.quietZoneTop = value;
        }
    }

    void IBarcodeProperties.ᜇ(float value)
    {
        this.QuietZoneTop = value;
    }

    /// <summary>
    /// Stored without any check.
    /// </summary>
    public float Dpi
    {
        get { return this.dpi; }
        set { this.dpi = value; }
    }

    void IBarcodeProperties.ᜆ(float value)
    {
        this.Dpi = value;
    }

    /// <summary>
    /// Returns the same Margins instance whose Changed event the constructors subscribe to.
    /// </summary>
    Margins IBarcodeProperties.ᜑ()
    {
        return this.margins;
    }

    /// <summary>
    /// Negative values throw, and zero means no padding.
    /// </summary>
    public float BorderPadding
    {
        get { return this.borderPadding; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 0));
            }
            this.borderPadding = value;
        }
    }

    float IBarcodeProperties.ᜨ()
    {
        return this.BorderPadding;
    }

    void IBarcodeProperties.ᜊ(float value)
    {
        this.BorderPadding = value;
    }

    float IBarcodeProperties.ᜫ()
    {
        return this.textSpacing;
    }

    /// <summary>
    /// Negative values throw, and zero is accepted.
    /// </summary>
    public float TextSpacing
    {
        get { return this.textSpacing; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 1));
            }
            this.textSpacing = value;
        }
    }

    void IBarcodeProperties.ᜋ(float value)
    {
        this.TextSpacing = value;
    }

    float IBarcodeProperties.ᜬ()
    {
        return this.labelSpacing;
    }

    /// <summary>
    /// Negative values throw, and zero is accepted.
    /// </summary>
    public float LabelSpacing
    {
        get { return this.labelSpacing; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 2));
            }
            this.labelSpacing = value;
        }
    }

    void IBarcodeProperties.ᜌ(float value)
    {
        this.LabelSpacing = value;
    }

    float IBarcodeProperties.ᜣ()
    {
        return this.borderWidth;
    }

    /// <summary>
    /// Negative values throw, and zero is accepted.
    /// </summary>
    public float BorderWidth
    {
        get { return this.borderWidth; }
        set
        {
            if (value < 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 6));
            }
            this.borderWidth = value;
        }
    }

    void IBarcodeProperties.ᜉ(float value)
    {
        this.BorderWidth = value;
    }

    /// <summary>
    /// Builds a new painter and a new bitmap on every call.
    /// </summary>
    Bitmap IBarcodeProperties.ᜃ()
    {
        return this.RenderBitmap();
    }

    /// <summary>
    /// No constructor sets this, so it starts false.
    /// </summary>
    public bool ShowBorder
    {
        get { return this.showBorder; }
        set { this.showBorder = value; }
    }

    bool IBarcodeProperties.ᜋ()
    {
        return this.ShowBorder;
    }

    Color IBarcodeProperties.ᜎ()
    {
        return this.borderColor;
    }

    public Color BorderColor
    {
        get { return this.borderColor; }
        set { this.borderColor = value; }
    }

    void IBarcodeProperties.ᜂ(Color value)
    {
        this.BorderColor = value;
    }

    BorderStyle IBarcodeProperties.ᜌ()
    {
        return this.borderStyle;
    }

    public BorderStyle BorderStyle
    {
        get { return this.borderStyle; }
        set { this.borderStyle = value; }
    }

    public CodabarChar StartChar
    {
        get { return this.startChar; }
        set { this.startChar = value; }
    }

    CodabarChar IBarcodeProperties.ᜤ()
    {
        return this.StartChar;
    }

    void IBarcodeProperties.ᜀ(CodabarChar value)
    {
        this.StartChar = value;
    }

    public CodabarChar StopChar
    {
        get { return this.stopChar; }
        set { this.stopChar = value; }
    }

    CodabarChar IBarcodeProperties.ᜥ()
    {
        return this.StopChar;
    }

    void IBarcodeProperties.ᜁ(CodabarChar value)
    {
        this.StopChar = value;
    }

    public Code128SetMode Code128SetMode
    {
        get { return this.code128SetMode; }
        set { this.code128SetMode = value; }
    }

    public Encoder3 EncoderMode
    {
        get { return this.encoderMode; }
        set { this.encoderMode = value; }
    }

    public Checksummer Checksum
    {
        get { return this.checksum; }
        set { this.checksum = value; }
    }

    public BarKind BarKind
    {
        get { return this.barKind; }
        set { this.barKind = value; }
    }

    public BarcodeLineType Symbol
    {
        get { return this.symbol; }
        set { this.symbol = value; }
    }

    Color IBarcodeProperties.ᜇ()
    {
        return this.textColor;
    }

    public Color TextColor
    {
        get { return this.textColor; }
        set { this.textColor = value; }
    }

    Color IBarcodeProperties.ᜆ()
    {
        return this.backColor;
    }

    public Color BackColor
    {
        get { return this.backColor; }
        set { this.backColor = value; }
    }

    void IBarcodeProperties.ᜀ(Color value)
    {
        this.BackColor = value;
    }

    public TokenKind TokenKind
    {
        get { return this.tokenKind; }
        set { this.tokenKind = value; }
    }

    /// <summary>
    /// Base angle for every Rotate overload. Assigning it does not change Rotation until a Rotate
    /// overload runs.
    /// </summary>
    public int RotationAngle
    {
        get { return this.rotationAngle; }
        set { this.rotationAngle = value; }
    }

    void IBarcodeProperties.ᜀ(int value)
    {
        this.RotationAngle = value;
    }

    public int Rows
    {
        get { return this.rows; }
        set { this.rows = value; }
    }

    public BarcodeMode Mode
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    public Pdf417DataMode Pdf417DataMode
    {
        get { return this.pdf417DataMode; }
        set { this.pdf417DataMode = value; }
    }

    public bool Pdf417Truncated
    {
        get { return this.pdf417Truncated; }
        set { this.pdf417Truncated = value; }
    }

    void IBarcodeProperties.ᜂ(bool value)
    {
        this.Pdf417Truncated = value;
    }

    public Pdf417ECL Pdf417ECL
    {
        get { return this.pdf417ECL; }
        set { this.pdf417ECL = value; }
    }

    public bool HumanReadable
    {
        get { return this.humanReadable; }
        set { this.humanReadable = value; }
    }

    /// <summary>
    /// Negative values are ignored and the previous count is kept, while zero is stored.
    /// </summary>
    public int Columns
    {
        get { return this.columns; }
        set
        {
            if (value >= 0)
            {
                this.columns = value;
            }
        }
    }

    /// <summary>
    /// Any negative value maps to -1, so -5 and -1 both store -1, while 0 and above are stored as
    /// given.
    /// </summary>
    public int Version
    {
        get { return this.version; }
        set
        {
            if (value >= 0)
            {
                this.version = value;
                return;
            }
            this.version = -1;
        }
    }

    float IBarcodeProperties.ᜟ()
    {
        return this.wideNarrowRatio;
    }

    /// <summary>
    /// Must be greater than zero. The default is 3.
    /// </summary>
    public float WideNarrowRatio
    {
        get { return this.wideNarrowRatio; }
        set
        {
            if (value <= 0f)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 1));
            }
            this.wideNarrowRatio = value;
        }
    }

    void IBarcodeProperties.ᜈ(float value)
    {
        this.WideNarrowRatio = value;
    }

    /// <summary>
    /// Null is stored as an empty string, so the getter never returns null.
    /// </summary>
    public string SupplementText
    {
        get { return this.supplementText; }
        set
        {
            if (value != null)
            {
                this.supplementText = value;
            }
            else
            {
                this.supplementText = "";
            }
        }
    }

    string IBarcodeProperties.ᜧ()
    {
        return this.SupplementText;
    }

    void IBarcodeProperties.ᜂ(string value)
    {
        this.SupplementText = value;
    }

    public QRCodeECL QRCodeECL
    {
        get { return this.qrCodeECL; }
        set { this.qrCodeECL = value; }
    }

    public QRCodeDataMode QrMode
    {
        get { return this.qrMode; }
        set { this.qrMode = value; }
    }

    /// <summary>
    /// Clamped to 5 through 95 inclusive: 3 stores 5, 100 stores 95, and 40 stays 40.
    /// </summary>
    public int BarHeight
    {
        get { return this.barHeight; }
        set
        {
            if (value <= 5)
            {
                this.barHeight = 5;
            }
            else if (value >= 95)
            {
                this.barHeight = 95;
            }
            else
            {
                this.barHeight = value;
            }
        }
    }

    public bool Flag
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    /// <summary>
    /// Hidden from editors. It renders a new bitmap and saves it to fileName.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SaveImage(string fileName)
    {
        this.RenderBitmap().Save(fileName);
    }

    /// <summary>
    /// Returns without change when BarcodeSettings.HasValidKey is true. Otherwise it replaces
    /// mainLabel with a visible label built from an encoded string and a 9-point font, discarding
    /// any Label the caller set. PrepareRender runs it after the painter is created, and that
    /// painter was given this object.
    /// </summary>
    internal void LoadLicense()
    {
        if (BarcodeSettings.HasValidKey)
        {
            return;
        }
        this.mainLabel = new BarCodeLabelStyle(BarCodeHtmlHelper.DecodeString("", 4), true, StringAlignment.Near, 0f, ColorPalette.BlackTone, new System.Drawing.Font(BarCodeHtmlHelper.DecodeString("", 4), 9f));
    }

    /// <summary>
    /// Releases the main font and each of the four label styles and sets those fields to null.
    /// Afterwards the object can no longer supply fonts or labels for rendering. It finishes with
    /// the same Prepare call that CreatePainter makes on a painter it is about to replace.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (this.Font != null)
        {
            this.font.Dispose();
            this.font = null;
        }
        if (this.mainLabel != null)
        {
            this.mainLabel.DisposeFont();
            this.mainLabel = null;
        }
        if (this.footerLabel != null)
        {
            this.footerLabel.DisposeFont();
            this.footerLabel = null;
        }
        if (this.upperLabel != null)
        {
            this.upperLabel.DisposeFont();
            this.upperLabel = null;
        }
        if (this.lowerLabel != null)
        {
            this.lowerLabel.DisposeFont();
            this.lowerLabel = null;
        }
        if (this.painter != null)
        {
            this.painter.Prepare();
        }
    }

    /// <summary>
    /// Get the barcode image.
    /// </summary>
    /// <returns>Image representing the barcode.</returns>
    public Bitmap RenderBitmap()
    {
        // A new painter is built on every call, so any setting changed since the last render is
        // picked up.
        this.PrepareRender();
        return this.Painter.Render();
    }

    /// <summary>
    /// Save the barcode as a metafile to a disk file.
    /// </summary>
    /// <param name="fileName">Location of the image file.</param>
    public void SaveAsEmf(string fileName)
    {
        this.PrepareRender();
        MemoryStream stream = new MemoryStream();
        // Passes the EMF renderer, a scratch memory stream, an ImageFileWriter and the target file
        // name to the painter in a single call.
        this.Painter.Paint(null, new EmfRenderer(), true, stream, new ImageFileWriter(), fileName);
    }

    /// <summary>
    /// Save the barcode as a metafile to a stream.
    /// </summary>
    /// <param name="stream">The Stream to save the barcode to.</param>
    public void SaveAsEmf(Stream stream)
    {
        this.PrepareRender();
        MemoryStream buffer = new MemoryStream();
        Graphics graphics = this.Painter.PrepareGraphics(null, new EmfRenderer(), true, buffer, new ImageFileWriter());
        // The Graphics is disposed before buffer.ToArray, so drawing recorded through it is
        // complete before the bytes are copied.
        graphics.Dispose();
        byte[] bytes = buffer.ToArray();
        // Writes at the caller's current stream position and leaves the stream open and unrewound.
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Calls Prepare on any existing painter, then asks ControlFactory for a new one for the
    /// current Symbology, passing this object as its settings source.
    /// </summary>
    private void CreatePainter()
    {
        if (this.painter != null)
        {
            this.painter.Prepare();
        }
        this.painter = ControlFactory.Create(this.Symbology, this);
    }

    /// <summary>
    /// The painter must exist before LoadLicense runs, and both steps finish before any Render,
    /// Paint or PrepareGraphics call.
    /// </summary>
    private void PrepareRender()
    {
        this.CreatePainter();
        this.LoadLicense();
    }

    /// <summary>
    /// Rotate the image 90 degrees clockwise.
    /// </summary>
    void IBarcodeProperties.ᜭ()
    {
        this.Rotate(RotationDirection.Clockwise, 90F);
    }

    /// <summary>
    /// Rotate the image clockwise the specified angle.
    /// </summary>
    /// <param name="angle">The angle to rotate the image.</param>
    public void Rotate(float angle)
    {
        this.Rotate(RotationDirection.Clockwise, angle);
    }

    /// <summary>
    /// Rotate the image in the specified direction
    /// </summary>
    /// <param name="direction">The direction to rotate the image.</param>
    /// <param name="angle">The angle to rotate the image.</param>
    public void Rotate(RotationDirection direction, float angle)
    {
        if (direction == RotationDirection.Clockwise)
        {
            this.Rotation = this.RotationAngle + angle;
        }
        else
        {
            this.Rotation = this.RotationAngle - angle;
        }
    }

    /// <summary>
    /// Rotate the image by the specified step.
    /// </summary>
    /// <param name="step">The angle to rotate the image.</param>
    public void Rotate(RotationStep step)
    {
        // The step is converted to its integer enum value and added to RotationAngle, then
        // normalised by the Rotation setter.
        this.Rotation = this.RotationAngle + (int)step;
    }

    /// <summary>
    /// Rotate the image in the specified direction
    /// </summary>
    /// <param name="direction">The direction to rotate the image.</param>
    /// <param name="step">The angle to rotate the image.</param>
    public void Rotate(RotationDirection direction, RotationStep step)
    {
        // Same rule as the float overload: the step's integer value is added for clockwise and
        // subtracted otherwise, always starting from RotationAngle.
        if (direction == RotationDirection.Clockwise)
        {
            this.Rotation = this.RotationAngle + (int)step;
        }
        else
        {
            this.Rotation = this.RotationAngle - (int)step;
        }
    }

    /// <summary>
    /// Print the barcode on the configured or default printer.
    /// </summary>
    public void Print()
    {
        // Each call creates its own PrintDocument and attaches OnPrintPage to it, so handlers do
        // not pile up across calls.
        PrintDocument document = new PrintDocument();
        if ((this.printerName != null) && (this.printerName.Length > 0))
        {
            document.PrinterSettings.PrinterName = this.printerName;
        }
        document.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
        document.Print();
    }

    private void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        // Renders at print time and draws at the page's top-left origin at the bitmap's own size.
        // HasMorePages stays false, so a single page is printed.
        e.Graphics.DrawImage(this.RenderBitmap(), 0, 0);
    }

    /// <summary>
    /// Save the barcode image to a stream.
    /// </summary>
    /// <param name="stream">The Stream to save the barcode to.</param>
    /// <param name="format">Image type.</param>
    public void Save(Stream stream, ImageFormat format)
    {
        // Renders a new bitmap and writes it to the stream in the given format.
        this.RenderBitmap().Save(stream, format);
    }

    /// <summary>
    /// Save the barcode image to a stream.
    /// </summary>
    /// <param name="stream">The Stream to save the barcode to.</param>
    /// <param name="format">Image type.</param>
    public void Save(Stream stream, ImageFormatKind format)
    {
        // Png is both the starting value and the fallback for any ImageFormatKind value not
        // matched below.
        ImageFormat imageFormat = ImageFormat.Png;
        switch (format)
        {
            case ImageFormatKind.Bmp:
                imageFormat = ImageFormat.Bmp;
                break;

            case ImageFormatKind.Gif:
                imageFormat = ImageFormat.Gif;
                break;

            case ImageFormatKind.Jpeg:
                imageFormat = ImageFormat.Jpeg;
                break;

            case ImageFormatKind.Png:
                imageFormat = ImageFormat.Png;
                break;

            case ImageFormatKind.Tiff:
                imageFormat = ImageFormat.Tiff;
                break;
        }
        this.RenderBitmap().Save(stream, imageFormat);
    }

    /// <summary>
    /// Save the barcode image to a file.
    /// </summary>
    /// <param name="fileName">name of file to save the image to.</param>
    public void Save(string fileName)
    {
        // The rendered bitmap is disposed in the finally block, even when Save throws.
        Bitmap bitmap = this.RenderBitmap();
        try
        {
            bitmap.Save(fileName);
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    /// <summary>
    /// Save the barcode image to a file.
    /// </summary>
    /// <param name="fileName">name of file to save the image to.</param>
    /// <param name="format">Image type.</param>
    public void Save(string fileName, ImageFormat format)
    {
        // Same disposal rule as Save(string), with the format given explicitly.
        Bitmap bitmap = this.RenderBitmap();
        try
        {
            bitmap.Save(fileName, format);
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    /// <summary>
    /// Save the barcode image to a file.
    /// </summary>
    /// <param name="fileName">name of file to save the image to.</param>
    /// <param name="format">Image type.</param>
    public void Save(string fileName, ImageFormatKind format)
    {
        // Png is the fallback for any ImageFormatKind value not matched below, the same mapping as
        // the stream overload.
        ImageFormat imageFormat = ImageFormat.Png;
        switch (format)
        {
            case ImageFormatKind.Bmp:
                imageFormat = ImageFormat.Bmp;
                break;

            case ImageFormatKind.Gif:
                imageFormat = ImageFormat.Gif;
                break;

            case ImageFormatKind.Jpeg:
                imageFormat = ImageFormat.Jpeg;
                break;

            case ImageFormatKind.Png:
                imageFormat = ImageFormat.Png;
                break;

            case ImageFormatKind.Tiff:
                imageFormat = ImageFormat.Tiff;
                break;
        }
        // The bitmap is rendered only after the format is chosen and is disposed even if saving
        // fails.
        Bitmap bitmap = this.RenderBitmap();
        try
        {
            bitmap.Save(fileName, imageFormat);
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    public override string ToString()
    {
        // Joins two encoded separators with Symbology and CodeText; concatenation formats a
        // defined enum value by its name.
        return (BarCodeHtmlHelper.DecodeString("", 6) + this.Symbology + BarCodeHtmlHelper.DecodeString("", 6) + this.CodeText);
    }

    private void SubscribeMargins()
    {
        // The constructors call this once each, so the handler is attached a single time per
        // instance.
        this.margins.Changed += new Margins.MarginsChangedEventHandler(this.OnMarginsChanged);
    }

    private void OnMarginsChanged(object sender, Margins.MarginsChangedEventArgs e)
    {
        // Any change reported by margins re-runs the same check the Symbology setter uses.
        this.ValidateMargins();
    }

    /// <summary>
    /// Only DataMatrix is constrained: every side must be at least 1, so 0.5 on any side throws.
    /// Every other symbology accepts any margins and returns at once.
    /// </summary>
    private void ValidateMargins()
    {
        if (this.symbology != CodeValue.DataMatrix)
        {
            return;
        }
        if (this.margins.Left < 1f || this.margins.Top < 1f || this.margins.Right < 1f || this.margins.Bottom < 1f)
        {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 1));
        }
    }
}
