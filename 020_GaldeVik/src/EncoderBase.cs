/// <summary>
/// Turns a barcode control's settings into a pixel layout and draws the barcode, its labels, border
/// and optional supplement onto a GDI+ surface. The constructor copies the control's settings once.
/// Build then converts sizes to pixels, fills the display texts, places the symbol and labels, and
/// records the final bounds, all in one shared layout object that the drawing methods later read.
/// Derived encoders supply the bar pattern through Decode and may override the measuring and
/// drawing hooks. Render and PrepareGraphics both rely on Build having run first, and Render
/// rotates the finished bitmap as its last step.
/// </summary>
internal abstract class EncoderBase {
    private bool suppressLabels;
    private bool checksumEnabled;
    private CodeValue symbology;
    private string text;
    private string encodedText;
    private int rotation;
    private string extendedText;
    private string prefix;
    private GaldeVik.CodabarChar startCharacter;
    private GaldeVik.CodabarChar stopCharacter;
    private GaldeVik.Code128SetMode code128Mode;
    private Encoder3 alignment;
    private Checksummer orientation;
    private BarcodeMode borderStyle;
    private GaldeVik.Pdf417ECL errorLevel;
    private GaldeVik.Pdf417DataMode pdfDataMode;
    private bool truncated;
    private int leftMargin;
    private int topMargin;
    private int gap;
    private bool isFlipped;
    private int selectedVersion;
    private double scale;
    private TokenKind theme;
    private BarKind palette;
    private GaldeVik.QRCodeECL errorCorrection;
    private GaldeVik.QRCodeDataMode qrDataMode;
    private int quietZone;
    private BarcodeControl source;
    /// <summary>
    /// Shared layout state. ComputeMetrics fills the pixel sizes, ArrangeLayout and ApplyRotation
    /// fill the positions and bounds, and every draw method reads from it. DrawSymbol can also
    /// change its BarHeight through the 'M' and 'S' pattern codes.
    /// </summary>
    private DerivedFieldDescriptor metrics;
    private string caption;
    private string displayValue;
    /// <summary>
    /// HasChecksumSuffix compares the symbology against only these two values. For them, an enabled
    /// checksum makes DisplayValue end with Suffix.
    /// </summary>
    private static CodeValue[] suffixSymbologies = new CodeValue[] { CodeValue.SuffixCode1, CodeValue.SuffixCode2 };
    private string body;
    private string secondaryText;
    private string suffix;

    internal bool IsChecksumEnabled {
        get { return checksumEnabled; }
    }

    /// <summary>
    /// Copies the control's settings into fields once; sizes, fonts and colors are instead read
    /// through Source at build or draw time. Several defaults set first, such as the start and stop
    /// characters and the quiet zone, are replaced by the control's values further down.
    /// </summary>
    internal EncoderBase(BarcodeControl control) {
        text = "";
        encodedText = "";
        extendedText = "";
        prefix = "";
        startCharacter = GaldeVik.CodabarChar.A;
        stopCharacter = GaldeVik.CodabarChar.A;
        code128Mode = GaldeVik.Code128SetMode.Auto;
        alignment = Encoder3.Default;
        orientation = Checksummer.Auto;
        borderStyle = BarcodeMode.Auto2;
        selectedVersion = -1;
        palette = BarKind.Start2;
        quietZone = 23;
        caption = "";
        displayValue = "";
        body = "";
        secondaryText = "";
        suffix = "";
        scale = 0d;
        source = control;
        checksumEnabled = control.Flag;
        symbology = control.Symbology;
        metrics = new DerivedFieldDescriptor();
        rotation = (int)control.QuietZoneTop;
        // The code text is stored in encoded form through the tokenizer, and InitializeTexts later
        // hands this encoded form to Decode to get the bar pattern.
        encodedText = Tokenizer.GetInstance().Encode(control.CodeText);
        text = control.DisplayText;
        string supplement;
        // Normalizes the supplement to a two or five character string. One character gets a '0'
        // appended ("7" becomes "70"), five or more are cut to five ("123456" becomes "12345"),
        // two to four are cut to two ("1234" becomes "12"), and an empty string stays empty.
        if (control.SupplementText.Length == 1) {
            supplement = string.Concat(control.SupplementText, '0');
        } else if (control.SupplementText.Length >= 5) {
            supplement = control.SupplementText.Substring(0, 5);
        } else if (control.SupplementText.Length >= 2) {
            supplement = control.SupplementText.Substring(0, 2);
        } else {
            supplement = control.SupplementText;
        }
        prefix = supplement;
        startCharacter = control.StartChar;
        stopCharacter = control.StopChar;
        code128Mode = control.Code128SetMode;
        alignment = control.EncoderMode;
        orientation = control.Checksum;
        theme = control.TokenKind;
        palette = control.BarKind;
        leftMargin = control.RotationAngle;
        topMargin = control.Rows;
        borderStyle = control.Mode;
        errorLevel = control.Pdf417ECL;
        pdfDataMode = control.Pdf417DataMode;
        truncated = control.Pdf417Truncated;
        scale = control.Dpi;
        gap = control.Columns;
        isFlipped = control.HumanReadable;
        selectedVersion = control.Version;
        qrDataMode = control.QrMode;
        errorCorrection = control.QRCodeECL;
        quietZone = control.BarHeight;
    }

    /// <summary>
    /// Reports the width and height held in the layout, so it gives the clamped control size after
    /// ComputeMetrics and the final arranged size after ArrangeLayout.
    /// </summary>
    internal System.Drawing.SizeF MeasureSize {
        get { return new System.Drawing.SizeF(Layout.Width, Layout.Height); }
    }

    internal virtual string Text {
        get { return text; }
    }

    internal virtual string EncodedText {
        get { return encodedText; }
    }

    internal int Rotation {
        get { return rotation; }
    }

    internal string ExtendedText {
        get { return extendedText; }
    }

    internal string Prefix {
        get { return prefix; }
    }

    internal GaldeVik.CodabarChar StartCharacter {
        get { return startCharacter; }
    }

    internal GaldeVik.CodabarChar StopCharacter {
        get { return stopCharacter; }
    }

    internal GaldeVik.Code128SetMode Code128Mode {
        get { return code128Mode; }
    }

    internal Encoder3 Alignment {
        get { return alignment; }
    }

    internal Checksummer Orientation {
        get { return orientation; }
    }

    internal BarcodeMode BorderStyle {
        get { return borderStyle; }
    }

    internal GaldeVik.Pdf417ECL ErrorLevel {
        get { return errorLevel; }
    }

