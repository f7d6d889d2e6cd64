using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields.Shape;

internal partial class CharacterCodes
{
#if WELRITEC_DASHSPEC_UNUSED // BuildDashSpec/FormatDashSpec: their callers ShapeWriter and ShapeMarkupWriter are out; TextRecord2.dgu is declared nowhere and settled by no twin
	internal static TextRecord2 BuildDashSpec(ShapeBase shape, int id)
	{
		TextRecord2 record = new TextRecord2();
		if (!shape.ShapePr.HasValue(462))
		{
			return record;
		}
		LineDashing dashing = (LineDashing)shape.ShapePr.GetAttr(462);
		switch (dashing)
		{
		case LineDashing.Dash:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, null, BookmarkStart.b("", 7));
			break;
		case LineDashing.Dot:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case LineDashing.DashDot:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case LineDashing.DashDotDot:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case LineDashing.DotGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, null, null, BookmarkStart.b("", 7));
			break;
		case LineDashing.DashGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, null, BookmarkStart.b("", 7));
			break;
		case LineDashing.LongDashGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case LineDashing.DashDotGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case LineDashing.LongDashDotGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, BookmarkStart.b("", 7));
			break;
		case LineDashing.LongDashDotDotGEL:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		default:
			record = FormatDashSpec(BookmarkStart.b("", 7), id, BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, null, null, BookmarkStart.b("", 7));
			break;
		}
		return record;
	}

	private static TextRecord2 FormatDashSpec(string name, int id, string firstValue, string secondValue, string thirdValue, string fourthValue, string fifthValue, string sixthValue)
	{
		TextRecord2 record = new TextRecord2();
		record.dgr(string.Format(BookmarkStart.b("", 10), name, id));
		record.dgu(firstValue);
		record.SecondValue = secondValue;
		record.ThirdValue = thirdValue;
		record.FourthValue = fourthValue;
		record.FifthValue = fifthValue;
		record.SixthValue = sixthValue;
		return record;
	}
#endif

	private static string FormatOptionalText(string value)
	{
		if (SupportUtils.HasText(value))
		{
			return string.Format(BookmarkStart.b("", 1), value);
		}
		return "";
	}

	internal static LineDashing ParseDashing(string kind, TextRecord2 record)
	{
		if (kind == BookmarkStart.b("", 8))
		{
			return LineDashing.Solid;
		}
		if (!(kind == BookmarkStart.b("", 8)))
		{
			return LineDashing.Solid;
		}
		if (record == null)
		{
			return LineDashing.Solid;
		}
		string s = BookmarkStart.b("", 8);
		object[] args = new object[5];
		args[0] = FormatOptionalText(record.SecondValue);
		args[1] = FormatOptionalText(record.ThirdValue);
		args[2] = FormatOptionalText(record.FourthValue);
		args[3] = FormatOptionalText(record.FifthValue);
		args[4] = FormatOptionalText(record.SixthValue).Trim();
		string text = string.Format(s, args);
		if (text == null)
		{
			return LineDashing.Solid;
		}
		if (LookupTables.ahzk == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add(BookmarkStart.b("", 8), 0);
			dictionary.Add(BookmarkStart.b("", 8), 1);
			dictionary.Add(BookmarkStart.b("", 8), 2);
			dictionary.Add(BookmarkStart.b("", 8), 3);
			dictionary.Add(BookmarkStart.b("", 8), 4);
			dictionary.Add(BookmarkStart.b("", 8), 5);
			dictionary.Add(BookmarkStart.b("", 8), 6);
			dictionary.Add(BookmarkStart.b("", 8), 7);
			dictionary.Add(BookmarkStart.b("", 8), 8);
			dictionary.Add(BookmarkStart.b("", 8), 9);
			dictionary.Add(BookmarkStart.b("", 8), 10);
			dictionary.Add(BookmarkStart.b("", 8), 11);
			dictionary.Add(BookmarkStart.b("", 8), 12);
			dictionary.Add(BookmarkStart.b("", 8), 13);
			dictionary.Add(BookmarkStart.b("", 8), 14);
			dictionary.Add(BookmarkStart.b("", 8), 15);
			LookupTables.ahzk = dictionary;
		}
		int index;
		if (!LookupTables.ahzk.TryGetValue(text, out index))
		{
			return LineDashing.Solid;
		}
		switch (index)
		{
		case 0:
			return LineDashing.DashDotDot;
		case 1:
			return LineDashing.LongDashGEL;
		case 2:
			return LineDashing.DashDotDot;
		case 3:
			return LineDashing.Dot;
		case 4:
			return LineDashing.LongDashDotGEL;
		case 5:
		case 6:
			return LineDashing.Dash;
		case 7:
		case 8:
			return LineDashing.DashDotDot;
		case 9:
		case 10:
			return LineDashing.Dot;
		case 11:
		case 12:
			return LineDashing.Dash;
		case 13:
			return LineDashing.Dot;
		case 14:
		case 15:
			return LineDashing.Dash;
		}
		return LineDashing.Solid;
	}

#if WELRITEC_CHARACTERCODES_DASHATTRIBUTES_UNUSED // called only by ShapeAttributeMapper (out); DocumentContext4 is declared nowhere (its twin DocEnumConverter.3.2 ApplyArrowHeads, out, names DocumentContext3, declared nowhere too)
	internal static void ApplyDashAttributes(DocumentContext4 context, string name, ShapeAttributes properties, bool isStart)
	{
		TextPair pair = (TextPair)context.wwg().dgi(DocumentFormatHelper.SanitizeIdentifier(name), null, false, false);
		if (pair == null)
		{
			return;
		}
		ArrowType style = ArrowType.Arrow;
		string text = string.Format(BookmarkStart.b("", 2), pair.First(), pair.Second());
		if (LookupTables.ahzl == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
			dictionary.Add(BookmarkStart.b("", 2), 0);
			dictionary.Add(BookmarkStart.b("", 2), 1);
			dictionary.Add(BookmarkStart.b("", 2), 2);
			dictionary.Add(BookmarkStart.b("", 2), 3);
			dictionary.Add(BookmarkStart.b("", 2), 4);
			dictionary.Add(BookmarkStart.b("", 2), 5);
			dictionary.Add(BookmarkStart.b("", 2), 6);
			dictionary.Add(BookmarkStart.b("", 2), 7);
			dictionary.Add(BookmarkStart.b("", 2), 8);
			dictionary.Add(BookmarkStart.b("", 2), 9);
			dictionary.Add(BookmarkStart.b("", 2), 10);
			dictionary.Add(BookmarkStart.b("", 2), 11);
			LookupTables.ahzl = dictionary;
		}
		int index;
		if (LookupTables.ahzl.TryGetValue(text, out index))
		{
			switch (index)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				style = ArrowType.Arrow;
				break;
			case 6:
			case 7:
				style = ArrowType.Diamond;
				break;
			case 8:
				properties.SetAttr(isStart ? 467 : 469, StrokeArrowLength.Short);
				properties.SetAttr(isStart ? 466 : 468, StrokeArrowWidth.Wide);
				style = ArrowType.Oval;
				break;
			case 9:
				style = ArrowType.Oval;
				break;
			case 10:
				style = ArrowType.Open;
				break;
			case 11:
				style = ArrowType.Stealth;
				break;
			}
		}
		properties.SetAttr(isStart ? 464 : 465, style);
	}
#endif
}
