/*
 * Builds a ChartSeries from the child elements of an ActionSource. Each child's local name is
 * looked up in a shared name table that maps it to a case number from 0 to 20, and the case
 * decides how that child is read. Simple cases read one attribute into the series or its labels.
 * Nested content goes to a ByteWriter2 helper, which is created once per reader from GetPackage().
 * Names that are null or not in the table are skipped, and Initialize runs once after the loop
 * ends.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal class ChartSeriesReader : ActionBase4
{
	/// <summary>
	/// Stays null until a case that reads nested content first calls GetWriter.
	/// </summary>
	private ByteWriter2 writer;

	public ChartSeriesReader(ChartPartContext A_0)
		: base(A_0)
	{
	}

	[SpecialName]
	private ByteWriter2 GetWriter()
	{
		if (writer == null)
		{
			writer = new ByteWriter2(GetPackage());
		}
		return writer;
	}

	internal ChartSeries ReadSeries(ActionSource source)
	{
		// Attach runs before any ActionReader call in the loop below.
		Attach(source);
		ChartSeries series = new ChartSeries();
		// Each pass handles one child element and ends with a continue or a break.
		while (ActionReader.TryReadElement(PdfNamedAction.DecodeString("", 14)))
		{
			string name = ActionReader.GetLocalName();
			// A null name is skipped before the table is used.
			if (name == null)
			{
				SkipUnknown();
				continue;
			}
			// The table is built only when KeywordTable.SeriesElements is null, so later calls and
			// other readers reuse it; its capacity of 21 matches the 21 entries added below.
			if (KeywordTable.SeriesElements == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(21);
				elements.Add(PdfNamedAction.DecodeString("", 14), 0);
				elements.Add(PdfNamedAction.DecodeString("", 14), 1);
				elements.Add(PdfNamedAction.DecodeString("", 14), 2);
				elements.Add(PdfNamedAction.DecodeString("", 14), 3);
				elements.Add(PdfNamedAction.DecodeString("", 14), 4);
				elements.Add(PdfNamedAction.DecodeString("", 14), 5);
				elements.Add(PdfNamedAction.DecodeString("", 14), 6);
				elements.Add(PdfNamedAction.DecodeString("", 14), 7);
				elements.Add(PdfNamedAction.DecodeString("", 14), 8);
				elements.Add(PdfNamedAction.DecodeString("", 14), 9);
				elements.Add(PdfNamedAction.DecodeString("", 14), 10);
				elements.Add(PdfNamedAction.DecodeString("", 14), 11);
				elements.Add(PdfNamedAction.DecodeString("", 14), 12);
				elements.Add(PdfNamedAction.DecodeString("", 14), 13);
				elements.Add(PdfNamedAction.DecodeString("", 14), 14);
				elements.Add(PdfNamedAction.DecodeString("", 14), 15);
				elements.Add(PdfNamedAction.DecodeString("", 14), 16);
				elements.Add(PdfNamedAction.DecodeString("", 14), 17);
				elements.Add(PdfNamedAction.DecodeString("", 14), 18);
				elements.Add(PdfNamedAction.DecodeString("", 14), 19);
				elements.Add(PdfNamedAction.DecodeString("", 14), 20);
				KeywordTable.SeriesElements = elements;
			}
			// A name missing from the table is skipped the same way as a null name.
			if (!KeywordTable.SeriesElements.TryGetValue(name, out var value))
			{
				SkipUnknown();
				continue;
			}
			switch (value)
			{
			case 0:
				// Integer attributes here and in cases 1 and 2 pass 0 as the second argument.
				series.SetSeriesIndex(ActionReader.GetAttributeInt(PdfNamedAction.DecodeString("", 14), 0));
				break;
			case 1:
				series.SetOrder(ActionReader.GetAttributeInt(PdfNamedAction.DecodeString("", 14), 0));
				break;
			case 2:
				series.Labels().SetOption(ActionReader.GetAttributeInt(PdfNamedAction.DecodeString("", 14), 0));
				break;
			case 3:
				// Boolean attributes in cases 3 to 5 pass true as the second argument.
				series.Labels().SetOption(ActionReader.GetAttributeBool(PdfNamedAction.DecodeString("", 14), true));
				break;
			case 4:
				series.Labels().SetFlag(ActionReader.GetAttributeBool(PdfNamedAction.DecodeString("", 14), true));
				break;
			case 5:
				series.SetEnabled(ActionReader.GetAttributeBool(PdfNamedAction.DecodeString("", 14), true));
				break;
			case 6:
				series.SetShape(EnumValueParsers.ParseShape(ActionReader.GetAttribute(PdfNamedAction.DecodeString("", 14), "")));
				break;
			// Cases 7 and 8 both read into the primary data, and cases 9 and 10 both read into the
			// secondary data.
			case 7:
			case 8:
				GetWriter().ReadData(ActionReader, series.PrimaryData());
				break;
			case 9:
			case 10:
				GetWriter().ReadData(ActionReader, series.SecondaryData());
				break;
			case 11:
				GetWriter().ReadData(ActionReader, series.ValueData());
				break;
			case 12:
				series.SetFormat(GetWriter().ReadFormat(ActionReader));
				break;
			case 13:
				GetWriter().ReadData(ActionReader, series.Labels().Format());
				break;
			case 14:
				series.SetLayout(GetWriter().ReadLayout(ActionReader));
				break;
			case 15:
				// Each child that maps to case 15 adds one more item.
				series.Writer().Add(GetWriter().ReadItem(ActionReader));
				break;
			case 16:
				series.Labels().SetFlag(GetWriter().ReadLabel(ActionReader));
				break;
			case 17:
				// This case passes GetContext() to the helper instead of ActionReader.
				series.AddElement(GetWriter().ReadElement(GetContext()));
				break;
			case 18:
				series.ApplyErrorBars(GetWriter().ReadErrorBars(ActionReader));
				break;
			case 19:
				GetWriter().ReadLabelData(ActionReader, series.Labels().Items());
				break;
			case 20:
				// A name in the table can still be ignored; case 20 calls SkipCurrent, not
				// SkipUnknown.
				SkipCurrent();
				break;
			default:
				SkipUnknown();
				break;
			}
		}
		// Runs once, after every child has been read.
		series.Initialize();
		return series;
	}
}
