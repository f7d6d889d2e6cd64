/*
 * Produces the display text of a chart series, either from a stored name or from a source
 * reference. Each of the two setters also records the text type, so whichever of SeriesName and
 * SourceRef ran last decides TextType. BuildText uses the reference whenever one is set and
 * otherwise falls back to the name.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class SeriesTextSource
{
    private string seriesName;

    private ElementContainer sourceRef;

    private NamedAction2 textData;

    private DmlChartTxType textType;

    public DmlChartTxType TextType()
    {
        return textType;
    }

    public NamedAction2 TextData()
    {
        return textData;
    }

    public void TextData(NamedAction2 value)
    {
        textData = value;
    }

    public string ResolveSeriesName()
    {
        // When no non-empty name is stored, the label of the first entry of the text data's target
        // is read and cached, so later calls return it directly. The result can still be null.
        if (!DataUtilities.IsNonEmpty(seriesName) && textData != null && textData.Target.advj()[0] != null)
        {
            seriesName = ((DataPoint2)textData.Target.advj()[0]).GetLabel();
        }
        return seriesName;
    }

    public void SeriesName(string value)
    {
        textType = DmlChartTxType.SeriesText;
        seriesName = value;
    }

    public ElementContainer SourceRefValue()
    {
        return sourceRef;
    }

    public void SourceRef(ElementContainer value)
    {
        textType = DmlChartTxType.ChartText;
        sourceRef = value;
    }

    internal string BuildText()
    {
        if (SourceRefValue() != null)
        {
            // Titles from every titled child across all sections are joined with no separator. A
            // reference with no titled children yields an empty string rather than the series
            // name.
            var enumerator = SourceRefValue().GetElements().GetEnumerator();
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder();
                while (enumerator.MoveNext())
                {
                    // Each element has to be a ChartSection and each child a ReportController, or
                    // the cast throws.
                    ChartSection c = (ChartSection)enumerator.Current;
                    var enumerator2 = c.Children.GetEnumerator();
                    {
                        while (enumerator2.MoveNext())
                        {
                            ReportController d = (ReportController)enumerator2.Current;
                            if (d is TitledReportController)
                            {
                                result.Append(((TitledReportController)d).GetTitle());
                            }
                        }
                    }
                }
                return result.ToString();
            }
        }
        return ResolveSeriesName();
    }
}
