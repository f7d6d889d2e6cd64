/*
 * Reads one chart series element into a ChartModel by walking its child elements and mapping each
 * child name to a code from 0 to 20 through a shared lookup table that is built on first need.
 * Simple attribute values are set directly on the model or its Options(). Nested blocks such as
 * labels, series text, shape properties, data points, markers, error bars and number formats go to
 * one ChartLabelsReader, which is created on first use with this reader's context. Children
 * without a name or without a table entry are skipped, and Render is called once on the model
 * after the last child.
 */
#region Using Directives

using LanvoDex.Actions;

#endregion


internal class ChartSeriesReader : ChartReaderBase
{
  #region Fields (1) 

    /// <summary>
    /// Stays null until GetLabelsReader first needs it, then is reused for every nested block this
    /// instance reads.
    /// </summary>
    private ChartLabelsReader labelsReader;

  #endregion Fields 

  #region Constructors (1) 

    /// <summary>
    /// <see cref="ChartSeriesReader"/>.
    /// </summary>
    public ChartSeriesReader(ReaderContext context) : base(context)
    {
    }

  #endregion Constructors 

  #region Properties (1) 

    /// <summary>
    /// Builds the labels reader on the first call from GetContext(), so it shares this reader's
    /// context, and returns the same instance on later calls.
    /// </summary>
    private ChartLabelsReader GetLabelsReader()
    {
      if (labelsReader == null)
        labelsReader = new ChartLabelsReader(GetContext());
      return labelsReader;
    }

  #endregion Properties 

  #region Methods (1) 

    /// <summary>
    /// BeginRead runs on the element before any child is read. Every loop pass must either read or
    /// skip the current child before asking for the next one.
    /// </summary>
    internal ChartModel BuildAction(ChartXmlReader element)
    {
      BeginRead(element);
      ChartModel series = new ChartModel();

      // This key is passed to every DecryptString call in the method.
      int key = 3;

      while (ElementReader.MoveToNextChild(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key)))
      {
        string name = ElementReader.GetChildName();
        // A child with no name cannot be looked up, so it is skipped and the loop moves on.
        if (name == null)
        {
          SkipElement();
          continue;
        }
        // The table is stored in the static LookupTables.StringCodeTable83. It is built only when
        // that field is null, so later calls and other instances reuse it. Its values 0 to 20
        // match the switch cases below.
        if (LookupTables.StringCodeTable83 == null)
        {
          System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(21);
          table.Add(PdfNamedAction.DecryptString("", key), 0);
          table.Add(PdfNamedAction.DecryptString("", key), 1);
          table.Add(PdfNamedAction.DecryptString("", key), 2);
          table.Add(PdfNamedAction.DecryptString("", key), 3);
          table.Add(PdfNamedAction.DecryptString("", key), 4);
          table.Add(PdfNamedAction.DecryptString("", key), 5);
          table.Add(PdfNamedAction.DecryptString("", key), 6);
          table.Add(PdfNamedAction.DecryptString("", key), 7);
          table.Add(PdfNamedAction.DecryptString("", key), 8);
          table.Add(PdfNamedAction.DecryptString("", key), 9);
          table.Add(PdfNamedAction.DecryptString("", key), 10);
          table.Add(PdfNamedAction.DecryptString("", key), 11);
          table.Add(PdfNamedAction.DecryptString("", key), 12);
          table.Add(PdfNamedAction.DecryptString("", key), 13);
          table.Add(PdfNamedAction.DecryptString("", key), 14);
          table.Add(PdfNamedAction.DecryptString("", key), 15);
          table.Add(PdfNamedAction.DecryptString("", key), 16);
          table.Add(PdfNamedAction.DecryptString("", key), 17);
          table.Add(PdfNamedAction.DecryptString("", key), 18);
          table.Add(PdfNamedAction.DecryptString("", key), 19);
          table.Add(PdfNamedAction.DecryptString("", key), 20);
          LookupTables.StringCodeTable83 = table;
        }
        int code;
        // A name missing from the table is skipped in the same way as the default case.
        if (!LookupTables.StringCodeTable83.TryGetValue(name, out code))
        {
          SkipElement();
          continue;
        }
        switch (code)
        {
          // Cases 0 to 2 read an integer attribute with a fallback of 0, and cases 3 to 5 read a
          // boolean attribute with a fallback of true.
          case 0:
            series.SetIndex(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), 0));
            break;
          case 1:
            series.SetOrder(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), 0));
            break;
          case 2:
            series.Options().SetValue(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), 0));
            break;
          case 3:
            series.Options().SetValue(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), true));
            break;
          case 4:
            series.Options().SetOption(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), true));
            break;
          case 5:
            series.SetSmooth(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), true));
            break;
          case 6:
            // The attribute is read as a string and converted to a shape by
            // ChartEnumLookup.ParseShape.
            series.SetShape(ChartEnumLookup.ParseShape(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("RjePPtrSxmxevp", key), "")));
            break;
          // Codes 7 and 8 both fill the primary series, and codes 9 and 10 both fill the secondary
          // series, so either name gives the same result.
          case 7:
          case 8:
            GetLabelsReader().ReadLabelsBlock(ElementReader, series.PrimarySeries());
            break;
          case 9:
          case 10:
            GetLabelsReader().ReadLabelsBlock(ElementReader, series.SecondarySeries());
            break;
          case 11:
            GetLabelsReader().ReadLabelsBlock(ElementReader, series.MainSeries());
            break;
          case 12:
            series.SetText(GetLabelsReader().ReadSeriesText(ElementReader));
            break;
          case 13:
            GetLabelsReader().ReadLabelsBlock(ElementReader, series.Options().DataLabels());
            break;
          case 14:
            series.SetAttributes(GetLabelsReader().ReadShapeProperties(ElementReader));
            break;
          case 15:
            // Each code-15 child appends one data point, so repeated children add up instead of
            // replacing each other.
            series.Axes().Add(GetLabelsReader().ReadDataPoint(ElementReader));
            break;
          case 16:
            series.Options().SetMarker(GetLabelsReader().ReadMarker(ElementReader));
            break;
          case 17:
            series.SetTextProperties(GetLabelsReader().ReadTextBody(ElementReader));
            break;
          case 18:
            series.SetErrorBars(GetLabelsReader().ReadErrorBars(ElementReader));
            break;
          case 19:
            GetLabelsReader().ReadNumberFormat(ElementReader, series.Options().NumberFormat());
            break;
          case 20:
            // Extension children are handed to the base reader's ReadExtensions.
            ReadExtensions();
            break;
          default:
            SkipElement();
            break;
        }
      }

      // Render runs once, after every child has been handled, so it sees the fully filled model.
      series.Render();
      return series;
    }

  #endregion Methods 
}
