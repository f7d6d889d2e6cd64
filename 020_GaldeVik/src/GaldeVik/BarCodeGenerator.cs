/*
 * Turns an IBarcodeSettings object into a rendered barcode image by copying its values onto a
 * BarcodeControl and asking that control to draw a bitmap. The constructor stores the settings and
 * creates one control. Each GenerateImage call first runs ApplySettings, which maps the barcode
 * type through ToEncodeFormat and assigns the other values one property at a time, and then
 * renders. The same control is kept between calls, so a property that is written only under some
 * condition can keep a value from an earlier call. CopySettings is a separate static helper that
 * moves values from one settings object to another.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using GaldeVik.WebUI;
namespace GaldeVik
{
    [Serializable]
    public sealed class BarCodeGenerator
    {
        /// <summary>
        /// Created once in the constructor and reused by every GenerateImage call; ApplySettings
        /// overwrites most of its properties before each render.
        /// </summary>
        private BarcodeControl control;
        /// <summary>
        /// Kept for the generator's whole lifetime and read again on every GenerateImage call; the
        /// constructor ensures it is never null.
        /// </summary>
        private IBarcodeSettings settings;

        /// <summary>
        /// A null settings argument throws ArgumentNullException before any control is created, so
        /// a constructed generator always has settings to read.
        /// </summary>
        public BarCodeGenerator(IBarcodeSettings settings)
        {
            int num = 0x12;
            if (settings == null)
            {
                throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("", num));
            }
            this.control = new BarcodeControl();
            this.settings = settings;
        }

        /// <summary>
        /// Settings are applied before each render, so the image reflects what the settings object
        /// holds at the time of this call rather than at construction.
        /// </summary>
        public Image GenerateImage()
        {
            this.ApplySettings();
            return this.control.RenderBitmap();
        }

        /// <summary>
        /// Translates the public barcode type into the control's symbology value one case at a
        /// time. A BarCodeType value with no case here falls through to Codabar instead of
        /// throwing, unlike the scanner's mapping, which throws.
        /// </summary>
        internal static CodeValue ToEncodeFormat(BarCodeType type)
        {
            switch (type)
            {
                case BarCodeType.Codabar:
                    return CodeValue.Codabar;

                case BarCodeType.Code11:
                    return CodeValue.Code11;

                case BarCodeType.Code25:
                    return CodeValue.Code25;

                case BarCodeType.Interleaved25:
                    return CodeValue.Interleaved25;

                case BarCodeType.Code39:
                    return CodeValue.Code39;

                case BarCodeType.Code39Extended:
                    return CodeValue.Code39Extended;

                case BarCodeType.Code93:
                    return CodeValue.Code93;

                case BarCodeType.Code93Extended:
                    return CodeValue.Code93Extended;

                case BarCodeType.Code128:
                    return CodeValue.Code128;

                case BarCodeType.EAN8:
                    return CodeValue.Ean8;

                case BarCodeType.EAN13:
                    return CodeValue.Ean13;

                case BarCodeType.EAN128:
                    return CodeValue.Ean128;

                case BarCodeType.EAN14:
                    return CodeValue.Ean14;

                case BarCodeType.QRCode:
                    return CodeValue.QrCode;
            }
            // Fallback for unmatched types: the image is rendered as Codabar rather than the call
            // failing.
            return CodeValue.Codabar;
        }

        /// <summary>
        /// Copies settings onto the control one property at a time. The pairing written here, not
        /// the similarity of property names, decides which setting drives which control property.
        /// For example, AutoResize sets ShowLabel, BarHeight sets QuietZoneTop, and Data2D sets
        /// DisplayText.
        /// </summary>
        private void ApplySettings()
        {
            // Symbology comes from ToEncodeFormat, so an unmapped type silently becomes Codabar at
            // this point.
            this.control.Symbology = ToEncodeFormat(this.settings.Type);
            this.control.Unit = this.settings.Unit;
            this.control.TextRenderingHint = this.settings.TextRenderingHint;
            this.control.ShowLabel = this.settings.AutoResize;
            this.control.QuietZoneTop = this.settings.BarHeight;
            this.control.CodeText = this.settings.Data;
            this.control.DisplayText = this.settings.Data2D;
            this.control.TopLabel.Text = this.settings.TopText;
            this.control.TopLabel.TextFont = this.settings.TopTextFont;
            this.control.TopLabel.TextColor = this.settings.TopTextColor;
            this.control.TopLabel.ShowText = this.settings.ShowTopText;
            this.control.TopLabel.Alignment = this.settings.TopTextAligment;
            this.control.Rotation = this.settings.Rotate;
            this.control.Margins.Left = this.settings.LeftMargin;
            this.control.Margins.Right = this.settings.RightMargin;
            this.control.Margins.Top = this.settings.TopMargin;
            this.control.Margins.Bottom = this.settings.BottomMargin;
            this.control.TextSpacing = this.settings.TextMargin;
            this.control.ForeColor = this.settings.ForeColor;
            this.control.BackColor = this.settings.BackColor;
            // Frame is chosen from two flags. If ShowText is false, the result is None whatever
            // ShowTextOnBottom says. If ShowText is true, ShowTextOnBottom true gives Bottom and
            // ShowTextOnBottom false gives Top.
            if (this.settings.ShowText)
            {
                if (this.settings.ShowTextOnBottom)
                {
                    this.control.Frame = BarcodeDashType.Bottom;
                }
                else
                {
                    this.control.Frame = BarcodeDashType.Top;
                }
            }
            else
            {
                this.control.Frame = BarcodeDashType.None;
            }
            this.control.TextAlignment = this.settings.TextAlignment;
            this.control.Font = this.settings.TextFont;
            this.control.TextColor = this.settings.TextColor;
            // The cast keeps the numeric value of UseChecksum, so the TokenKind chosen is
            // whichever member has that same number.
            this.control.TokenKind = (TokenKind)this.settings.UseChecksum;
            // Only the true case writes DrawOption. When UseAntiAlias is false, the control keeps
            // its existing DrawOption, which on this reused control is whatever an earlier call
            // left there.
            if (this.settings.UseAntiAlias)
            {
                this.control.DrawOption = DrawOption.AntiAlias;
            }
            // Image size, grid counts and resolution are copied straight across with no range
            // checks in this method, so any validation of these values happens elsewhere.
            this.control.Height = this.settings.ImageHeight;
            this.control.Width = this.settings.ImageWidth;
            this.control.Columns = this.settings.ColumnCount;
            this.control.Rows = this.settings.RowCount;
            this.control.Resolution.Width = this.settings.DpiX;
            this.control.Resolution.Height = this.settings.DpiY;
            this.control.Resolution.Resolution = this.settings.ResolutionType;
            this.control.HumanReadable = this.settings.ShowCheckSumChar;
            this.control.StartChar = this.settings.CodabarStartChar;
            this.control.StopChar = this.settings.CodabarStopChar;
            this.control.SupplementText = this.settings.SupData;
            this.control.BorderPadding = this.settings.SupSpace;
            this.control.WideNarrowRatio = this.settings.WideNarrowRatio;
            this.control.ShowBorder = this.settings.HasBorder;
            this.control.BorderWidth = this.settings.BorderWidth;
            this.control.BorderColor = this.settings.BorderColor;
            // This is the same numeric cast as for TokenKind: the BorderStyle member picked is the
            // one whose value equals BorderDashStyle's.
            this.control.BorderStyle = (BorderStyle)this.settings.BorderDashStyle;
            // As assigned here, X drives the narrow bar width, Y drives QuietZoneLeft, and XYRatio
            // drives Dpi.
            this.control.NarrowBarWidth = this.settings.X;
            this.control.QuietZoneLeft = this.settings.Y;
            this.control.Dpi = this.settings.XYRatio;
            this.control.Code128SetMode = this.settings.Code128SetMode;
            this.control.Pdf417DataMode = this.settings.Pdf417DataMode;
            this.control.Pdf417ECL = this.settings.Pdf417ECL;
            this.control.Pdf417Truncated = this.settings.Pdf417Truncated;
            this.control.MacroFileIndex = this.settings.MacroFileIndex;
            this.control.MacroSegmentIndex = this.settings.MacroSegmentIndex;
            this.control.QrMode = this.settings.QRCodeDataMode;
            this.control.QRCodeECL = this.settings.QRCodeECL;
        }

        /// <summary>
        /// Assigns each listed property of the second argument onto the first, so the first
        /// argument is the one that changes. Type and TopTextAligment are not in the list, so they
        /// keep their prior values on the first argument. A null for either argument throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        public static void CopySettings(IBarcodeSettings srcSetting, IBarcodeSettings settingsCopyTo)
        {
            srcSetting.Unit = settingsCopyTo.Unit;
            srcSetting.TextRenderingHint = settingsCopyTo.TextRenderingHint;
            srcSetting.AutoResize = settingsCopyTo.AutoResize;
            srcSetting.BarHeight = settingsCopyTo.BarHeight;
            srcSetting.Data = settingsCopyTo.Data;
            srcSetting.Data2D = settingsCopyTo.Data2D;
            srcSetting.TopText = settingsCopyTo.TopText;
            srcSetting.TopTextFont = settingsCopyTo.TopTextFont;
            srcSetting.TopTextColor = settingsCopyTo.TopTextColor;
            srcSetting.ShowTopText = settingsCopyTo.ShowTopText;
            srcSetting.Rotate = settingsCopyTo.Rotate;
            srcSetting.LeftMargin = settingsCopyTo.LeftMargin;
            srcSetting.RightMargin = settingsCopyTo.RightMargin;
            srcSetting.TopMargin = settingsCopyTo.TopMargin;
            srcSetting.BottomMargin = settingsCopyTo.BottomMargin;
            srcSetting.TextMargin = settingsCopyTo.TextMargin;
            srcSetting.ForeColor = settingsCopyTo.ForeColor;
            srcSetting.BackColor = settingsCopyTo.BackColor;
            srcSetting.ShowText = settingsCopyTo.ShowText;
            srcSetting.ShowTextOnBottom = settingsCopyTo.ShowTextOnBottom;
            srcSetting.TextAlignment = settingsCopyTo.TextAlignment;
            srcSetting.TextFont = settingsCopyTo.TextFont;
            srcSetting.TextColor = settingsCopyTo.TextColor;
            srcSetting.UseChecksum = settingsCopyTo.UseChecksum;
            srcSetting.UseAntiAlias = settingsCopyTo.UseAntiAlias;
            srcSetting.ImageHeight = settingsCopyTo.ImageHeight;
            srcSetting.ImageWidth = settingsCopyTo.ImageWidth;
            srcSetting.ColumnCount = settingsCopyTo.ColumnCount;
            srcSetting.RowCount = settingsCopyTo.RowCount;
            srcSetting.DpiX = settingsCopyTo.DpiX;
            srcSetting.DpiY = settingsCopyTo.DpiY;
            srcSetting.ResolutionType = settingsCopyTo.ResolutionType;
            srcSetting.ShowCheckSumChar = settingsCopyTo.ShowCheckSumChar;
            srcSetting.CodabarStartChar = settingsCopyTo.CodabarStartChar;
            srcSetting.CodabarStopChar = settingsCopyTo.CodabarStopChar;
            srcSetting.SupData = settingsCopyTo.SupData;
            srcSetting.SupSpace = settingsCopyTo.SupSpace;
            srcSetting.WideNarrowRatio = settingsCopyTo.WideNarrowRatio;
            srcSetting.HasBorder = settingsCopyTo.HasBorder;
            srcSetting.BorderWidth = settingsCopyTo.BorderWidth;
            srcSetting.BorderColor = settingsCopyTo.BorderColor;
            srcSetting.BorderDashStyle = settingsCopyTo.BorderDashStyle;
            srcSetting.X = settingsCopyTo.X;
            srcSetting.Y = settingsCopyTo.Y;
            srcSetting.XYRatio = settingsCopyTo.XYRatio;
            srcSetting.Code128SetMode = settingsCopyTo.Code128SetMode;
            srcSetting.Pdf417DataMode = settingsCopyTo.Pdf417DataMode;
            srcSetting.Pdf417ECL = settingsCopyTo.Pdf417ECL;
            srcSetting.Pdf417Truncated = settingsCopyTo.Pdf417Truncated;
            srcSetting.MacroFileIndex = settingsCopyTo.MacroFileIndex;
            srcSetting.MacroSegmentIndex = settingsCopyTo.MacroSegmentIndex;
            srcSetting.QRCodeDataMode = settingsCopyTo.QRCodeDataMode;
            srcSetting.QRCodeECL = settingsCopyTo.QRCodeECL;
        }
    }
}
