/*
 * Holds a row band count, a column band count and a banding flag for a table. The three-argument
 * constructor stores the values it is given. The document constructor decides only the flag and
 * leaves both counts at zero.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class TableBandingState
{
	private readonly int rowBandCount;

	private readonly int columnBandCount;

	private readonly bool hasBanding;

	internal TableBandingState(int rowBands, int columnBands, bool banding)
	{
		rowBandCount = rowBands;
		columnBandCount = columnBands;
		hasBanding = banding;
	}

	internal TableBandingState(WelriTec.Document document, Table table)
	{
		hasBanding = false;
		// For Doc or Dot sources the first row decides, so the table must have at least one row.
		// Banding is set when its conditional style reports banding, or when either the row-band
		// or the column-band option bit is clear. For example, RowBands set with ColumnBands clear
		// gives true. Every other format counts as banded.
		if (document.DetectedFormatType == WelriTec.FileFormat.Doc || document.DetectedFormatType == WelriTec.FileFormat.Dot)
		{
			RowFormat rowFormat = table.Rows[0].RowFormat;
			ConditionalStyle style = document.Styles.FindByIstd(rowFormat.Istd, false) as ConditionalStyle;
			if (style != null)
			{
				hasBanding |= ConditionalStyleInspector.HasBanding(style);
			}
			TableStyleOptions options = rowFormat.TableOption;
			bool banded = (options & TableStyleOptions.RowBands) == 0 || (options & TableStyleOptions.ColumnBands) == 0;
			hasBanding |= banded;
		}
		else
		{
			hasBanding = true;
		}
		columnBandCount = 0;
	}

	internal int RowBandCount
	{
		get
		{
			return rowBandCount;
		}
	}

	internal int ColumnBandCount
	{
		get
		{
			return columnBandCount;
		}
	}

	internal bool HasBanding
	{
		get
		{
			return hasBanding;
		}
	}
}
