/*
 * Records a table's banding level, offset and whether banding applies, either passed in directly
 * or derived from a document and table; the getters return those values unchanged.
 */
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.OMath;

internal class TableBandingState 
{
    private readonly int level;

    private readonly int offset;

    /// <summary>
    /// 是否含有行条纹样式
    /// </summary>
    private readonly bool hasBanding;

    internal TableBandingState(int level, int offset, bool hasBanding) {
        this.level = level;
        this.offset = offset;
        this.hasBanding = hasBanding;
    }

    /// <summary>
    /// Leaves level at its default of zero and sets offset to zero; only Doc and Dot files inspect
    /// the table, and they read the first row, so the table needs at least one row.
    /// </summary>
    internal TableBandingState(Document document, Table table)
    {
        hasBanding = false;

        if (document.DetectedFormatType == FileFormat.Doc || document.DetectedFormatType == FileFormat.Dot)
        {
            RowFormat rowFormat = table.Rows[0].RowFormat;
            FormatHolder style = document.Styles.ᜀ(rowFormat.Istd, false) as FormatHolder;
            if (style != null)
            {
                hasBanding |= adw.ᜀ(style);
            }

            TableStyleOptions options = rowFormat.TableOption;
            // With RowBands set, banding is added only if ColumnBands is clear; with RowBands
            // clear, banding is forced on whatever the style check gave.
            if ((options & TableStyleOptions.RowBands) != 0)
            {
                hasBanding |= (options & TableStyleOptions.ColumnBands) == 0;
            }
            else
            {
                hasBanding = true;
            }
        }
        else
        {
            hasBanding = true;
        }

        offset = 0;
    }

    internal int Level() => level;

    internal int Offset() => offset;

    internal bool HasBanding() => hasBanding;
}
