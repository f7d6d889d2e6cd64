using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class CsvOptions : ConfigBase
{
	private string delimiterText;

#if MELLARIO_CSVQUOTE_UNUSED // the quote mode: read or set by no file (IsQuoted/QuoteMode below); its kind SortKey2 is held nowhere
	private SortKey2 quoteMode;
#endif

	private Encoding encoding = Encoding.Default;

	internal bool UseDefaultEncoding = true;

	public CsvOptions()
	{
		base.Context = BuiltinFormat.Csv;
		delimiterText = RecordTableEnumerator.b("\u00a7\u0016\u00b1R\u001eï¿½jï¿½ï¿½ï¿½!_ï¿½", 18);
	}

	public CsvOptions(BuiltinFormat A_0)
	{
		base.Context = A_0;
		switch (A_0)
		{
		case BuiltinFormat.Text:
			base.Context = BuiltinFormat.Csv;
			delimiterText = RecordTableEnumerator.b("~", 3);
			break;
		case BuiltinFormat.Csv:
		case BuiltinFormat.DelimitedText:
			delimiterText = RecordTableEnumerator.b("~", 3);
			break;
		}
	}

	internal CsvOptions(BuiltinFormat A_0, ConfigBase A_1)
	{
		base.Context = A_0;
		switch (A_0)
		{
		case BuiltinFormat.Csv:
			delimiterText = RecordTableEnumerator.b("~", 12);
			break;
		case BuiltinFormat.Text:
			base.Context = BuiltinFormat.Csv;
			delimiterText = RecordTableEnumerator.b("~", 12);
			break;
		default:
			if (A_0 == BuiltinFormat.DelimitedText)
			{
				delimiterText = RecordTableEnumerator.b("~", 12);
			}
			break;
		}
		CopyFrom(A_1);
	}

	public char Delimiter()
	{
		if (delimiterText == null || delimiterText.Length < 1)
		{
			return ',';
		}
		return delimiterText[0];
	}

	public void Delimiter(char A_0)
	{
		delimiterText = A_0.ToString();
	}

	public string DelimiterText()
	{
		return delimiterText;
	}

	public void DelimiterText(string A_0)
	{
		delimiterText = A_0;
	}

	internal bool IsSingleCharDelimiter()
	{
		if (delimiterText != null)
		{
			return delimiterText.Length == 1;
		}
		return false;
	}

	internal Encoding TextEncoding()
	{
		return encoding;
	}

	internal void TextEncoding(Encoding A_0)
	{
		encoding = A_0;
		UseDefaultEncoding = false;
	}

	internal static CsvOptions Create(WorkbookOptions2 A_0, BuiltinFormat A_1, ConfigBase A_2)
	{
		CsvOptions csvOptions = null;
		if (A_2 is CsvOptions)
		{
			csvOptions = (CsvOptions)A_2;
		}
		else
		{
			csvOptions = new CsvOptions(A_1, A_2);
		}
		if (!A_0.IsEncodingDefault)
		{
			csvOptions.TextEncoding(A_0.TextEncoding());
		}
		return csvOptions;
	}

#if MELLARIO_CSVQUOTE_UNUSED
	public bool IsQuoted()
	{
		return quoteMode == SortKey2.Quoted;
	}

	public void IsQuoted(bool A_0)
	{
		quoteMode = ((!A_0) ? SortKey2.None : SortKey2.Quoted);
	}

	public SortKey2 QuoteMode()
	{
		return quoteMode;
	}

	public void QuoteMode(SortKey2 A_0)
	{
		quoteMode = A_0;
	}
#endif
}
