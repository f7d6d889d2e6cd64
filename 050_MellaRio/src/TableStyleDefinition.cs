/// <summary>
/// Pairs a built-in table style with its formats, mapping each format name to a dictionary of
/// setting names and string values. TableStyler fills one per style read from embedded XML and
/// merges the matching format maps when styling a cell.
/// </summary>
internal class TableStyleDefinition
{
    private MellaRio.TableBuiltInStyles style;
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> cellFormats;

    public MellaRio.TableBuiltInStyles Style()
    {
        return style;
    }

    public void Style(MellaRio.TableBuiltInStyles A_0)
    {
        style = A_0;
    }

    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> CellFormats()
    {
        return cellFormats;
    }

    public void CellFormats(System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> A_0)
    {
        cellFormats = A_0;
    }
}
