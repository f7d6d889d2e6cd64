/*
 * Holds table banding settings, either given directly or derived from a document and a table. For
 * documents detected as Doc or Dot, banding is turned on when StyleUtilities.ᜀ accepts the style
 * found through the first row's Istd, or when the first row's options lack RowBands or
 * ColumnBands. Every other format is treated as banded.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class TableBandingState
{
    private readonly int bandSize;

    private readonly int currentIndex;

    private readonly bool isBanded;

    internal TableBandingState(int bandSize, int currentIndex, bool isBanded)
    {
        this.bandSize = bandSize;
        this.currentIndex = currentIndex;
        this.isBanded = isBanded;
    }

    internal TableBandingState(Document document, Table table)
    {
        this.isBanded = false;
        if (document.DetectedFormatType == FileFormat.Doc || document.DetectedFormatType == FileFormat.Dot)
        {
            // This reads Rows[0], so the table needs at least one row.
            RowFormat rowFormat = table.Rows[0].RowFormat;
            StyleDefinition style = document.Styles.ᜀ(rowFormat.Istd, false) as StyleDefinition;
            if (style != null)
            {
                this.isBanded |= StyleUtilities.ᜀ(style);
            }
            TableStyleOptions tableOption = rowFormat.TableOption;
            this.isBanded |= ((tableOption & TableStyleOptions.RowBands) == 0 || (tableOption & TableStyleOptions.ColumnBands) == 0);
        }
        else
        {
            this.isBanded = true;
        }
        // This constructor does not assign bandSize, so it keeps the int default of 0.
        this.currentIndex = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int BandSize()
    {
        return this.bandSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int CurrentIndex()
    {
        return this.currentIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBanded()
    {
        return this.isBanded;
    }
}
