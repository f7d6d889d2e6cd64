/*
 * Formats values into styled text runs with a culture-specific formatter and a current font that
 * serves as the source of a shared format context. The culture is fixed in the constructor.
 * SetFont replaces the font holder, while BuildStyledRun changes the existing holder, so its font
 * and size remain in effect for later BuildRun calls.
 */
using MellaRio.Core.Converter.Spreadsheet.XLS.FileFormat;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Core.Converter.Office.DrawingML;
using MellaRio.Core.Converter.Official;
using MellaRio.Core.Converter.Office.OMath;
using MellaRio.Core.Converter.Spreadsheet.XLS;
using MellaRio.Core.Converter.Office.Chart;
using MellaRio.Core.Converter.Office.Common;
using MellaRio.Core.Converter.Spreadsheet.XLS.Record;
using MellaRio.Core.Converter.Office.CtrlProp;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Office.Security;
using MellaRio.Core.Converter.Office.DrawingML.Diagram;
using MellaRio.Core.Converter.Spreadsheet.NonStandard;

internal partial class FontRunBuilder
{
	private LocaleFormatter formatter;

	private FormatContext2 context = new FormatContext2();

	public FontRunBuilder(CultureCode culture, string fontName, int fontSize, FontStyle fontStyle)
	{
		formatter = new LocaleFormatter(culture);
		SetFont(fontName, fontSize, fontStyle);
	}

	public void SetFont(string fontName, int fontSize, FontStyle fontStyle)
	{
		currentFont = new StyledFontHolder(fontName, fontSize, fontStyle, false);
		context.SetSource((SearchBase)currentFont);
	}

	/// <summary>
	/// LookupCached picks a formatter for the format string, with useCache passed through, and that
	/// formatter renders the value against the shared context.
	/// </summary>
	public StyledText BuildRun(object value, string format, bool useCache)
	{
		return formatter.LookupCached(format, useCache).Run(context, value);
	}

	public StyledText BuildStyledRun(object value, string format, string fontName, int fontSize, FontStyle fontStyle, double size, bool useCache)
	{
		currentFont.SetFont(fontName, fontSize, fontStyle);
		currentFont.SetSize(size);
		return formatter.LookupCached(format, useCache).Run(context, value);
	}
}