    internal GaldeVik.Pdf417DataMode PdfDataMode {
        get { return pdfDataMode; }
    }

    internal bool Truncated {
        get { return truncated; }
    }

    internal int LeftMargin {
        get { return leftMargin; }
    }

    internal int TopMargin {
        get { return topMargin; }
    }

    internal int Gap {
        get { return gap; }
    }

    internal bool IsFlipped {
        get { return isFlipped; }
        set { isFlipped = value; }
    }

    internal int SelectedVersion {
        get { return selectedVersion; }
    }

    internal double Scale {
        get { return scale; }
        set { scale = value; }
    }

    internal TokenKind Theme {
        get { return theme; }
        set { theme = value; }
    }

    internal BarKind Palette {
        get { return palette; }
    }

    internal GaldeVik.QRCodeECL ErrorCorrection {
        get { return errorCorrection; }
    }

    internal GaldeVik.QRCodeDataMode QrDataMode {
        get { return qrDataMode; }
    }

    internal int QuietZone {
        get { return quietZone; }
    }

    internal BarcodeControl Source {
        get { return source; }
    }

    /// <summary>
    /// The base version yields an empty pattern, so a derived encoder must override it for Caption
    /// to hold bars. With an empty Caption, MeasureSymbol measures zero width and DrawSymbol draws
    /// no bars.
    /// </summary>
    internal virtual string Decode(string value) {
        return "";
    }

    /// <summary>
    /// Decides whether the supplement text and its bars are measured and drawn. MeasureSymbol,
    /// GetTextOffset and DrawSupplement also require SecondaryText to have at least two characters.
    /// </summary>
    internal virtual bool SupportsSupplement(CodeValue value) {
        return value == CodeValue.SupplementCode1
            || value == CodeValue.SupplementCode2
            || value == CodeValue.SupplementCode3
            || value == CodeValue.SupplementCode4
            || value == CodeValue.SupplementCode5
            || value == CodeValue.SupplementCode6
            || value == CodeValue.SupplementCode7;
    }

    internal DerivedFieldDescriptor Layout {
        get { return metrics; }
    }

    internal virtual string Caption {
        get { return caption; }
        set { caption = value; }
    }

    /// <summary>
    /// When HasChecksumSuffix holds, the getter appends Suffix to the stored value, so stored
    /// "12345" with Suffix "6" reads back as "123456". The setter stores only the given text, so
    /// setting the read value back would append the suffix twice.
    /// </summary>
    internal virtual string DisplayValue {
        get {
            if (HasChecksumSuffix()) {
                return displayValue + Suffix;
            }
            return displayValue;
        }
        set { displayValue = value; }
    }

    // The encoders set the texts in call form.
    internal void SetDisplayText(string value) { DisplayValue = value; }
    internal void SetDisplayValue(string value) { DisplayValue = value; }
    internal void SetCaption(string value) { Caption = value; }
    /// <summary>
    /// Each setter in this group writes either DisplayValue or Suffix, so they differ only in which
    /// of those two properties they reach. The Suffix ones show up in DisplayValue only when
    /// HasChecksumSuffix holds.
    /// </summary>
    internal void SetCheckDigit(string value) { Suffix = value; }
    internal void SetCheckSumText(string value) { Suffix = value; }
    internal void SetCheckText(string value) { Suffix = value; }
    internal void SetSuffix(string value) { Suffix = value; }
    internal void SetChecksumText(string value) { Suffix = value; }
    internal void ᜆ(string value) { Suffix = value; }
    internal void ᜇ(string value) { DisplayValue = value; }
    internal void SetCodeText(string value) { DisplayValue = value; }
    internal void SetDataText(string value) { DisplayValue = value; }
    internal void CheckInput(string value) { DisplayValue = value; }
    internal void ValidateData(string value) { DisplayValue = value; }
    internal void ValidateText(string value) { DisplayValue = value; }
    internal void Validate(string value) { DisplayValue = value; }
    internal void ProcessMainDigits(string value) { DisplayValue = value; }
    internal void ProcessSupplement(string value) { Suffix = value; }
    internal void CheckSupplement(string value) { Suffix = value; }

    /// <summary>
    /// True only when the checksum flag copied from the control is set and the symbology is one of
    /// the two listed in suffixSymbologies.
    /// </summary>
    private bool HasChecksumSuffix() {
        if (!checksumEnabled) {
            return false;
        }
        for (int i = 0; i < suffixSymbologies.Length; i++) {
            if (symbology == suffixSymbologies[i]) {
                return true;
            }
        }
        return false;
    }

    internal virtual string Body {
        get { return body; }
        set { body = value; }
    }

    internal virtual string SecondaryText {
        get { return secondaryText; }
        set { secondaryText = value; }
    }

    internal virtual string Suffix {
        get { return suffix; }
        set { suffix = value; }
    }

    /// <summary>
    /// Fills the four display texts from the encoded code text and the supplement. DisplayValue and
    /// SecondaryText take them as they are, Caption gets the bar pattern from Decode, and Body gets
    /// the supplement's bar pattern. ArrangeLayout measures Caption, so this must run before it.
    /// </summary>
    private void InitializeTexts() {
        DisplayValue = EncodedText;
        SecondaryText = Prefix;
        // Caption holds the pattern string that MeasurePattern and DrawSymbol interpret character
        // by character, not a human readable caption.
        Caption = this.Decode(EncodedText);
        Body = BarcodeEncoder4.EncodeDigits(Prefix);
    }

    internal void Prepare() {
    }

    /// <summary>
    /// Order matters. Pixel sizes from ComputeMetrics are needed to measure the pattern,
    /// InitializeTexts must set Caption before ArrangeLayout measures it, and ApplyRotation reads
    /// the final width and height that ArrangeLayout leaves.
    /// </summary>
    internal void Build() {
        Source.LoadLicense();
        ComputeMetrics();
        InitializeTexts();
        ArrangeLayout();
        ApplyRotation();
    }

    /// <summary>
    /// Converts the control's narrow bar width to whole pixels and keeps it within 1 to 999. Zero
    /// is raised to 1 so bars keep a visible width, and anything 1000 or above becomes 999.
    /// </summary>
    internal virtual void RenderPrimary() {
        Layout.NarrowBarWidth = (int)GraphicsUnitConverter.ToPixels(Source.Unit, Source.Resolution.Width, Source.NarrowBarWidth);
        if (Layout.NarrowBarWidth >= 1000) {
            Layout.NarrowBarWidth = 999;
            return;
        }
        if (Layout.NarrowBarWidth == 0) {
            Layout.NarrowBarWidth = 1;
        }
    }

