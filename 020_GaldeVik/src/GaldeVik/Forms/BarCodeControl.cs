using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Drawing.Design;
namespace GaldeVik.Forms
{
    /// <summary>
    /// Class that renders barcodes. 
    /// </summary>
    [Designer(typeof(BarCodeControlDesigner))]
    [ToolboxItem(true)]
    [DefaultProperty("Data")]
    [ToolboxBitmap(typeof(BarCodeControl), "BarCodeControl.bmp")]
    [Description("Control to render barcodes.")]
    public class BarCodeControl : Control, IBarcodeSettings
    { 
        BarcodeControl settings;
        static BarCodeControl()
        {
            BarcodeSettings.RunLicenseCheck(false);
        }

        BarCodeType type = BarCodeType.Code128;
        #region properties

        /// <summary>
        /// Gets or sets the type of barcode to render.
        /// </summary>
        [Description("The type of barcode to render.")]
        [Category("Appearance")]
        [DefaultValue(BarCodeType.Code128)]
        public BarCodeType Type { get { return type; } set { type = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets the data to render into barcode.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Throw an exception if Data is null.</exception>
        /// <remarks> The value of this property can't be null</remarks>
        [Description("The data to render in the barcode.")]
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("12345")]
        public string Data
        {
            get { return settings.CodeText; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                else
                {
                    settings.CodeText = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the unit of measurement to use when rendering the barcode.
        /// </summary>
        [DefaultValue(GraphicsUnit.Millimeter)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The unit to use when rendering the barcode")]
        [Browsable(false)]
        [Category("Appearance")]
        public GraphicsUnit Unit
        {
            get { return settings.Unit; }
            set
            {
                settings.Unit = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the back color of the barcode.
        /// </summary>
        [TypeConverter(typeof(ColorConverter))]
        [DefaultValue(typeof(Color), "White")]
        [Category("Appearance")]
        [Bindable(true)]
        [Description("The back color of the barcode.")]
        public override Color BackColor
        {
            get { return settings.BackColor; }
            set
            {
                settings.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the bar of the barcode.
        /// </summary>
        [TypeConverter(typeof(ColorConverter))]
        [DefaultValue(typeof(Color), "Black")]
        [Category("Appearance")]
        [Bindable(true)]
        [Description("The color of the bar of the barcode.")]
        public Color TextColor { get { return settings.ForeColor; } set { settings.ForeColor = value; Invalidate(); } }

        /// <summary>
        /// Gets or sets the height of the bar.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(15.0f)]
        [Bindable(true)]
        [Description("The height of the bar.")]
        public float BarHeight { get { return settings.QuietZoneTop; } set { settings.QuietZoneTop = value; Invalidate(); } }

        /// <summary>
        /// Gets or sets the top margin of the barcode.
        /// </summary>
        [DefaultValue(1.0f)]
        [Description("The top margin of the barcode.")]
        [Category("Appearance")]
        [Bindable(true)]
        public float TopMargin { get { return settings.Margins.Top; } set { settings.Margins.Top = value; Invalidate(); } }

        /// <summary>
        /// Gets or sets the left margin of the barcode.
        /// </summary>
        [Description("The left margin of the barcode.")]
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(4.0f)]
        public float LeftMargin { get { return settings.Margins.Left; } set { settings.Margins.Left = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the font of the barcode text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Font), "Verdana, 8pt")]
        [Description("The font of the barcode text.")]
        public Font TextFont { get { return settings.Font; } set { settings.Font = value; Invalidate(); } }

        /// <summary>
        /// Gets or sets the barcode text alignment.
        /// </summary>
        [Bindable(true)]
        [Description("The position of the text.")]
        [DefaultValue(StringAlignment.Center)]
        [Category("Appearance")]
        public StringAlignment TextAlignment { get { return settings.TextAlignment; } set { settings.TextAlignment = value; Refresh(); } }

        /// <summary>
        /// Gets or sets where barcode text is draw.
        /// </summary>
        public StringAlignment TopTextAligment { get { return topAlign; } set { topAlign = value; } }
        StringAlignment topAlign;
        /// <summary>
        /// Gets or sets whether to use a checksum on barcodes where it is optional.
        /// </summary>
        [Description("Indicates whether to use a checksum on barcodes where it is optional.")]
        [Category("Behavior")]
        [Bindable(true)]
        [DefaultValue(false)]
        public CheckSumMode UseChecksum { get { return (CheckSumMode)settings.TokenKind; } set { settings.TokenKind = (TokenKind)value; Invalidate(); } }

        #endregion
        /// <summary>
        /// Constructor of the rendering code.
        /// </summary>
        public BarCodeControl()
        {
            settings = new BarcodeControl();
            BackColor = Color.White;
            Font = new Font("Tahoma", 8f);
        }
        /// <summary>
        /// Constructor of rendering code with text.
        /// </summary>
        /// <param name="text">Text to render.</param>
        public BarCodeControl(string text)
            : this()
        {
            if (text.Length > 0)
                Data = text;
        }
        /// <summary>
        /// Constructor of the rendering program with text and barcode.
        /// </summary>
        /// <param name="text">The text to render.</param>
        /// <param name="barcodeType">The type of code that rendering.</param>
        public BarCodeControl(string text, BarCodeType barcodeType)
            : this()
        {
            if (text.Length > 0)
                Data = text;

            this.Type = barcodeType;
        }
        /// <summary>
        /// Draw the barcode.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            settings.Symbology = BarCodeGenerator.ToEncodeFormat(Type);
            DrawBarCode(e.Graphics);
        }
        /// <summary>
        /// Draw the barcode.
        /// </summary>
        public void DrawBarCode(Graphics canvas)
        {
            Bitmap image;
            if (UseAntiAlias)
            {
                canvas.SmoothingMode = SmoothingMode.HighQuality;
            }
            else
            {
                canvas.SmoothingMode = SmoothingMode.None;
            }
            canvas.TextRenderingHint = TextRenderingHint;
            image = settings.RenderBitmap();
            if (settings.ShowLabel)
            {
                this.Width = image.Width;
                this.Height = image.Height;
            }
            canvas.Clear(settings.BackColor);
            canvas.DrawImage(image, new Point(0, 0));
        }
        #region qr-props
        /// <summary>
        /// Indicates whether resize image automatically.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [Description("The size of image automatically.")]
        [DefaultValue(true)]
        [Localizable(true)]
        public bool AutoResize
        {
            get { return settings.ShowLabel; }
            set { settings.ShowLabel = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets data for 2D barcode.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Description("The data to render with the 2D barcode.")]
        [DefaultValue("12345")]
        [Localizable(true)]
        public string Data2D
        {
            get { return settings.DisplayText; }
            set { settings.DisplayText = value; Invalidate(); }
        }
        /// <summary>
        /// Get or sets Top text of barcode image. 
        /// </summary>
        [DefaultValue("E-NORSAVEX")]
        [Localizable(true)]
        [Description("Text above barcode.")]
        [Category("Appearance")]
        [Bindable(true)]
        public string TopText
        {
            get { return settings.TopLabel.Text; }
            set { settings.TopLabel.Text = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets Top text's color of barcode image. 
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Bindable(true)]
        [Localizable(true)]
        [Category("Appearance")]
        [Description("Text above barcode style.")]
        public Color TopTextColor
        {
            get { return settings.TopLabel.TextColor; }
            set { settings.TopLabel.TextColor = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets top text's font of barcode image. 
        /// </summary>
        [DefaultValue(typeof(Font), "Verdana, 8pt")]
        [Category("Appearance")]
        [Description("Text above barcode style.")]
        [Localizable(true)]
        [Bindable(true)]
        public Font TopTextFont
        {
            get { return settings.TopLabel.TextFont; }
            set { settings.TopLabel.TextFont = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets whether to show top text.
        /// </summary>
        [Description("Indicates whether shows top text.")]
        [Localizable(true)]
        [Category("Behavior")]
        [Bindable(true)]
        [DefaultValue(false)]
        public bool ShowTopText
        {
            get { return settings.TopLabel.ShowText; }
            set { settings.TopLabel.ShowText = value; Invalidate(); }
        }
        
        /// <summary>
        /// Gets or sets how the barcode quality.
        /// </summary>
        [DefaultValue(TextRenderingHint.SystemDefault)]
        [Browsable(true)]
        [Description("Quality of text rendering.")]
        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        public TextRenderingHint TextRenderingHint
        {
            get { return settings.TextRenderingHint; }
            set { settings.TextRenderingHint = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets the rotation angle of barcode image.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("Rotation angle of Barcode image. ")]
        [Category("Behavior")]
        [Bindable(true)]
        [Localizable(true)]
        public float Rotate
        {
            get { return settings.Rotation; }
            set { settings.Rotation = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets the foreColor of barcode image.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Black")]
        [Description("The fore color of the barcode.")]
        [Browsable(true)]
        [Localizable(true)]
        public Color ForeColor
        {
            get { return settings.ForeColor; }
            set { settings.ForeColor = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets whether to show the text.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Indicates whether display barcode data text.")]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool ShowText
        {
            get { return settings.Frame != BarcodeDashType.None; }
            set { settings.Frame = value ? BarcodeDashType.Top : BarcodeDashType.None; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets whether to show the text on bottom.
        /// </summary>
        [Localizable(true)]
        [Category("Behavior")]
        [Browsable(true)]
        [Bindable(true)]
        [Description("Indicates whether display barcode data text on bottom.")]
        [DefaultValue(false)]
        public bool ShowTextOnBottom
        {
            get { return settings.Frame == BarcodeDashType.Bottom; }
            set { settings.Frame = value ? BarcodeDashType.Bottom : BarcodeDashType.Top; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets bottom margin.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [Description("The bottom margin of the barcode.")]
        [Localizable(true)]
        [DefaultValue(1.0f)]
        public float BottomMargin
        {
            get { return settings.Margins.Bottom; }
            set { settings.Margins.Bottom = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets text margin.
        /// </summary>
        [Description("Space between barcode and text.")]
        [Localizable(true)]
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(1.0f)]
        public float TextMargin
        {
            get { return settings.TextSpacing; }
            set { settings.TextSpacing = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets right margin.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Description("The right margin of the barcode.")]
        [DefaultValue(4.0f)]
        [Localizable(true)]
        public float RightMargin
        {
            get { return settings.Margins.Right; }
            set { settings.Margins.Right = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets whether to use antiAlias to draw the image.
        /// </summary>
        [Bindable(true)]
        [Description("Inidcates whether use anti alias mode to render image.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Localizable(true)]
        public bool UseAntiAlias
        {
            get { return settings.DrawOption == DrawOption.AntiAlias; }
            set { settings.DrawOption = value ? DrawOption.AntiAlias : DrawOption.None; Invalidate(); }
        }
        #endregion
        #region Dimensions

        /// <summary>
        /// Gets or sets the height of barcode image.
        /// </summary>
        [Description("Height of Barcode image.")]
        [DefaultValue(60)]
        [Category("BarCode")]
        [Browsable(true)]
        [Bindable(true)]
        [Localizable(true)]
        public float ImageHeight
        {
            get { return settings.Height; }
            set
            {
                if (value >= 0)
                {
                    settings.Height = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the width of barcode image.
        /// </summary>
        [DefaultValue(120)]
        [Browsable(true)]
        [Description("Width of Barcode image.")]
        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        public float ImageWidth
        {
            get { return settings.Width; }
            set
            {
                if (value >= 0)
                {
                    settings.Width = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets columns of 2D Barcode.
        /// </summary>
        [Browsable(true)]
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("Columns of 2D Barcode.")]
        [Localizable(true)]
        public int ColumnCount
        {
            get { return settings.MacroSegmentIndex; }
            set
            {
                if (value >= 0)
                {
                    settings.MacroSegmentIndex = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets rows of 2D Barcode.
        /// </summary>
        [Description("Rows of 2D Barcode.")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(0)]
        [Category("Appearance")]
        [Bindable(true)]
        public int RowCount
        {
            get { return settings.Rows; }
            set
            {
                if (value >= 0)
                {
                    settings.Rows = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the horizontal resolution.
        /// </summary>
        /// <remarks>
        /// Resolutions for printers commonly have the following values: 300, 600, 1200. Screen resolution is commonly 96 dpi.
        /// The value of this property can't be negative.
        /// </remarks>
        [Localizable(true)]
        [Description("Gets or sets the horizontal resolution.")]
        [Browsable(true)]
        [DefaultValue(96)]
        [Category("Appearance")]
        [Bindable(true)]
        public float DpiX
        {
            get { return settings.Resolution.Width; }
            set
            {
                if (value >= 0)
                {
                    settings.Resolution.Width = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical resolution.
        /// </summary>
        /// <remarks>
        /// Resolutions for printers commonly have the following values: 300, 600, 1200. Screen resolution is commonly 96 dpi.
        /// The value of this property can't be negative.
        /// </remarks>
        [DefaultValue(96)]
        [Localizable(true)]
        [Bindable(true)]
        [Category("Appearance")]
        [Description(" Gets or sets the horizontal resolution.")]
        [Browsable(true)]
        public float DpiY
        {
            get { return settings.Resolution.Height; }
            set
            {
                if (value >= 0)
                {
                    settings.Resolution.Height = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        [Description("Gets or sets the resolution.")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(ResolutionType.Graphics)]
        [Category("Appearance")]
        [Bindable(true)]
        public ResolutionType ResolutionType { get { return settings.Resolution.Resolution; } set { settings.Resolution.Resolution = value; Invalidate(); } }
        #endregion

        #region Barcodes
        /// <summary>
        /// Gets or sets whether to show double digit.
        /// </summary>
        [DefaultValue(false)]
        [Localizable(true)]
        [Description("Indicates whether shows checksum digit in Code128 and EAN128 Barcodes.")]
        [Browsable(true)]
        [Category("Behavior")]
        [Bindable(true)]
        public bool ShowCheckSumChar
        {
            get { return settings.HumanReadable; }
            set { settings.HumanReadable = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets start character of Codabar.
        /// </summary>
        [Category("BarCode")]
        [Description("Start character of codabar barcode.")]
        [Browsable(true)]
        [DefaultValue(CodabarChar.A)]
        [Localizable(true)]
        [Bindable(true)]
        public CodabarChar CodabarStartChar
        {
            get { return settings.StartChar; }
            set { settings.StartChar = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets stop character of Codabar.
        /// </summary>
        [Bindable(true)]
        [Localizable(true)]
        [Description("Stop character of codabar barcode.")]
        [Category("BarCode")]
        [Browsable(true)]
        [DefaultValue(CodabarChar.A)]
        public CodabarChar CodabarStopChar
        {
            get { return settings.StopChar; }
            set { settings.StopChar = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets supplement data.
        /// </summary>
        [Bindable(true)]
        [DefaultValue("")]
        [Description("Supplement data.")]
        [Category("BarCode")]
        [Localizable(true)]
        [Browsable(true)]
        public string SupData
        {
            get { return settings.SupplementText; }
            set { settings.SupplementText = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets space of supplement and main data.
        /// </summary>
        [Category("BarCode")]
        [DefaultValue(4)]
        [Description("Space between main and supplement Barcode.")]
        [Bindable(true)]
        [Localizable(true)]
        [Browsable(true)]
        public float SupSpace
        {
            get { return settings.BorderPadding; }
            set
            {
                if (value >= 0)
                {
                    settings.BorderPadding = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets wide narrow ratio of Barcode.
        /// </summary>
        [DefaultValue(3)]
        [Description("Wide/narrow ratio.")]
        [Category("BarCode")]
        [Bindable(true)]
        [Localizable(true)]
        [Browsable(true)]
        public float WideNarrowRatio
        {
            get { return settings.WideNarrowRatio; }
            set
            {
                if (value >= 0)
                {
                    settings.WideNarrowRatio = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Border
        /// <summary>
        /// Gets or sets whether to show border.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Indicates whether has border;")]
        [DefaultValue(false)]
        [Localizable(true)]
        public bool HasBorder
        {
            get { return settings.ShowBorder; }
            set { settings.ShowBorder = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets width of border.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Borders's width of barcode image.")]
        [Bindable(true)]
        [Localizable(true)]
        public float BorderWidth
        {
            get { return settings.BorderWidth; }
            set
            {
                if (value >= 0)
                {
                    settings.BorderWidth = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        [Browsable(true)]
        [Description("BarCode Image's border's color")]
        public Color BorderColor
        {
            get { return settings.BorderColor; }
            set { settings.BorderColor = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets dash style of border.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(DashStyle.Solid)]
        [Bindable(true)]
        [Localizable(true)]
        [Description("Border's Dash style.")]
        public DashStyle BorderDashStyle
        {
            get { return (DashStyle)settings.BorderStyle; }
            set { settings.BorderStyle = (global::BorderStyle)value; Invalidate(); }
        }
        #endregion
        #region Core
        /// <summary>
        /// Gets or sets width of barcode bar module.
        /// </summary>
        [DefaultValue(0.6f)]
        [Browsable(true)]
        [Description("Width of barcode bar module.")]
        [Localizable(true)]
        [Category("BarCode")]
        [Bindable(true)]
        public float X
        {
            get { return settings.NarrowBarWidth; }
            set
            {
                if (value > 0)
                {
                    settings.NarrowBarWidth = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets height of 2D Barcode's module.
        /// </summary>
        [Description("Height of 2D barcode bar module.")]
        [Browsable(true)]
        [DefaultValue(2)]
        [Category("BarCode")]
        [Bindable(true)]
        [Localizable(true)]
        public float Y
        {
            get { return settings.QuietZoneLeft; }
            set
            {
                if (value > 0)
                {
                    settings.QuietZoneLeft = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets height/width ratio of 2D Barcode's module.
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        [Category("BarCode")]
        [DefaultValue(0)]
        [Description("Height/width ratio of 2D Barcode's module.")]
        [Bindable(true)]
        public float XYRatio
        {
            get { return settings.Dpi; }
            set
            {
                if (value > 0)
                {
                    settings.Dpi = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets code set mode of Code128 Barcode.
        /// </summary>
        [Category("BarCode")]
        [DefaultValue(Code128SetMode.Auto)]
        [Description("Gets or sets code set of Pdf417 barcode.")]
        [Browsable(true)]
        [Bindable(true)]
        [Localizable(true)]
        public Code128SetMode Code128SetMode { get { return settings.Code128SetMode; } set { settings.Code128SetMode = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets data mode of Pdf417 barcode.
        /// </summary>
        [Category("BarCode")]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(Pdf417DataMode.Auto)]
        [Localizable(true)]
        [Description("Gets or sets data mode of Pdf417 barcode.")]
        public Pdf417DataMode Pdf417DataMode { get { return settings.Pdf417DataMode; } set { settings.Pdf417DataMode = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets error correction level of Pdf417 barcode.
        /// </summary>
        [Bindable(true)]
        [Description("Error correction level of pdf417 Barcode.")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(Pdf417ECL.Level0)]
        [Category("BarCode")]
        public Pdf417ECL Pdf417ECL
        {
            get { return settings.Pdf417ECL; }
            set { settings.Pdf417ECL = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets whether pdf417 Barcode is truncated.
        /// </summary>
        [Description("Indicates wheter has been truncated of pdf 417 Barcode.")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("BarCode")]
        [Bindable(true)]
        public bool Pdf417Truncated
        {
            get { return settings.Pdf417Truncated; }
            set { settings.Pdf417Truncated = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets file index of Macro Pdf417 barcode.
        /// </summary>
        [Bindable(true)]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(-1)]
        [Description("Gets or sets macro pdf417 Barcode's file index.")]
        [Category("BarCode")]
        public int MacroFileIndex
        {
            get { return settings.MacroFileIndex; }
            set { settings.MacroFileIndex = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets segment index of Macro Pdf417 barcode.
        /// </summary>
        [Bindable(true)]
        [Category("BarCode")]
        [Description("Gets or sets macro pdf417 Barcode's segment index.")]
        [Browsable(true)]
        [Localizable(true)]
        [DefaultValue(0)]
        public int MacroSegmentIndex
        {
            get { return settings.MacroSegmentIndex; }
            set
            {
                if (value > 0)
                {
                    settings.MacroSegmentIndex = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets data mode of QRCode barcode.
        /// </summary>
        [DefaultValue(QRCodeDataMode.Auto)]
        [Browsable(true)]
        [Description("Gets or sets of QRCode Barcode. ")]
        [Category("BarCode")]
        [Bindable(true)]
        [Localizable(true)]
        public QRCodeDataMode QRCodeDataMode { get { return settings.QrMode; } set { settings.QrMode = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets error correction level of QRcode Barcode.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(QRCodeECL.L)]
        [Description("Error correction level of QRCode Barcode.")]
        [Localizable(true)]
        [Category("BarCode")]
        public QRCodeECL QRCodeECL { get { return settings.QRCodeECL; } set { settings.QRCodeECL = value; Invalidate(); } }
        #endregion
        #region PublicMethods
        /// <summary>
        /// Generate image.
        /// </summary>
        /// <returns></returns>
        public Bitmap GenerateImage()
        {
            return settings.RenderBitmap();
        }
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="filename">path of image.</param>
        public void SaveToFile(String filename)
        {
            settings.RenderBitmap().Save(filename);
        }
        /// <summary>
        /// Save image to stream.
        /// </summary>
        /// <param name="stream">stream.</param>
        /// <param name="format">image format.</param>
        public void SaveToStream(Stream stream, ImageFormat format)
        {
            settings.RenderBitmap().Save(stream, format);
        }
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="filename">Path of image.</param>
        /// <param name="format">image format.</param>
        public void SaveToFile(string filename, ImageFormat format)
        {
            settings.RenderBitmap().Save(filename, format);
        }

        /// <summary>
		/// 打印条码
		/// </summary>
		/// <param name="printName">打印机名称</param>
		public void print(string printName)
        {
            settings.PrinterName = printName;
            settings.Print();
        }
        /// <summary>
        /// 打印条码
        /// </summary>
        public void print()
        {
            settings.Print();
        }
        #endregion
    }
}
