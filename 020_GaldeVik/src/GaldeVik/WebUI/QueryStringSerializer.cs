/*
 * Converts barcode settings to and from URL query-string form, so that a barcode's appearance can
 * be carried in a URL and rebuilt from it. ToQueryString always writes the image format, type,
 * data and text font keys. It writes most other properties only when they differ from a fixed
 * comparison value, and some only when a related flag is set. ParseQueryString starts from a new
 * BarcodeSettings and applies each recognised key it finds. Both methods share the short key
 * constants, which form the wire format between them, and any key that is unrecognised or fails to
 * parse is skipped, leaving that property at its constructed value.
 */
using System;
using System.Text;
using System.Web;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace GaldeVik.WebUI
{
    /// <summary>
    /// Serialize/deserialize barcode settings to/from QueryString
    /// </summary>
    public class QueryStringSerializer
    {
        /// <summary>
        /// ImageFormatKey is internal, unlike the other keys, so other code in the assembly can
        /// read it. ParseQueryString has no case for it, so the value ToQueryString writes under
        /// this key falls to the default branch there and is skipped.
        /// </summary>
        internal const string ImageFormatKey = "ifm";
        /// <summary>
        /// These string values are the parameter names that appear in generated URLs. Renaming one
        /// breaks links already produced under the old name, and both methods must use the same
        /// constant for a given property.
        /// </summary>
        private const string AutoResizeKey = "asz";
        private const string TypeKey = "tpe";
        private const string DataKey = "dat";
        private const string Data2DKey = "dat2";
        private const string TopTextKey = "ttx";
        private const string TopTextColorKey = "ttc";
        private const string TopTextFontKey = "ttf";
        private const string ShowTopTextKey = "stt";
        private const string UnitKey = "unt";
        private const string RotateKey = "rot";
        private const string BackColorKey = "bkr";
        private const string ForeColorKey = "fcr";
        private const string ShowTextKey = "stx";
        private const string ShowTextOnBottomKey = "stob";
        private const string TextColorKey = "tcr";
        private const string BarHeightKey = "bht";
        private const string TopMarginKey = "tmg";
        private const string BottomMarginKey = "bmg";
        private const string LeftMarginKey = "lmg";
        private const string RightMarginKey = "rmg";
        private const string TextMarginKey = "txmg";
        private const string TextFontKey = "tfn";
        private const string TextAlignmentKey = "tal";
        private const string UseChecksumKey = "uck";
        private const string UseAntiAliasKey = "uaa";
        private const string ImageHeightKey = "im";
        private const string ImageWidthKey = "iw";
        private const string ColumnCountKey = "cc";
        private const string RowCountKey = "rc";
        private const string DpiXKey = "dpix";
        private const string DpiYKey = "dpiy";
        private const string ResolutionTypeKey = "rst";
        private const string ShowCheckSumCharKey = "scsc";
        private const string CodabarStartCharKey = "cbsc";
        private const string CodabarStopCharKey = "cbpc";
        private const string SupDataKey = "supd";
        private const string SupSpaceKey = "sups";
        private const string WideNarrowRatioKey = "wnr";
        private const string HasBorderKey = "hbr";
        private const string BorderWidthKey = "bwd";
        private const string BorderColorKey = "bcr";
        private const string BorderDashStyleKey = "bds";
        /// <summary>
        /// The switch in ParseQueryString matches keys exactly and with case, so a parameter sent
        /// as "X" instead of "x" does not reach this case.
        /// </summary>
        private const string XKey = "x";
        private const string YKey = "y";
        private const string XYRatioKey = "xyr";
        private const string Code128SetModeKey = "c128m";
        private const string Pdf417DataModeKey = "pm";
        private const string Pdf417ECLKey = "pec";
        private const string Pdf417TruncatedKey = "ptc";
        private const string MacroFileIndexKey = "mfi";
        private const string MacroSegmentIndexKey = "msi";
        private const string QRCodeDataModeKey = "qrm";
        private const string QRCodeECLKey = "qrec";

        /// <summary>
        /// Create <see cref="IBarcodeSettings"/> from a query string.
        /// </summary>
        public static IBarcodeSettings ParseQueryString(NameValueCollection queryString)
        {
            // A null collection is rejected before any settings object is built.
            if (queryString == null) throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("蕖韄ꎠ㫺詾窻禂䊸掄㲔䚪⮴ⴔ", 0x10));
            // Both the type and the data keys must be present, but only their presence is checked.
            // An empty value such as "dat=" passes, because the indexer returns an empty string
            // rather than null. A present type value that fails to parse is swallowed later, and
            // Type then keeps its constructed value.
            if (queryString[TypeKey] == null || queryString[DataKey] == null) throw new ArgumentException(BarCodeHtmlHelper.DecodeString("藖頒ꑾ㽰詏窠禴䋲掀㷦䙂⯌Ⰾөⷊ鞺䉀ꏾ䙏㔱⎳殧䊹衻㽍᫿堏濎┯", 0x10));

            // The concrete BarcodeSettings is filled in and returned through the interface. Any
            // key absent from the query leaves that property at whatever the constructor set.
            BarcodeSettings settings = new BarcodeSettings();

            // Keys arrive as they were sent. A parameter with no name can appear as a null key,
            // which matches no case and goes to the default branch.
            foreach (string key in queryString.Keys)
            {
                // For a repeated key the indexer joins all values with commas, so "dat=1&dat=2"
                // yields "1,2". That string then reaches the setter as a single value.
                string value = queryString[key];
                // The try wraps one key at a time, so a bad value costs only that property and the
                // loop goes on to the next key.
                try
                {
                    // Comparison is exact and case-sensitive: "TPE" does not match TypeKey and is
                    // skipped through the default branch.
                    switch (key)
                    {
                        case TypeKey:
                            // Enum.Parse without the ignore-case flag accepts the exact member
                            // name, as written by the enum's ToString in ToQueryString, or a
                            // numeric string. A numeric string parses even when it names no
                            // defined member, while a wrongly cased name throws and is skipped.
                            settings.Type = (BarCodeType)Enum.Parse(typeof(BarCodeType), value);
                            break;
                        case DataKey:
                            settings.Data = value;
                            break;
                        case XKey:
                            // float.Parse uses the current culture, as does the float ToString in
                            // ToQueryString. A URL written under one culture's decimal separator
                            // may therefore fail under another; for example, "0,5" throws under an
                            // invariant-style culture and X keeps its constructed value.
                            settings.X = float.Parse(value);
                            break;
                        case YKey:
                            settings.Y = float.Parse(value);
                            break;
                        case ResolutionTypeKey:
                            settings.ResolutionType = (ResolutionType)Enum.Parse(typeof(ResolutionType), value);
                            break;
                        case XYRatioKey:
                            settings.XYRatio = float.Parse(value);
                            break;
                        case DpiXKey:
                            settings.DpiX = float.Parse(value);
                            break;
                        case DpiYKey:
                            settings.DpiY = float.Parse(value);
                            break;
                        case UnitKey:
                            // The unit travels by member name, for example "Pixel" becomes
                            // GraphicsUnit.Pixel. ToQueryString leaves this key out when the unit
                            // is Millimeter.
                            settings.Unit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), value);
                            break;
                        case BarHeightKey:
                            settings.BarHeight = float.Parse(value);
                            break;
                        case UseChecksumKey:
                            // UseChecksum holds a CheckSumMode enum value, not a bool, so it is
                            // parsed by name like the other enums.
                            settings.UseChecksum = (CheckSumMode)Enum.Parse(typeof(CheckSumMode), value);
                            break;
                        case ShowCheckSumCharKey:
                            // bool.Parse accepts "True" or "False" in any letter case, which
                            // matches bool.ToString output. Values such as "1" or "yes" throw and
                            // are skipped.
                            settings.ShowCheckSumChar = bool.Parse(value);
                            break;
                        case ForeColorKey:
                            // Colors travel as the signed 32-bit ARGB integer that ToArgb
                            // produces; opaque red, for example, is -65536. FromArgb rebuilds an
                            // unnamed color with the same components, so it does not compare equal
                            // to a named Color even when the components match.
                            settings.ForeColor = Color.FromArgb(int.Parse(value));
                            break;
                        case BackColorKey:
                            settings.BackColor = Color.FromArgb(int.Parse(value));
                            break;
                        case HasBorderKey:
                            settings.HasBorder = bool.Parse(value);
                            break;
                        case BorderColorKey:
                            settings.BorderColor = Color.FromArgb(int.Parse(value));
                            break;
                        case BorderWidthKey:
                            settings.BorderWidth = float.Parse(value);
                            break;
                        case BorderDashStyleKey:
                            settings.BorderDashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), value);
                            break;
                        case TextFontKey:
                            // FontConverter reads the string form that its ConvertTo produced in
                            // ToQueryString, such as a family name and a size. The result depends
                            // on the current culture, and any failure is caught and the font is
                            // skipped.
                            settings.TextFont = (Font)(new FontConverter().ConvertFrom(value));
                            break;
                        case TextColorKey:
                            settings.TextColor = Color.FromArgb(int.Parse(value));
                            break;
                        case ShowTextKey:
                            settings.ShowText = bool.Parse(value);
                            break;
                        case ShowTextOnBottomKey:
                            settings.ShowTextOnBottom = bool.Parse(value);
                            break;
                        case TextAlignmentKey:
                            settings.TextAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), value);
                            break;
                        case TextMarginKey:
                            settings.TextMargin = float.Parse(value);
                            break;
                        // Text values are stored as given. No URL decoding happens here, so the
                        // collection must already hold decoded values.
                        case TopTextKey:
                            settings.TopText = value;
                            break;
                        case TopTextColorKey:
                            settings.TopTextColor = Color.FromArgb(int.Parse(value));
                            break;
                        case TopTextFontKey:
                            settings.TopTextFont = (Font)(new FontConverter().ConvertFrom(value));
                            break;
                        case ShowTopTextKey:
                            settings.ShowTopText = bool.Parse(value);
                            break;
                        case Code128SetModeKey:
                            settings.Code128SetMode = (Code128SetMode)Enum.Parse(typeof(Code128SetMode), value);
                            break;
                        case CodabarStartCharKey:
                            settings.CodabarStartChar = (CodabarChar)Enum.Parse(typeof(CodabarChar), value);
                            break;
                        case CodabarStopCharKey:
                            settings.CodabarStopChar = (CodabarChar)Enum.Parse(typeof(CodabarChar), value);
                            break;
                        case QRCodeECLKey:
                            settings.QRCodeECL = (QRCodeECL)Enum.Parse(typeof(QRCodeECL), value);
                            break;
                        case QRCodeDataModeKey:
                            settings.QRCodeDataMode = (QRCodeDataMode)Enum.Parse(typeof(QRCodeDataMode), value);
                            break;
                        case Pdf417ECLKey:
                            settings.Pdf417ECL = (Pdf417ECL)Enum.Parse(typeof(Pdf417ECL), value);
                            break;
                        case Pdf417DataModeKey:
                            settings.Pdf417DataMode = (Pdf417DataMode)Enum.Parse(typeof(Pdf417DataMode), value);
                            break;
                        case Pdf417TruncatedKey:
                            settings.Pdf417Truncated = bool.Parse(value);
                            break;
                        case RowCountKey:
                            // int.Parse throws OverflowException for a value beyond the int range,
                            // such as "99999999999", and that key is then skipped like any other
                            // bad value.
                            settings.RowCount = int.Parse(value);
                            break;
                        case ColumnCountKey:
                            settings.ColumnCount = int.Parse(value);
                            break;
                        case MacroFileIndexKey:
                            // ToQueryString leaves this key out when the index is -1, so negative
                            // numbers are normal input here; int.Parse accepts a leading minus
                            // sign.
                            settings.MacroFileIndex = int.Parse(value);
                            break;
                        case MacroSegmentIndexKey:
                            settings.MacroSegmentIndex = int.Parse(value);
                            break;
                        case SupDataKey:
                            settings.SupData = value;
                            break;
                        case SupSpaceKey:
                            settings.SupSpace = float.Parse(value);
                            break;
                        case Data2DKey:
                            settings.Data2D = value;
                            break;
                        case LeftMarginKey:
                            settings.LeftMargin = float.Parse(value);
                            break;
                        case TopMarginKey:
                            settings.TopMargin = float.Parse(value);
                            break;
                        case RightMarginKey:
                            settings.RightMargin = float.Parse(value);
                            break;
                        case BottomMarginKey:
                            settings.BottomMargin = float.Parse(value);
                            break;
                        case ImageWidthKey:
                            settings.ImageWidth = float.Parse(value);
                            break;
                        case ImageHeightKey:
                            settings.ImageHeight = float.Parse(value);
                            break;
                        case RotateKey:
                            // Rotate is taken as a plain float with no range check, so any
                            // parseable angle is stored.
                            settings.Rotate = float.Parse(value);
                            break;
                        case WideNarrowRatioKey:
                            settings.WideNarrowRatio = float.Parse(value);
                            break;
                        case AutoResizeKey:
                            settings.AutoResize = bool.Parse(value);
                            break;
                        case UseAntiAliasKey:
                            settings.UseAntiAlias = bool.Parse(value);
                            break;
                        default:
                            // Unrecognised keys, including the image format key, throw here only
                            // so that the catch below skips them on the same path as a bad value.
                            throw new InvalidOperationException(BarCodeHtmlHelper.DecodeString("蔰䑙ꑽ㺤觮窺禽䊲掶㺡䚚⮦", 0x10));
                    }
                }
                catch
                {
                    // bad settings. will then use default settings
                    continue;
                }
            }

            // Whatever failed or was absent has kept its constructed value, so a settings object
            // is always returned once the two required keys are present.
            return settings;
        }

        /// <summary>
        /// Create query string from a <see cref="IBarcodeSettings"/>
        /// </summary>
        public static string ToQueryString(IBarcodeSettings settings)
        {
            // The query string is built in order, key by key, and has no leading character added.
            StringBuilder sb = new StringBuilder();
            // Settings must be a BarCodeControl: for any other implementation the as cast yields
            // null, and reading ImageFormat throws NullReferenceException. Each pair is written
            // with a decoded format string that takes the key and the encoded value, followed by a
            // decoded separator. These first three pairs use a different encoded pair of strings
            // from the later ones.
            sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朲飄鿪", 0xD), ImageFormatKey, ToQueryStringValue((settings as BarCodeControl).ImageFormat));
            sb.Append(BarCodeHtmlHelper.DecodeString("朑", 0xD));
            sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朲飄鿪", 0xD), TypeKey, ToQueryStringValue(settings.Type));
            sb.Append(BarCodeHtmlHelper.DecodeString("朑", 0xD));
            // Data is always written. ToQueryStringValue calls ToString on it, so a null Data
            // throws here.
            sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朲飄鿪", 0xD), DataKey, ToQueryStringValue(settings.Data));
            sb.Append(BarCodeHtmlHelper.DecodeString("朑", 0xD));

            // From here on, a key is written only when its value differs from a fixed comparison
            // value. The parser restores an omitted value only if the BarcodeSettings constructor
            // sets that same value. AutoResize, for instance, is written only when it is false.
            if (!settings.AutoResize)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), AutoResizeKey, ToQueryStringValue(settings.AutoResize));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Unit is omitted when it is Millimeter; any other unit is written by its member name.
            if (settings.Unit != GraphicsUnit.Millimeter)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), UnitKey, ToQueryStringValue(settings.Unit));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // The != comparison is against string.Empty only, so a null Data2D counts as different
            // and reaches ToQueryStringValue, where calling ToString on it throws.
            if (settings.Data2D != string.Empty)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), Data2DKey, ToQueryStringValue(settings.Data2D));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.TextColor != BarcodeDefaults.ForeColor)
            {
                // Colors are written as ToArgb integers, for example -16777216 for opaque black,
                // which is the form Color.FromArgb(int) reads in ParseQueryString.
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TextColorKey, ToQueryStringValue(settings.TextColor.ToArgb()));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // The top-text keys in this block are written only while ShowTopText is true. Top
            // text, color or font set while the flag is off do not survive the round trip,
            // although the parser would accept them on their own.
            if (settings.ShowTopText)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ShowTopTextKey, ToQueryStringValue(settings.ShowTopText));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                if (settings.TopText != string.Empty)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TopTextKey, ToQueryStringValue(settings.TopText));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
                // Top text color is compared with the named Color.Black. An unnamed color with
                // black's components, as FromArgb produces after a parse, is unequal to it and so
                // is written.
                if (settings.TopTextColor != Color.Black)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TopTextColorKey, ToQueryStringValue(settings.TopTextColor.ToArgb()));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
                if (settings.TopTextFont != null)
                {
                    // The top text font becomes a string through FontConverter and is then
                    // URL-encoded, because that string contains spaces and separator characters.
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TopTextFontKey, ToQueryStringValue(new FontConverter().ConvertTo(settings.TopTextFont, typeof(string))));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
            }
            // The comparison is exact, so any nonzero angle is written, for example 90 or 0.001.
            if (settings.Rotate != 0f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), RotateKey, ToQueryStringValue(settings.Rotate));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.BackColor != BarcodeDefaults.BackColor)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), BackColorKey, ToQueryStringValue(settings.BackColor.ToArgb()));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.ForeColor != BarcodeDefaults.BorderColor)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ForeColorKey, ToQueryStringValue(settings.ForeColor.ToArgb()));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (!settings.ShowText)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ShowTextKey, ToQueryStringValue(settings.ShowText));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.ShowTextOnBottom)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ShowTextOnBottomKey, ToQueryStringValue(settings.ShowTextOnBottom));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Float equality is exact, so a bar height of 15.0001 is written while exactly 15 is
            // omitted.
            if (settings.BarHeight != 15f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), BarHeightKey, ToQueryStringValue(settings.BarHeight));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Top margin and text margin are omitted at 1 and left margin at 4. Right and bottom
            // margins have no branch here, so they are never written.
            if (settings.TopMargin != 1f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TopMarginKey, ToQueryStringValue(settings.TopMargin));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.LeftMargin != 4f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), LeftMarginKey, ToQueryStringValue(settings.LeftMargin));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.TextMargin != 1f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TextMarginKey, ToQueryStringValue(settings.TextMargin));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Alignment is omitted when Center and otherwise written by name, for example "Near".
            if (settings.TextAlignment != StringAlignment.Center)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TextAlignmentKey, ToQueryStringValue(settings.TextAlignment));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.UseChecksum != CheckSumMode.Auto)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), UseChecksumKey, ToQueryStringValue(settings.UseChecksum));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.UseAntiAlias != false)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), UseAntiAliasKey, ToQueryStringValue(settings.UseAntiAlias));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Column and row counts are omitted when they are zero, so any nonzero count,
            // including a negative one, is written.
            if (settings.ColumnCount != 0)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ColumnCountKey, ToQueryStringValue(settings.ColumnCount));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.RowCount != 0)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), RowCountKey, ToQueryStringValue(settings.RowCount));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Both DPI values are compared with 96 separately, so a setting of 300 by 96 writes
            // only the dpix key.
            if (settings.DpiX != 96f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), DpiXKey, ToQueryStringValue(settings.DpiX));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.DpiY != 96f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), DpiYKey, ToQueryStringValue(settings.DpiY));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // ShowCheckSumChar, like ShowTextOnBottom and Pdf417Truncated, is written only when
            // true.
            if (settings.ShowCheckSumChar)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ShowCheckSumCharKey, ToQueryStringValue(settings.ShowCheckSumChar));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Start and stop characters are each omitted when they equal CodabarChar.A and are
            // otherwise written by member name.
            if (settings.CodabarStartChar != CodabarChar.A)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), CodabarStartCharKey, ToQueryStringValue(settings.CodabarStartChar));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.CodabarStopChar != CodabarChar.A)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), CodabarStopCharKey, ToQueryStringValue(settings.CodabarStopChar));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // SupSpace is written only together with non-empty SupData. A null SupData counts as
            // non-empty here and throws in ToQueryStringValue.
            if (settings.SupData != string.Empty)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), SupDataKey, ToQueryStringValue(settings.SupData));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                if (settings.SupSpace != 4f)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), SupSpaceKey, ToQueryStringValue(settings.SupSpace));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
            }
            // Only a positive ratio is written, so zero or a negative value is left out.
            if (settings.WideNarrowRatio > 0f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), WideNarrowRatioKey, ToQueryStringValue(settings.WideNarrowRatio));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // Border width, color and dash style are written only while HasBorder is true. A width
            // of exactly 0.6, a color equal to BarcodeDefaults.BarColor or a Solid dash style is
            // each omitted within the block.
            if (settings.HasBorder)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), HasBorderKey, ToQueryStringValue(settings.HasBorder));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                if (settings.BorderWidth != 0.6f)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), BorderWidthKey, ToQueryStringValue(settings.BorderWidth));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
                if (settings.BorderColor != BarcodeDefaults.BarColor)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), BorderColorKey, ToQueryStringValue(settings.BorderColor.ToArgb()));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
                if (settings.BorderDashStyle != DashStyle.Solid)
                {
                    sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), BorderDashStyleKey, ToQueryStringValue(settings.BorderDashStyle));
                    sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
                }
            }
            // Image width is omitted at exactly 120 and image height at exactly 30.
            if (settings.ImageWidth != 120f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ImageWidthKey, ToQueryStringValue(settings.ImageWidth));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.ImageHeight != 30f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), ImageHeightKey, ToQueryStringValue(settings.ImageHeight));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // X and Y are each compared with 96, and XYRatio with 0, so each is written on its
            // own.
            if (settings.X != 96f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), XKey, ToQueryStringValue(settings.X));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.Y != 96f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), YKey, ToQueryStringValue(settings.Y));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.XYRatio != 0f)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), XYRatioKey, ToQueryStringValue(settings.XYRatio));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.Code128SetMode != Code128SetMode.Auto)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), Code128SetModeKey, ToQueryStringValue(settings.Code128SetMode));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.Pdf417DataMode != Pdf417DataMode.Auto)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), Pdf417DataModeKey, ToQueryStringValue(settings.Pdf417DataMode));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // The Pdf417 error correction level is omitted at Level0 and the data mode at Auto.
            if (settings.Pdf417ECL != Pdf417ECL.Level0)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), Pdf417ECLKey, ToQueryStringValue(settings.Pdf417ECL));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.Pdf417Truncated)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), Pdf417TruncatedKey, ToQueryStringValue(settings.Pdf417Truncated));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // MacroFileIndex is omitted at -1 and MacroSegmentIndex at 0, so a segment index of 0
            // with a file index of 5 writes only the mfi key.
            if (settings.MacroFileIndex != -1)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), MacroFileIndexKey, ToQueryStringValue(settings.MacroFileIndex));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.MacroSegmentIndex != 0)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), MacroSegmentIndexKey, ToQueryStringValue(settings.MacroSegmentIndex));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            if (settings.QRCodeDataMode != QRCodeDataMode.Auto)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), QRCodeDataModeKey, ToQueryStringValue(settings.QRCodeDataMode));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // The QR error correction level is omitted at L and the QR data mode at Auto.
            if (settings.QRCodeECL != QRCodeECL.L)
            {
                sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), QRCodeECLKey, ToQueryStringValue(settings.QRCodeECL));
                sb.Append(BarCodeHtmlHelper.DecodeString("朡", 0xD));
            }
            // TextFont is always written and is last, with nothing appended after it, while every
            // earlier pair is followed by a separator.
            sb.AppendFormat(BarCodeHtmlHelper.DecodeString("朜正門", 0xD), TextFontKey, ToQueryStringValue(new FontConverter().ConvertTo(settings.TextFont, typeof(string))));
            return sb.ToString();
        }

        /// <summary>
        /// Calls ToString on the value and then HttpUtility.UrlEncode on the result. Spaces become
        /// '+' and reserved characters are percent-encoded, so "AB 12&amp;" becomes "AB+12%26".
        /// Enums come out as member names and floats in current-culture form, and a null value
        /// throws NullReferenceException from ToString.
        /// </summary>
        private static string ToQueryStringValue(object value)
        {
            return HttpUtility.UrlEncode(value.ToString());
        }
    }
}