    /// <summary>
    /// Sets the bar height in pixels from the control's QuietZoneTop value. ComputeMetrics zeroes
    /// BarHeight before calling this, so an override that sets nothing leaves it at zero.
    /// </summary>
    internal virtual void WriteOutput() {
        Layout.BarHeight = (int)GraphicsUnitConverter.ToPixels(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
    }

    /// <summary>
    /// Converts every size the control states in its own unit into pixels at the control's
    /// horizontal or vertical resolution, then clamps each one. Overall width and height are
    /// clamped to 9999 and the other sizes to 999. Border and label spacing values become zero when
    /// their part is hidden.
    /// </summary>
    private void ComputeMetrics() {
        System.Drawing.GraphicsUnit unit = Source.Unit;
        float dpiX = Source.Resolution.Width;
        float dpiY = Source.Resolution.Height;
        // Horizontal quantities use the X resolution and vertical ones the Y resolution, so
        // non-square resolutions stay proportional.
        Layout.Width = GraphicsUnitConverter.ToPixels(unit, dpiX, Source.Width);
        if (Layout.Width >= 10000f) {
            Layout.Width = 9999f;
        }
        Layout.Height = GraphicsUnitConverter.ToPixels(unit, dpiY, Source.Height);
        if (Layout.Height >= 10000f) {
            Layout.Height = 9999f;
        }
        RenderPrimary();
        // The ratio is rounded to a whole multiple before scaling. 2.2 + 0.5 truncates to 2 and
        // 2.6 + 0.5 to 3, giving wide bars of two or three narrow widths. A ratio under 0.5 gives
        // zero, which the next check replaces with the narrow width.
        Layout.WideBarWidth = (int)(Source.WideNarrowRatio + 0.5) * Layout.NarrowBarWidth;
        if (Layout.WideBarWidth == 0) {
            Layout.WideBarWidth = Layout.NarrowBarWidth;
        }
        Layout.BarHeight = 0;
        this.WriteOutput();
        if (Layout.BarHeight >= 1000) {
            Layout.BarHeight = 999;
        }
        // Border thickness uses the same BorderWidth value for both axes, converted with each
        // axis's resolution. It is zero when the border is hidden, so the border terms in
        // ArrangeLayout's sums drop out.
        Layout.BorderWidth = Source.ShowBorder ? GraphicsUnitConverter.ToPixels(unit, dpiX, Source.BorderWidth) : 0f;
        if (Layout.BorderWidth >= 1000f) {
            Layout.BorderWidth = 999f;
        }
        Layout.BorderHeight = Source.ShowBorder ? GraphicsUnitConverter.ToPixels(unit, dpiY, Source.BorderWidth) : 0f;
        if (Layout.BorderHeight >= 1000f) {
            Layout.BorderHeight = 999f;
        }
        Layout.MainLabelSpacing = Source.MainLabel.ShowText ? GraphicsUnitConverter.ToPixels(unit, dpiY, Source.MainLabel.Margin) : 0f;
        if (Layout.MainLabelSpacing >= 1000f) {
            Layout.MainLabelSpacing = 999f;
        }
        Layout.BottomLabelSpacing = Source.FooterLabel.ShowText ? GraphicsUnitConverter.ToPixels(unit, dpiY, Source.FooterLabel.Margin) : 0f;
        if (Layout.BottomLabelSpacing >= 1000f) {
            Layout.BottomLabelSpacing = 999f;
        }
        Layout.PaddingTop = GraphicsUnitConverter.ToPixels(unit, dpiY, Source.Margins.Top);
        if (Layout.PaddingTop >= 1000f) {
            Layout.PaddingTop = 999f;
        }
        Layout.PaddingBottom = GraphicsUnitConverter.ToPixels(unit, dpiY, Source.Margins.Bottom);
        if (Layout.PaddingBottom >= 1000f) {
            Layout.PaddingBottom = 999f;
        }
        Layout.PaddingLeft = GraphicsUnitConverter.ToPixels(unit, dpiX, Source.Margins.Left);
        if (Layout.PaddingLeft >= 1000f) {
            Layout.PaddingLeft = 999f;
        }
        Layout.PaddingRight = GraphicsUnitConverter.ToPixels(unit, dpiX, Source.Margins.Right);
        if (Layout.PaddingRight >= 1000f) {
            Layout.PaddingRight = 999f;
        }
        // TextMargin is the vertical gap above and below the barcode text. SupplementSpace is the
        // horizontal gap between the main bars and the supplement bars.
        Layout.TextMargin = GraphicsUnitConverter.ToPixels(unit, dpiY, Source.TextSpacing);
        if (Layout.TextMargin > 1000f) {
            Layout.TextMargin = 999f;
        }
        Layout.SupplementSpace = GraphicsUnitConverter.ToPixels(unit, dpiX, Source.BorderPadding);
        if (Layout.SupplementSpace > 1000f) {
            Layout.SupplementSpace = 999f;
        }
    }

    /// <summary>
    /// Measures how much room a string takes when wrapped to the given width, in pixels at the
    /// target resolution, using a throwaway 1 by 1 bitmap as the measuring surface. The 10000
    /// height leaves the height effectively open, and both bitmap and graphics are disposed before
    /// returning.
    /// </summary>
    private static System.Drawing.SizeF MeasureText(string value, float width, System.Drawing.Font font, ResolutionSize resolution, System.Drawing.GraphicsUnit unit) {
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericDefault;
        format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
        System.Drawing.SizeF layoutSize = new System.Drawing.SizeF(width, 10000f);
        int dpiX = 96;
        int dpiY = 96;
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
        System.Drawing.Graphics graphics = null;
        // The bitmap is given the target resolution only when it differs from 96 in either
        // direction, so fonts sized in points measure in pixels at that resolution.
        if (dpiX != (int)resolution.Width || dpiY != (int)resolution.Height) {
            bitmap.SetResolution(resolution.Width, resolution.Height);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
        }
        if (graphics == null) {
            graphics = System.Drawing.Graphics.FromImage(bitmap);
        }
        graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
        layoutSize = graphics.MeasureString(value, font, layoutSize, format);
        System.Drawing.SizeF result = new System.Drawing.SizeF(layoutSize.Width, layoutSize.Height);
        graphics.Dispose();
        bitmap.Dispose();
        return result;
    }

    /// <summary>
    /// Sums the width of the pattern's first row and multiplies the bar height by the number of
    /// rows. '0', '1', '.', 'A', 'D' and 'T' count one narrow width, '2' and '*' one wide width,
    /// and '3' two narrow widths. Any other character before the first newline throws.
    /// </summary>
    private static System.Drawing.SizeF MeasurePattern(string pattern, int narrowWidth, int barHeight, int wideWidth) {
        float width = 0f;
        float height = 0f;
        int lineEnd = -1;
        int lines = 1;
        for (int i = 0; i < pattern.Length; i++) {
            char ch = pattern[i];
            if (ch == '0' || ch == '1' || ch == '.' || ch == 'A' || ch == 'D' || ch == 'T') {
                width += narrowWidth;
            } else if (ch == '2' || ch == '*') {
                width += wideWidth;
            } else if (ch == '3') {
                width += 2 * narrowWidth;
            } else if (ch == '\n') {
                lineEnd = i;
                break;
            } else {
                throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3));
            }
        }
        if (lineEnd < 0) {
            lines = 1;
        } else {
            // The row count assumes every row has the length of the first plus its newline.
            // "101\n101" has length 7 with its newline at index 3, so (7 + 1) / (3 + 1) gives 2
            // rows.
            lines = (pattern.Length + 1) / (lineEnd + 1);
        }
        height = lines * barHeight;
        return new System.Drawing.SizeF(width, height);
    }

    private System.Drawing.SizeF MeasureSymbol(string pattern) {
        float width = 0f;
        float height = 0f;
        System.Drawing.SizeF symbolSize = default(System.Drawing.SizeF);
        // A pattern containing 'S' is measured only up to that marker. The height then gets one
        // narrow width plus one full bar height added to the part before it.
        if (pattern.IndexOf('S') < 0) {
            symbolSize = MeasurePattern(pattern, metrics.NarrowBarWidth, metrics.BarHeight, metrics.WideBarWidth);
        } else {
            System.Drawing.SizeF partSize = MeasurePattern(pattern.Substring(0, pattern.IndexOf('S')), metrics.NarrowBarWidth, metrics.BarHeight, metrics.WideBarWidth);
            int fullBarHeight = (int)GraphicsUnitConverter.ToPixels(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
            symbolSize = new System.Drawing.SizeF(partSize.Width, partSize.Height + metrics.NarrowBarWidth + fullBarHeight);
        }
        // Width and height are cut to whole pixels before the supplement and text are added.
        width = (int)symbolSize.Width;
        height = (int)symbolSize.Height;
        // The supplement adds the gap plus one narrow width per character of its bar pattern. This
        // is the same amount DrawSupplement advances and GetTextOffset later subtracts.
        if (this.SupportsSupplement(Source.Symbology) && SecondaryText.Length >= 2) {
            width += metrics.SupplementSpace + Body.Length * metrics.NarrowBarWidth;
        }
        // With no text frame the size covers the bars only. Otherwise the height grows by the text
        // height plus a text margin above and below it.
        if (Source.Frame == BarcodeDashType.None) {
            return new System.Drawing.SizeF(width, height);
        }
        bool customText = SymbologyRules.SupportsDisplayText(Source.Symbology);
        // The control's display text wins when the symbology allows custom text and that text is
        // not blank; otherwise the computed DisplayValue is used. DrawSymbol and DrawCaption make
        // the same choice.
        string label = customText && text.Trim() != "" ? text : DisplayValue;
        // With ShowLabel set, the text may wrap at the width the symbol will need with borders and
        // padding. Otherwise it wraps at the control's fixed width less the two borders.
        if (Source.ShowLabel) {
            System.Drawing.SizeF labelSize = MeasureText(label, width + metrics.BorderWidth * 2f + metrics.PaddingLeft + metrics.PaddingRight, Source.Font, Source.Resolution, Source.Unit);
            height += metrics.TextMargin * 2f + labelSize.Height;
        } else {
            System.Drawing.SizeF labelSize = MeasureText(label, metrics.Width - metrics.BorderWidth * 2f, Source.Font, Source.Resolution, Source.Unit);
            height += metrics.TextMargin * 2f + labelSize.Height;
        }
        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// Places the symbol and the two labels inside the overall size. With ShowLabel set, the
    /// overall size is built outward from the measured symbol plus borders and padding, and the
    /// labels add height. Otherwise the control's size from ComputeMetrics stays and the symbol is
    /// centred in it.
    /// </summary>
    private void ArrangeLayout() {
        float labelWidth;
        metrics.SymbolSize = MeasureSymbol(Caption);
        if (Source.ShowLabel) {
            metrics.Width = metrics.BorderWidth * 2f + metrics.PaddingLeft + metrics.SymbolSize.Width + metrics.PaddingRight;
            metrics.Height = metrics.BorderHeight * 2f + metrics.SymbolSize.Height + metrics.PaddingTop + metrics.PaddingBottom;
            metrics.SymbolX = metrics.BorderWidth + metrics.PaddingLeft;
            metrics.SymbolY = metrics.BorderHeight + metrics.PaddingTop;
        } else {
            // For a non-zero angle the box is shrunk; the angle is taken modulo 90, and 0.0174533
            // converts degrees to radians. For 30 degrees on 200 by 100, cos/h + sin/w = 0.00866 +
            // 0.0025, so the height becomes about 89.6 and the width 89.6 × 100 / 200 = 44.8.
            if (Source.RotationAngle != 0f) {
                double sin = System.Math.Sin(Source.RotationAngle % 90f * 0.0174533);
                double cos = System.Math.Cos(Source.RotationAngle % 90f * 0.0174533);
                float width = metrics.Width;
                float height = metrics.Height;
                metrics.Height = (float)(1d / (cos / height + sin / width));
                metrics.Width = (float)(metrics.Height * height / width);
            }
            // A symbol wider or taller than the box would get a negative offset, so it is pinned
            // just inside the border instead.
            metrics.SymbolX = (metrics.Width - metrics.SymbolSize.Width) / 2f;
            if (metrics.SymbolX < 0f) {
                metrics.SymbolX = metrics.BorderWidth;
            }
            metrics.SymbolY = (metrics.Height - metrics.SymbolSize.Height) / 2f;
            if (metrics.SymbolY < 0f) {
                metrics.SymbolY = metrics.BorderHeight;
            }
        }
        // Both labels wrap at the full width less the two borders, which is fixed here before
        // either label is measured.
        labelWidth = metrics.Width - metrics.BorderWidth * 2f;
        if (Source.MainLabel.ShowText && Source.MainLabel.Text.Length > 0) {
            metrics.MainLabelSize = MeasureText(Source.MainLabel.Text, labelWidth, Source.MainLabel.TextFont, Source.Resolution, Source.Unit);
            // Centre places the label in the middle of the whole width. Far, meaning any alignment
            // that is neither Centre nor Near, sets it against the right border and padding, and
            // Near sets it against the left. The 2 pixel nudges pull the label slightly outward in
            // both cases.
            if (Source.MainLabel.Alignment == System.Drawing.StringAlignment.Center) {
                metrics.MainLabelX = (metrics.Width - metrics.MainLabelSize.Width) / 2f;
            } else if (Source.MainLabel.Alignment != System.Drawing.StringAlignment.Near) {
                metrics.MainLabelX = metrics.Width - metrics.MainLabelSize.Width - metrics.BorderWidth - metrics.PaddingRight + 2f;
            } else {
                metrics.MainLabelX = metrics.BorderWidth + metrics.PaddingLeft - 2f;
            }
            metrics.MainLabelY = metrics.BorderHeight + metrics.MainLabelSpacing;
            // Only the ShowLabel layout gives the top label room: the height grows by the label
            // plus twice its spacing, and the symbol moves down by the same amount. Otherwise the
            // symbol keeps its place in the fixed box.
            if (Source.ShowLabel) {
                metrics.Height = metrics.Height + (metrics.MainLabelSpacing * 2f + metrics.MainLabelSize.Height);
                metrics.SymbolY = metrics.SymbolY + (metrics.MainLabelSpacing * 2f + metrics.MainLabelSize.Height);
            }
        }
        if (Source.FooterLabel.ShowText && Source.FooterLabel.Text.Length > 0) {
            metrics.BottomLabelSize = MeasureText(Source.FooterLabel.Text, labelWidth, Source.FooterLabel.TextFont, Source.Resolution, Source.Unit);
            if (Source.FooterLabel.Alignment == System.Drawing.StringAlignment.Center) {
                metrics.BottomLabelX = (metrics.Width - metrics.BottomLabelSize.Width) / 2f;
            } else if (Source.FooterLabel.Alignment != System.Drawing.StringAlignment.Near) {
                metrics.BottomLabelX = metrics.Width - metrics.BottomLabelSize.Width - metrics.BorderWidth - metrics.PaddingRight + 2f;
            } else {
                metrics.BottomLabelX = metrics.BorderWidth + metrics.PaddingLeft - 2f;
            }
            if (Source.ShowLabel) {
                metrics.Height = metrics.Height + (metrics.BottomLabelSpacing * 2f + metrics.BottomLabelSize.Height);
            }
            // The bottom label is placed up from the final height, so it sits at the bottom edge
            // inside border and spacing whether or not the height grew.
            metrics.BottomLabelY = metrics.Height - metrics.BottomLabelSpacing - metrics.BorderHeight - metrics.BottomLabelSize.Height;
        }
    }

    /// <summary>
    /// Computes the bounding box of the layout rectangle turned by the local angle about its
    /// origin. The four corners are the origin, (x1, y1), (x2, y2) and (x3, y3), and the offsets
    /// shift the smallest corner to zero. Without ShowLabel, the unturned size is kept as the
    /// bounds.
    /// </summary>
    private void ApplyRotation() {
        float angle = 0f;
        double sin = System.Math.Sin(angle * 0.0174533);
        double cos = System.Math.Cos(angle * 0.0174533);
        float originX, originY;
        originX = originY = 0f;
        float x1 = (float)(metrics.Width * cos);
        float y1 = (float)(metrics.Width * sin);
        float x2 = (float)(-metrics.Height * sin);
        float y2 = (float)(metrics.Height * cos);
        float x3 = (float)(x1 - metrics.Height * sin);
        float y3 = (float)(y1 + metrics.Height * cos);
        float minX = System.Math.Min(System.Math.Min(System.Math.Min(originX, x1), x2), x3);
        float minY = System.Math.Min(System.Math.Min(System.Math.Min(originY, y1), y2), y3);
        float maxX = System.Math.Max(System.Math.Max(System.Math.Max(originX, x1), x2), x3);
        float maxY = System.Math.Max(System.Math.Max(System.Math.Max(originY, y1), y2), y3);
        if (Source.ShowLabel) {
            metrics.RotatedWidth = maxX - minX;
            metrics.RotatedHeight = maxY - minY;
        } else {
            metrics.RotatedWidth = metrics.Width;
            metrics.RotatedHeight = metrics.Height;
        }
        metrics.OffsetX = -minX;
        metrics.OffsetY = -minY;
    }

    /// <summary>
    /// Builds the layout, makes a bitmap of the bounds at the control's resolution and paints into
    /// it, passing rebuild false since Build has just run. Width and height add 0.5 before
    /// Math.Round, so 100.2 gives 101, while exactly 100.0 gives 100.5, which Math.Round rounds to
    /// the even 100.
    /// </summary>
    internal System.Drawing.Bitmap Render() {
        Build();
        int width = (int)System.Math.Round(metrics.RotatedWidth + 0.5);
        int height = (int)System.Math.Round(metrics.RotatedHeight + 0.5);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
        bitmap.SetResolution(Source.Resolution.Width, Source.Resolution.Height);
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap)) {
            this.Paint(graphics, null, false, null, null, null);
        }
        // The angle is truncated to a whole number for this test, so 0.7 degrees counts as no
        // rotation. Any other angle rotates the painted bitmap into a new one.
        if ((int)Source.RotationAngle == 0) {
            return bitmap;
        }
        return RotateImage(bitmap, Source.RotationAngle);
    }

    /// <summary>
    /// When an image encoder is given, its Render supplies the graphics to draw on, replacing the
    /// one passed in. Pass rebuild true unless Build has already run, since drawing reads the
    /// layout.
    /// </summary>
    internal System.Drawing.Graphics PrepareGraphics(System.Drawing.Graphics graphics, IImageEncoder encoder, bool rebuild, System.IO.MemoryStream stream, IRenderOptions options) {
        if (rebuild) {
            Build();
        }
        if (encoder != null) {
            graphics = encoder.Render(metrics, stream);
        }
        if (Source.DrawOption == DrawOption.AntiAlias) {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        } else {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        }
        graphics.TextRenderingHint = Source.TextRenderingHint;
        DrawBarcode(graphics, metrics);
        return graphics;
    }

    /// <summary>
    /// PrepareGraphics draws everything first. Only afterwards, and only when options are given, is
    /// the result handed to SaveToFile with the stream and state.
    /// </summary>
    internal void Paint(System.Drawing.Graphics graphics, IImageEncoder encoder, bool rebuild, System.IO.MemoryStream stream, IRenderOptions options, object state) {
        graphics = this.PrepareGraphics(graphics, encoder, rebuild, stream, options);
        if (options != null) {
            options.SaveToFile(graphics, stream, state);
        }
    }

    /// <summary>
    /// Order matters here. The clear must come first, and the border and both labels are drawn in
    /// whole-image coordinates. Only then is the origin moved to the symbol's corner so DrawSymbol
    /// can draw from zero. The transform stays on the graphics after return.
    /// </summary>
    private void DrawBarcode(System.Drawing.Graphics graphics, DerivedFieldDescriptor layout) {
        graphics.Clear(Source.BackColor);
        this.Draw(graphics);
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericDefault;
        format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
        DrawMainLabel(graphics, format);
        DrawBottomLabel(graphics, format);
        graphics.TranslateTransform(layout.SymbolX, layout.SymbolY);
        DrawSymbol(graphics, layout);
    }

    /// <summary>
    /// Draws the border only when it is shown and both thicknesses are positive. Each line runs
    /// along the middle of its edge, half a thickness in, so a pen of that thickness covers the
    /// edge from 0 to its full thickness inside the box.
    /// </summary>
    internal virtual void Draw(System.Drawing.Graphics graphics) {
        if (!Source.ShowBorder) {
            return;
        }
        if (!(metrics.BorderWidth > 0f)) {
            return;
        }
        if (!(metrics.BorderHeight > 0f)) {
            return;
        }
        System.Drawing.Pen horizontalPen = new System.Drawing.Pen(Source.BorderColor, metrics.BorderHeight);
        System.Drawing.Pen verticalPen = new System.Drawing.Pen(Source.BorderColor, metrics.BorderWidth);
        // The control's border style value is cast straight to the GDI+ dash style, so the two
        // enumerations must share their numbering.
        horizontalPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)Source.BorderStyle;
        verticalPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)Source.BorderStyle;
        graphics.DrawLine(horizontalPen, 0f, metrics.BorderHeight / 2f, metrics.Width, metrics.BorderHeight / 2f);
        graphics.DrawLine(horizontalPen, 0f, metrics.Height - metrics.BorderHeight / 2f, metrics.Width, metrics.Height - metrics.BorderHeight / 2f);
        graphics.DrawLine(verticalPen, metrics.BorderWidth / 2f, metrics.BorderHeight / 2f, metrics.BorderWidth / 2f, metrics.Height - metrics.BorderHeight / 2f);
        graphics.DrawLine(verticalPen, metrics.Width - metrics.BorderWidth / 2f, metrics.BorderHeight / 2f, metrics.Width - metrics.BorderWidth / 2f, metrics.Height - metrics.BorderHeight / 2f);
        horizontalPen.Dispose();
        verticalPen.Dispose();
    }

    /// <summary>
    /// Draws the top label into the rectangle ArrangeLayout measured. It is skipped when
    /// suppressLabels is set, when the label is hidden, or when it has no text.
    /// </summary>
    private void DrawMainLabel(System.Drawing.Graphics graphics, System.Drawing.StringFormat format) {
        if (suppressLabels) {
            return;
        }
        if (!Source.MainLabel.ShowText) {
            return;
        }
        if (Source.MainLabel.Text.Length <= 0) {
            return;
        }
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(metrics.MainLabelX, metrics.MainLabelY), metrics.MainLabelSize);
        System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Source.MainLabel.TextColor);
        graphics.DrawString(Source.MainLabel.Text, Source.MainLabel.TextFont, brush, bounds, format);
        brush.Dispose();
    }

    /// <summary>
    /// Draws the footer label into its measured rectangle, only when it is shown and has text.
    /// </summary>
    private void DrawBottomLabel(System.Drawing.Graphics graphics, System.Drawing.StringFormat format) {
        if (!Source.FooterLabel.ShowText) {
            return;
        }
        if (Source.FooterLabel.Text.Length <= 0) {
            return;
        }
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(metrics.BottomLabelX, metrics.BottomLabelY), metrics.BottomLabelSize);
        System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Source.FooterLabel.TextColor);
        graphics.DrawString(Source.FooterLabel.Text, Source.FooterLabel.TextFont, brush, bounds, format);
        brush.Dispose();
    }

    /// <summary>
    /// Finds the horizontal start of the barcode text relative to the symbol's left edge. It first
    /// aligns the text within the main bars, with the supplement width removed: for a 100 pixel
    /// symbol and 60 pixel text, Near gives 0, Centre 20 and Far 40. Text at least as wide as the
    /// symbol is instead centred over the box width inside the borders.
    /// </summary>
    private float GetTextOffset(DerivedFieldDescriptor layout, System.Drawing.SizeF textSize) {
        float offset = 0f;
        float symbolWidth;
        if (this.SupportsSupplement(Source.Symbology) && SecondaryText.Length >= 2) {
            symbolWidth = layout.SymbolSize.Width - layout.SupplementSpace - Body.Length * layout.NarrowBarWidth;
        } else {
            symbolWidth = layout.SymbolSize.Width;
        }
        if (Source.TextAlignment == System.Drawing.StringAlignment.Near) {
            offset = 0f;
        } else if (Source.TextAlignment == System.Drawing.StringAlignment.Far) {
            offset = symbolWidth - textSize.Width;
        } else {
            offset = (symbolWidth - textSize.Width) / 2f;
        }
        if (textSize.Width >= layout.SymbolSize.Width) {
            offset = (layout.SymbolSize.Width - (layout.Width - layout.BorderWidth * 2f)) / 2f + 2f;
        }
        // An offset between 0 and the symbol width is used as it is. Anything outside falls
        // through to a second pass that aligns against the control's pixel width, and that pass
        // returns 0 when the control width is not larger than the symbol.
        if (!(offset < 0f) && !(offset > layout.SymbolSize.Width)) {
            return offset;
        }
        offset = 0f;
        float controlWidth = GraphicsUnitConverter.ToPixels(Source.Unit, Source.Resolution.Width, Source.Width);
        if (!(controlWidth > layout.SymbolSize.Width)) {
            return offset;
        }
        if (Source.TextAlignment == System.Drawing.StringAlignment.Near) {
            return (layout.SymbolSize.Width + layout.BorderWidth * 2f - controlWidth) / 2f + 2f;
        }
        if (Source.TextAlignment == System.Drawing.StringAlignment.Center) {
            if (textSize.Width < controlWidth) {
                offset = -(textSize.Width - layout.SymbolSize.Width) / 2f + 2f;
            }
            return offset;
        }
        if (!(textSize.Width < controlWidth)) {
            return offset;
        }
        // margin is the room on each side of a centred symbol inside the control, less the border
        // and 2 pixels. When the text is narrower than margin, the result is symbol width + margin
        // − text width, so the text ends margin pixels past the symbol's right edge.
        float margin = (controlWidth - layout.SymbolSize.Width) / 2f - layout.BorderWidth - 2f;
        if (!(margin <= textSize.Width)) {
            return layout.SymbolSize.Width + margin - textSize.Width;
        }
        if (textSize.Width - margin >= layout.SymbolSize.Width) {
            return -(textSize.Width - margin);
        }
        return layout.SymbolSize.Width - (textSize.Width - margin);
    }

    /// <summary>
    /// Interprets the Caption pattern one character at a time, moving a cursor along the row. '1'
    /// and '2' extend the current dark run by a narrow or wide width, while '0', '3', '*', 'F' and
    /// a newline fill the run and then skip space. '.', 'A', 'D' and 'T' draw one narrow bar of a
    /// special height at once. For "1102", two '1's make a two-narrow run, '0' fills it at x 0 and
    /// moves to three narrow widths, and '2' starts a wide run that is filled at the end.
    /// </summary>
    private void DrawSymbol(System.Drawing.Graphics graphics, DerivedFieldDescriptor layout) {
        string pattern = Caption;
        System.Drawing.Brush barBrush = new System.Drawing.SolidBrush(Source.ForeColor);
        System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(Source.ForeColor);
        System.Drawing.Brush backBrush = new System.Drawing.SolidBrush(Source.BackColor);
        bool customText = SymbologyRules.SupportsDisplayText(Source.Symbology);
        // Same text choice as in MeasureSymbol, but measured here on the actual graphics so the
        // offset fits the drawn text.
        string label = customText && text.Trim() != "" ? text : DisplayValue;
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericDefault;
        format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
        System.Drawing.SizeF labelSize = graphics.MeasureString(label, Source.Font, (int)(layout.Width - layout.BorderWidth * 2f), format);
        float labelX = GetTextOffset(layout, labelSize);
        float labelY = layout.TextMargin;
        float top = 0f;
        // With the text framed at the top, the bars start below the text height and twice the text
        // margin.
        if (Source.Frame == BarcodeDashType.Top) {
            top = (int)(labelSize.Height + layout.TextMargin * 2f);
        }
        int lineStart = 0;
        int barX = lineStart;
        int cursor = lineStart;
        int y = (int)top;
        int barWidth = 0;
        for (int i = 0; i < pattern.Length; i++) {
            char ch = pattern[i];
            switch (ch) {
            // A newline starts the next row back at the left edge, one bar height lower.
            case '\n':
                if (barWidth > 0) {
                    graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
                    barWidth = 0;
                }
                cursor = barX = lineStart;
                y += layout.BarHeight;
                break;
            case '*':
                if (barWidth > 0) {
                    graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
                    barWidth = 0;
                }
                cursor += layout.WideBarWidth;
                barX = cursor;
                break;
            case '.':
                // A '.' bar is ShortBarHeight tall and sits on the bottom of its row.
                graphics.FillRectangle(barBrush, barX, y + layout.BarHeight - layout.ShortBarHeight, layout.NarrowBarWidth, layout.ShortBarHeight);
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            case '0':
                if (barWidth > 0) {
                    graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
                    barWidth = 0;
                }
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            case '1':
                cursor += layout.NarrowBarWidth;
                barWidth += layout.NarrowBarWidth;
                break;
            case '2':
                cursor += layout.WideBarWidth;
                barWidth += layout.WideBarWidth;
                break;
            case '3':
                if (barWidth > 0) {
                    graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
                    barWidth = 0;
                }
                cursor += 2 * layout.NarrowBarWidth;
                barX = cursor;
                break;
            case 'A':
                // 'A' keeps the top and stops AscenderHeight short of the bottom. 'D' keeps the
                // bottom and starts AscenderHeight below the top, and 'T' loses AscenderHeight at
                // both ends.
                graphics.FillRectangle(barBrush, barX, y, layout.NarrowBarWidth, layout.BarHeight - layout.AscenderHeight);
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            case 'D':
                graphics.FillRectangle(barBrush, barX, y + layout.AscenderHeight, layout.NarrowBarWidth, layout.BarHeight - layout.AscenderHeight);
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            case 'F':
                if (barWidth > 0) {
                    graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
                    barWidth = 0;
                }
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            // 'M' and 'S' only change BarHeight on the shared layout. The change holds for every
            // later row and stays on the layout after this call until ComputeMetrics sets it
            // again.
            case 'M':
                UseFullBarHeight(layout);
                break;
            case 'S':
                this.UseShortBarHeight(layout);
                break;
            case 'T':
                graphics.FillRectangle(barBrush, barX, y + layout.AscenderHeight, layout.NarrowBarWidth, layout.BarHeight - layout.AscenderHeight - layout.AscenderHeight);
                cursor += layout.NarrowBarWidth;
                barX = cursor;
                break;
            }
        }
        if (barWidth > 0) {
            graphics.FillRectangle(barBrush, barX, y, barWidth, layout.BarHeight);
            barWidth = 0;
        }
        // y moves past the last row only when something advanced the cursor, so it then marks the
        // bottom of the bars for the text and the supplement.
        if (cursor != 0) {
            y += layout.BarHeight;
        }
        // The supplement starts one SupplementSpace gap after the last bar position.
        cursor += (int)layout.SupplementSpace;
        if (Source.Frame == BarcodeDashType.Bottom) {
            labelY = y + layout.TextMargin;
        }
        System.Drawing.PointF labelLocation = new System.Drawing.PointF(labelX, labelY);
        // DrawCaption's returned height is subtracted from the supplement bars' height.
        float captionHeight = this.DrawCaption(graphics, labelLocation, labelSize, y, textBrush, backBrush, layout, format);
        this.DrawSupplement(graphics, y, ref cursor, captionHeight, textBrush, barBrush, layout);
        barBrush.Dispose();
        backBrush.Dispose();
        textBrush.Dispose();
    }

    /// <summary>
    /// Restores the full bar height from the control, the same value WriteOutput sets.
    /// </summary>
    internal virtual void UseFullBarHeight(DerivedFieldDescriptor layout) {
        layout.BarHeight = (int)GraphicsUnitConverter.ToPixels(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
    }

    /// <summary>
    /// Short bars are one narrow width tall.
    /// </summary>
    internal virtual void UseShortBarHeight(DerivedFieldDescriptor layout) {
        layout.BarHeight = layout.NarrowBarWidth;
    }

    /// <summary>
    /// Draws the chosen barcode text in the rectangle measured by DrawSymbol unless the frame is
    /// None. It returns 0, so DrawSupplement takes nothing off its bar height for the caption.
    /// </summary>
    internal virtual float DrawCaption(System.Drawing.Graphics graphics, System.Drawing.PointF location, System.Drawing.SizeF size, int top, System.Drawing.Brush textBrush, System.Drawing.Brush backBrush, DerivedFieldDescriptor layout, System.Drawing.StringFormat format) {
        float offset = 0f;
        bool customText = SymbologyRules.SupportsDisplayText(Source.Symbology);
        string label = customText && text.Trim() != "" ? text : DisplayValue;
        if (Source.Frame != BarcodeDashType.None) {
            graphics.DrawString(label, Source.Font, textBrush, new System.Drawing.RectangleF(location.X, location.Y, size.Width, size.Height), format);
        }
        return offset;
    }

    /// <summary>
    /// Draws the supplement text at the top and its bars under it, starting at x and advancing x by
    /// one narrow width per pattern character, so the caller's cursor ends after the supplement.
    /// Only '1' draws a bar.
    /// </summary>
    private void DrawSupplement(System.Drawing.Graphics graphics, int bottom, ref int x, float captionHeight, System.Drawing.Brush textBrush, System.Drawing.Brush barBrush, DerivedFieldDescriptor layout) {
        if (!this.SupportsSupplement(Source.Symbology)) {
            return;
        }
        if (SecondaryText.Length < 2) {
            return;
        }
        System.Drawing.SizeF textSize = graphics.MeasureString(SecondaryText, Source.Font);
        // Bar height is bottom less the text height and the caption height, with a floor of 1
        // pixel. Bottom 60, text 14 and caption 0 give 46.
        float barHeight = bottom - textSize.Height - captionHeight;
        if (barHeight <= 0f) {
            barHeight = 1f;
        }
        if (Source.Frame != BarcodeDashType.None) {
            graphics.DrawString(SecondaryText, Source.Font, textBrush, x, 2f);
        }
        string bars = Body;
        for (int i = 0; i < bars.Length; i++) {
            if (bars[i] == '1') {
                graphics.FillRectangle(barBrush, x, (int)(textSize.Height + 2f), layout.NarrowBarWidth, (int)barHeight);
            }
            x = x + layout.NarrowBarWidth;
        }
    }

    /// <summary>
    /// Returns a new bitmap holding the image turned by angle degrees, sized to the rotated
    /// bounding box. The angle is first brought into range: −90 becomes 270, −450 becomes −90 and
    /// then 270, and 450 becomes 90.
    /// </summary>
    private static System.Drawing.Bitmap RotateImage(System.Drawing.Image image, float angle) {
        if (angle < 0f) {
            while (angle < -360f) {
                angle += 360f;
            }
            angle = 360f + angle;
        } else {
            while (angle > 360f) {
                angle -= 360f;
            }
        }
        if (image == null) {
            throw new System.ArgumentNullException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 19));
        }
        double width = image.Width;
        double height = image.Height;
        double radians = angle * 3.141592653589793 / 180d;
        while (radians < 0d) {
            radians += 6.283185307179586;
        }
        double bottomX, rightY, leftY, topX;
        // The bounding box comes from the projections of both sides. In the first and third
        // quarter turns the width side maps with cos and sin as they are, and in the other two the
        // roles swap. At 90 degrees the second case gives bottomX = height and leftY = width, so
        // the new bitmap is about height wide and width tall.
        if ((radians >= 0d && radians < 1.5707963267948966) || (radians >= 3.141592653589793 && radians < 4.71238898038469)) {
            bottomX = System.Math.Abs(System.Math.Cos(radians)) * width;
            rightY = System.Math.Abs(System.Math.Sin(radians)) * width;
            leftY = System.Math.Abs(System.Math.Cos(radians)) * height;
            topX = System.Math.Abs(System.Math.Sin(radians)) * height;
        } else {
            bottomX = System.Math.Abs(System.Math.Sin(radians)) * height;
            rightY = System.Math.Abs(System.Math.Cos(radians)) * height;
            leftY = System.Math.Abs(System.Math.Sin(radians)) * width;
            topX = System.Math.Abs(System.Math.Cos(radians)) * width;
        }
        int newWidth = (int)System.Math.Ceiling(bottomX + topX);
        int newHeight = (int)System.Math.Ceiling(leftY + rightY);
        System.Drawing.Bitmap result = new System.Drawing.Bitmap(newWidth, newHeight);
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result)) {
            System.Drawing.Point[] points;
            // DrawImage maps the image's upper-left, upper-right and lower-left corners to these
            // three points, with one set per quarter turn, which turns the image and fits it into
            // the new bitmap.
            if (radians >= 0d && radians < 1.5707963267948966) {
                points = new System.Drawing.Point[] {
                    new System.Drawing.Point((int)topX, 0),
                    new System.Drawing.Point(newWidth, (int)rightY),
                    new System.Drawing.Point(0, (int)leftY)
                };
            } else if (radians >= 1.5707963267948966 && radians < 3.141592653589793) {
                points = new System.Drawing.Point[] {
                    new System.Drawing.Point(newWidth, (int)rightY),
                    new System.Drawing.Point((int)bottomX, newHeight),
                    new System.Drawing.Point((int)topX, 0)
                };
            } else if (radians >= 3.141592653589793 && radians < 4.71238898038469) {
                points = new System.Drawing.Point[] {
                    new System.Drawing.Point((int)bottomX, newHeight),
                    new System.Drawing.Point(0, (int)leftY),
                    new System.Drawing.Point(newWidth, (int)rightY)
                };
            } else {
                points = new System.Drawing.Point[] {
                    new System.Drawing.Point(0, (int)leftY),
                    new System.Drawing.Point((int)topX, 0),
                    new System.Drawing.Point((int)bottomX, newHeight)
                };
            }
            graphics.DrawImage(image, points);
        }
        return result;
    }
}
