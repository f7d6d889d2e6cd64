/*
 * Reads one data point from chart XML into a DataPoint object. ReadAction consumes child elements
 * while the reader stays on a start element named DataPoint.ElementName. It looks up each local
 * name in a shared name-to-index table and dispatches on that index. Some cases read a single
 * attribute into a property, others hand the reader and a target collection to a ChartPartReader,
 * and unknown names are skipped. The ChartPartReader is created lazily from this reader's context
 * and reused.
 */
using System.Xml.Serialization;

class NamedActionReader2 : ActionBase
{
    private ChartPartReader chartReader;
    public NamedActionReader2(ActionContext A_0):base(A_0)
    {

    }

    private ChartPartReader ChartReader
    {
        get
        {
            // It is created on first access only, so points with no nested parts never build one.
            if (chartReader == null)
            {
                chartReader = new ChartPartReader(GetContext());
            }
            return chartReader;
        }
    }

    internal DataPoint ReadAction(XmlContentReader A_0)
    {
        BeginElement(A_0);
        DataPoint val = new DataPoint();
        // The condition is checked again after every case. Each branch must move the reader past
        // the element it handled, or the loop would see that element again.
        while (Reader.IsStartElement(DataPoint.ElementName))
        {
            // The table lives in SymbolTables, so it is built once on first use and shared by
            // later calls. Its 21 entries match the capacity passed and the case labels 0 to 20.
            if (SymbolTables.NameIndex112 == null)
            {
                SymbolTables.NameIndex112 = new System.Collections.Generic.Dictionary<string, int>(21) {
                    {DataPoint.aqms, 0}, 
                    {DataPoint.aqmu, 1}, 
                    {DataPoint.aqmw, 2}, 
                    {DataPoint.aqmy, 3}, 
                    {DataPoint.aqoz, 4}, 
                    {DataPoint.aqpo, 5}, 
                    {DataPoint.aqpq, 6}, 
                    {DataPoint.aqps, 7}, 
                    {DataPoint.aqpu, 8}, 
                    {DataPoint.aqpw, 9}, 
                    {DataPoint.aqpy, 10}, 
                    {DataPoint.aqqa, 11}, 
                    {DataPoint.aqqc, 12}, 
                    {DataPoint.aqqe, 13}, 
                    {DataPoint.aqqi, 14}, 
                    {DataPoint.aqqk, 15}, 
                    {DataPoint.aqqm, 16}, 
                    {DataPoint.aqqo, 17}, 
                    {DataPoint.aqqq, 18}, 
                    {DataPoint.aqqs, 19}, 
                    {DataPoint.aqqu, 20}
                } ;
            }
            string b = Reader.LocalName();
            int c;
            // A null local name, or one missing from the table, is skipped instead of failing, and
            // the point stays unchanged.
            if (b == null || !SymbolTables.NameIndex112.TryGetValue(b, out c))
            {
                SkipUnknownElement();
                continue;
            }
            // The index selects the handler. For example, a local name equal to DataPoint.aqqa
            // maps to 11 and fills the point's values collection.
            switch (c)
            {
                case 0: 
                {
                    // Each attribute read here passes a default: 0 for integers, true for
                    // booleans, and an empty string before shape parsing.
                    val.SetIndex(Reader.GetAttributeInt(DataPoint.aqms, 0));
                    break;
                }

                case 1: 
                {
                    val.SetOffset(Reader.GetAttributeInt(DataPoint.aqpw, 0));
                    break;
                }

                case 2: 
                {
                    val.GetOptions().SetOption(Reader.GetAttributeInt(DataPoint.aqms, 0));
                    break;
                }

                case 3: 
                {
                    val.GetOptions().SetOption(Reader.GetAttributeBool(DataPoint.aqpw, true));
                    break;
                }

                case 4: 
                {
                    val.GetOptions().Assign(Reader.GetAttributeBool(DataPoint.aqms, true));
                    break;
                }

                case 5: 
                {
                    val.SetVisible(Reader.GetAttributeBool(DataPoint.aqms, true));
                    break;
                }

                case 6: 
                {
                    val.SetFormat(ChartEnumParser.ParseShape(Reader.GetAttribute(DataPoint.aqms, "")));
                    break;
                }

                // Two element names share one handler that reads data label values into the
                // point's labels.
                case 7: 
                case 8: 
                {
                    ChartReader.ReadDataLabelValues(Reader, val.GetLabels());
                    break;
                }

                case 9: 
                case 10: 
                {
                    ChartReader.ReadDataPointValues(Reader, val.GetBubbleSizes());
                    break;
                }

                case 11: 
                {
                    ChartReader.ReadDataPointValues(Reader, val.GetValues());
                    break;
                }

                case 12: 
                {
                    val.SetSeries(ChartReader.ReadRichText(Reader));
                    break;
                }

                case 13: 
                {
                    ChartReader.ReadSeriesProperties(Reader, val.GetOptions().GetSeriesProperties());
                    break;
                }

                case 14: 
                {
                    val.SetPlotLayout(ChartReader.ReadDataTable(Reader));
                    break;
                }

                case 15: 
                {
                    // Each such element adds another scatter series, so repeated elements
                    // accumulate.
                    val.GetRenderer().Add(ChartReader.ReadScatterSeries(Reader));
                    break;
                }

                case 16: 
                {
                    val.GetOptions().Assign(ChartReader.ReadDataLabels(Reader));
                    break;
                }

                case 17: 
                {
                    val.SetTrendLine(ChartReader.ReadBubbleSeries(Reader));
                    break;
                }

                case 18: 
                {
                    val.AttachErrorBar(ChartReader.ReadAxisReference(Reader));
                    break;
                }

                case 19: 
                {
                    ChartReader.ReadShapeProperties(Reader, val.GetOptions().GetShapeProperties());
                    break;
                }

                case 20: 
                {
                    SkipElement();
                    break;
                }
            }
        }
        // Refresh runs once after all children are read, even when none matched.
        val.Refresh();
        return val;
    }
}
