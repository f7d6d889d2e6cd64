/*
 * Holds a band start, offset and a flag for ignoring table banding. The document-based constructor
 * derives the flag from the detected file format and the table's first row, leaving start at 0.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class TableBandInfo
{
	private readonly int start;

	private readonly int offset;

	private readonly bool ignoreBanding;

	internal int Start
	{
		get
		{
			return this.start;
		}
	}

	internal int Offset
	{
		get
		{
			return this.offset;
		}
	}

	internal bool IgnoreBanding
	{
		get
		{
			return this.ignoreBanding;
		}
	}

	internal TableBandInfo(int start, int offset, bool ignoreBanding)
	{
		this.start = start;
		this.offset = offset;
		this.ignoreBanding = ignoreBanding;
	}

	internal TableBandInfo(Document document, Table table)
	{
		this.ignoreBanding = false;
		FileFormat detectedFormatType = document.DetectedFormatType;
		// For Doc and Dot input, banding is ignored if sprᣅ.ᜀ reports so for the row's table
		// style, or if RowBands or ColumnBands is off; every other format ignores banding.
		if (detectedFormatType == FileFormat.Doc || detectedFormatType == FileFormat.Dot)
		{
			// Only the first row is consulted, so the table needs at least one row.
			RowFormat rowFormat = table.Rows[0].RowFormat;
			sprᤇ tableStyle = document.Styles.ᜀ(rowFormat.Istd, false) as sprᤇ;
			if (tableStyle != null)
			{
				this.ignoreBanding = this.ignoreBanding | sprᣅ.ᜀ(tableStyle);
			}
			TableStyleOptions tableOption = rowFormat.TableOption;
			this.ignoreBanding = this.ignoreBanding | ((tableOption & TableStyleOptions.RowBands) == 0 || (tableOption & TableStyleOptions.ColumnBands) == 0);
		}
		else
		{
			this.ignoreBanding = true;
		}
		this.offset = 0;
	}
}
