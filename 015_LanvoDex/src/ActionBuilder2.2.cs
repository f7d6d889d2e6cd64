/*
 * Reads one chart-series element from an XML reader into a ChartSeries, one child element at a
 * time. Each child's local name is looked up in a name-to-code table in
 * ActionCodeTable.ElementCodes, which is built on first use and shared by all builders. The code
 * either sets a series value straight from an attribute or hands the element to a DmlChartReader
 * that is created lazily and reused. Unnamed or unknown children are skipped, and the series is
 * completed after the last child.
 */
using System.Collections.Generic;

internal class ActionBuilder2 : ActionBase2
{
	/// <summary>
	/// Created on first use from GetContext(), then reused by every later ConvertAction call on
	/// this builder.
	/// </summary>
	private DmlChartReader chartReader;

	private DmlChartReader GetChartReader()
	{
	    if (chartReader == null)
	    {
	        chartReader = new DmlChartReader(GetContext());
	    }
	    return chartReader;
	}

	public ActionBuilder2(IElementSource source)
		: base(source)
	{
	}

	/// <summary>
	/// SetReader must run first because every branch reads through Reader; the same series object
	/// is filled in place, completed and returned.
	/// </summary>
	internal ChartSeries ConvertAction(XmlElementReader reader)
	{
		ChartSeries series;
		string name;
		int code;

		Dictionary<string, int> codes;

		SetReader(reader);
		series = new ChartSeries();

		// Takes one child element per pass and ends when MoveToNamedElement returns false.
		while (Reader.MoveToNamedElement(LanvoDex.Actions.PdfNamedAction.b("", 12)))
		{
			if ((name = Reader.LocalName()) == null)
			{
				SkipUnknownElement();
				continue;
			}

			// The table is static and filled only once, so later calls from any builder reuse it.
			// Codes 0 to 20 follow the order of the Add calls, and the switch below depends on
			// those numbers.
			if (ActionCodeTable.ElementCodes == null)
			{
				codes = new System.Collections.Generic.Dictionary<string, int>(21);

				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 1);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 2);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 3);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 4);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 5);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 6);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 7);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 8);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 9);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 10);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 11);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 12);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 13);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 14);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 15);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 16);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 17);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 18);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 19);
				codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 20);

				ActionCodeTable.ElementCodes = codes;
			}

			// A name missing from the table is skipped rather than failing the whole series.
			if (!ActionCodeTable.ElementCodes.TryGetValue(name, out code))
			{
				SkipUnknownElement();
				continue;
			}

			switch (code)
			{
				case 0:
					// Integer settings pass 0 as the second argument, while the boolean settings
					// below pass true.
					series.SetIndex(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 12), 0));
					break;
				case 1:
					series.SetOrder(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 12), 0));
					break;
				case 2:
					series.Format().SetExplosion(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 12), 0));
					break;
				case 3:
					series.Format().SetInvertIfNegative(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 12), true));
					break;
				case 4:
					series.Format().SetBubble3D(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 12), true));
					break;
				case 5:
					series.SetSmooth(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 12), true));
					break;
				case 6:
					series.SetShapeType(ChartValueConverter.ToShapeType(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 12), "")));
					break;
				// Codes 7 and 8 both fill the category cache, just as codes 9 and 10 both fill the
				// values cache.
				case 7:
				case 8:
					GetChartReader().ReadValueCache(Reader, series.Categories());
					break;
				case 9:
				case 10:
					GetChartReader().ReadValueCache(Reader, series.Values());
					break;
				case 11:
					GetChartReader().ReadValueCache(Reader, series.BubbleSizes());
					break;
				case 12:
					series.SetTitle(GetChartReader().ReadAxisTitle(Reader));
					break;
				case 13:
					GetChartReader().ReadSeriesProperties(Reader, series.Format().ShapeProperties());
					break;
				case 14:
					series.SetShape(GetChartReader().ReadChartShape(Reader));
					break;
				case 15:
					series.DataLabels().Assign(GetChartReader().ReadDataLabels(Reader));
					break;
				case 16:
					series.Format().AddTrendline(GetChartReader().ReadTrendline(Reader));
					break;
				case 17:
					series.SetUpDownBars(GetChartReader().ReadUpDownBars(Reader));
					break;
				case 18:
					series.SetDataSeries(GetChartReader().ReadDataSeries(Reader));
					break;
				case 19:
					GetChartReader().ReadChartText(Reader, series.Format().TextProperties());
					break;
				// Code 20 is a recognised name that is handled by IgnoreElement, unlike names
				// missing from the table, which go through SkipUnknownElement.
				case 20:
					IgnoreElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}

		// Complete runs once, after every child has been applied.
		series.Complete();

		return series;
	}
}
