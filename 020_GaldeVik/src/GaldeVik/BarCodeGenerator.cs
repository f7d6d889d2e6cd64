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
        private BarcodeControl control;
        private IBarcodeSettings settings;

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

        public Image GenerateImage()
        {
            this.ApplySettings();
            return this.control.RenderBitmap();
        }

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
                    return CodeValue.EAN8;

                case BarCodeType.EAN13:
                    return CodeValue.EAN13;

                case BarCodeType.EAN128:
                    return CodeValue.EAN128;

                case BarCodeType.EAN14:
                    return CodeValue.EAN14;

                case BarCodeType.QRCode:
                    return CodeValue.QRCode;
            }
            return CodeValue.Codabar;
        }

        private void ApplySettings()
        {
            this.control.SetType(ToEncodeFormat(this.settings.Type));
            this.control.SetUnit(this.settings.Unit);
            this.control.SetTextRenderingHint(this.settings.TextRenderingHint);
            this.control.SetAutoResize(this.settings.AutoResize);
            this.control.SetBarHeight(this.settings.BarHeight);
            this.control.SetData(this.settings.Data);
            this.control.SetData2D(this.settings.Data2D);
            this.control.get_TopLabel().SetText(this.settings.TopText);
            this.control.get_TopLabel().SetFont(this.settings.TopTextFont);
            this.control.get_TopLabel().SetColor(this.settings.TopTextColor);
            this.control.get_TopLabel().SetVisible(this.settings.ShowTopText);
            this.control.get_TopLabel().SetAlignment(this.settings.TopTextAligment);
            this.control.SetRotate(this.settings.Rotate);
            this.control.get_Margins().SetLeft(this.settings.LeftMargin);
            this.control.get_Margins().SetRight(this.settings.RightMargin);
            this.control.get_Margins().SetTop(this.settings.TopMargin);
            this.control.get_Margins().SetBottom(this.settings.BottomMargin);
            this.control.SetTextMargin(this.settings.TextMargin);
            this.control.SetForeColor(this.settings.ForeColor);
            this.control.SetBackColor(this.settings.BackColor);
            if (this.settings.ShowText)
            {
                if (this.settings.ShowTextOnBottom)
                {
                    this.control.SetTextPosition(BarcodeDashType.Bottom);
                }
                else
                {
                    this.control.SetTextPosition(BarcodeDashType.Top);
                }
            }
            else
            {
                this.control.SetTextPosition(BarcodeDashType.None);
            }
            this.control.SetTextAlignment(this.settings.TextAlignment);
            this.control.SetTextFont(this.settings.TextFont);
            this.control.SetTextColor(this.settings.TextColor);
            this.control.SetChecksum((TokenKind)this.settings.UseChecksum);
            if (this.settings.UseAntiAlias)
            {
                this.control.SetDrawOption(DrawOption.AntiAlias);
            }
            this.control.SetImageHeight(this.settings.ImageHeight);
            this.control.SetImageWidth(this.settings.ImageWidth);
            this.control.SetColumnCount(this.settings.ColumnCount);
            this.control.SetRowCount(this.settings.RowCount);
            this.control.get_Resolution().SetDpiX(this.settings.DpiX);
            this.control.get_Resolution().SetDpiY(this.settings.DpiY);
            this.control.get_Resolution().SetResolutionType(this.settings.ResolutionType);
            this.control.SetShowCheckSumChar(this.settings.ShowCheckSumChar);
            this.control.SetCodabarStartChar(this.settings.CodabarStartChar);
            this.control.SetCodabarStopChar(this.settings.CodabarStopChar);
            this.control.SetSupData(this.settings.SupData);
            this.control.SetSupSpace(this.settings.SupSpace);
            this.control.SetWideNarrowRatio(this.settings.WideNarrowRatio);
            this.control.SetHasBorder(this.settings.HasBorder);
            this.control.SetBorderWidth(this.settings.BorderWidth);
            this.control.SetBorderColor(this.settings.BorderColor);
            this.control.SetBorderStyle((BorderStyle)this.settings.BorderDashStyle);
            this.control.SetX(this.settings.X);
            this.control.SetY(this.settings.Y);
            this.control.SetXYRatio(this.settings.XYRatio);
            this.control.SetCode128SetMode(this.settings.Code128SetMode);
            this.control.SetPdf417DataMode(this.settings.Pdf417DataMode);
            this.control.SetPdf417ECL(this.settings.Pdf417ECL);
            this.control.SetPdf417Truncated(this.settings.Pdf417Truncated);
            this.control.SetMacroFileIndex(this.settings.MacroFileIndex);
            this.control.SetMacroSegmentIndex(this.settings.MacroSegmentIndex);
            this.control.SetQRCodeDataMode(this.settings.QRCodeDataMode);
            this.control.SetQRCodeECL(this.settings.QRCodeECL);
        }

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
