/*
 * Supplies fallback settings for barcode rendering as compile-time constants: sample text, 96 DPI
 * on both axes, a 120 by 30 size beside a millimeter unit, spacing values, and starting modes for
 * Codabar, Code 128, PDF417 and QR encoding. Colors cannot be constants, so four public static
 * fields hold them and the static constructor fills them. Those fields are writable, so an
 * assignment anywhere changes the value every later reader sees.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GaldeVik;

internal class BarcodeDefaults
{
	internal const string DefaultText = "12345";

	internal const StringAlignment DefaultAlignment = StringAlignment.Center;

	internal const float DefaultDpiX = 96f;

	internal const float DefaultDpiY = 96f;

	internal const float DefaultFontSize = 15f;

	internal const float DefaultMargin = 4f;

	internal const float DefaultWidth = 120f;

	internal const float DefaultHeight = 30f;

	internal const GraphicsUnit DefaultUnit = GraphicsUnit.Millimeter;

	internal const BarcodeDashType DefaultDashType = BarcodeDashType.Solid;

	internal const BarcodeLineType DefaultLineType = BarcodeLineType.Full;

	internal const float DefaultOffset = 0f;

	internal const float DefaultResolution = 96f;

	internal const float DefaultBarWidth = 0.6f;

	internal const bool DefaultShowText = false;

	internal const DashStyle DefaultBorderStyle = DashStyle.Solid;

	internal const CodabarChar DefaultCodabarStart = CodabarChar.A;

	internal const Code128SetMode DefaultCode128Mode = Code128SetMode.Auto;

	internal const CheckSumMode DefaultChecksumMode = CheckSumMode.Auto;

	internal const float DefaultRotation = 0f;

	internal const int DefaultQuietZone = 0;

	internal const int DefaultStartOffset = 0;

	internal const BarcodeMode DefaultMode = BarcodeMode.Normal;

	internal const Pdf417DataMode DefaultPdf417DataMode = Pdf417DataMode.Auto;

	internal const float DefaultScaleX = 1f;

	internal const float DefaultScaleY = 4f;

	internal const float DefaultPadding = 4f;

	internal const float DefaultSpacing = 4f;

	internal const float DefaultLineWidth = 1f;

	internal const Pdf417ECL DefaultPdf417Ecl = Pdf417ECL.Level0;

	internal const QRCodeDataMode DefaultQrDataMode = QRCodeDataMode.Auto;

	internal const QRCodeECL DefaultQrEcl = QRCodeECL.L;

	internal const BarKind DefaultSymbology = BarKind.Start2;

	/// <summary>
	/// Color is a struct with no constant form, so it is a static field rather than a const.
	/// </summary>
	public static Color ForeColor;

	public static Color BarColor;

	public static Color BorderColor;

	public static Color BackColor;

	public BarcodeDefaults()
	{
	}

	/// <summary>
	/// Runs once, before the first access to a static field or the first instance; reading only the
	/// const members does not trigger it, because their values are built into the calling code.
	/// </summary>
	static BarcodeDefaults()
	{
		ForeColor = Color.Black;
		BarColor = Color.Black;
		BorderColor = Color.Black;
		BackColor = Color.White;
	}
}
