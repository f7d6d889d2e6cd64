/*
 * Reads one chart axis element into a ChartAxis. The axis type comes from the element's local
 * name. Each child element name is looked up in a static table that maps it to a case index, and
 * the case calls a ChartAxis setter or a Writer helper; names that are null or not in the table go
 * to jhn. After the loop, the outline is given an OutlineStyle and a fill if it has none, and then
 * rotation is applied and the text rotation normalized, in that order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PageBuilder : ActionBase4
{
	/// <summary>
	/// Stays null until Writer is first read, so jhk() is only called when a child element needs a
	/// Writer helper.
	/// </summary>
	private ByteWriter2 writer;

	public PageBuilder(sprᴅ owner)
		: base(owner)
	{
	}

	private ByteWriter2 Writer
	{
		get
		{
			if (writer == null)
			{
				// Created once per PageBuilder; later reads of Writer return this same instance.
				writer = new ByteWriter2(jhk());
			}
			return writer;
		}
	}

	public ChartAxis ConfigureAction(ActionSource source)
	{
		// jhl runs with the source before any local name is read or jhi is advanced.
		jhl(source);
		string text = source.GetLocalName();
		// An unrecognized name throws here, before any ChartAxis is created or any child is read.
		DmlChartAxisType catAxisType = ParseAxisType(text);
		ChartAxis axis = new ChartAxis(catAxisType);
		// The element's own local name is passed on each call, so the loop walks its children
		// until TryReadElement returns false.
		while (jhi.TryReadElement(text))
		{
			string name = jhi.GetLocalName();
			// A null name is handed to jhn before the lookup, because Dictionary.TryGetValue
			// throws on a null key.
			if (name == null)
			{
				jhn();
				continue;
			}
			// The table is static, so it is filled on the first child of the first call and then
			// shared by every instance. Its 30 entries carry the indices 0 to 29 that the switch
			// below uses.
			if (KeywordTable.ᢒ == null)
			{
				Dictionary<string, int> keywords = new Dictionary<string, int>(30);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 0);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 1);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 2);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 3);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 4);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 5);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 6);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 7);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 8);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 9);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 10);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 11);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 12);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 13);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 14);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 15);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 16);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 17);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 18);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 19);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 20);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 21);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 22);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 23);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 24);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 25);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 26);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 27);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 28);
				keywords.Add(PdfNamedAction.DecodeString("", 8), 29);
				KeywordTable.ᢒ = keywords;
			}
			int index;
			// Names missing from the table are passed to jhn, so unknown children are skipped
			// without failing the read.
			if (!KeywordTable.ᢒ.TryGetValue(name, out index))
			{
				jhn();
				continue;
			}
			// Each attribute read passes a fallback value as its second argument: 0 or 0.0 for
			// numbers, true for flags, and an empty string for enum text.
			switch (index)
			{
			case 0:
				axis.SetTickLabelSkip(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 8), 0));
				break;
			case 1:
				Writer.ᜀ(jhi, axis.GetScaling());
				break;
			case 2:
				axis.SetIsAutoTitled(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 8), true));
				break;
			case 3:
				axis.SetPosition(EnumValueParsers.ParseAxisPosition(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 4:
				axis.SetMajorGridlines(ReadGridlines(PdfNamedAction.DecodeString("", 8)));
				break;
			case 5:
				axis.SetMinorGridlines(ReadGridlines(PdfNamedAction.DecodeString("", 8)));
				break;
			case 6:
				axis.SetTitle(Writer.ᜈ(jhi));
				break;
			case 7:
				axis.Content(Writer.nnn(jhi));
				break;
			case 8:
				axis.SetMajorTickMark(EnumValueParsers.ParseTickMark(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 9:
				axis.SetMinorTickMark(EnumValueParsers.ParseTickMark(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 10:
				axis.SetTickLabelPosition(EnumValueParsers.ParseTickLabelPosition(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 11:
				Writer.ᜁ(jhi, axis.GetOutline());
				break;
			case 12:
				Writer.ᜀ(jhi, axis.GetTextProperties());
				break;
			case 13:
				axis.SetTickMarkSkip(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 8), 0));
				break;
			case 14:
				axis.SetCrosses(EnumValueParsers.ParseCrosses(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 15:
				axis.SetCrossesAt(jhi.GetAttributeDouble(PdfNamedAction.DecodeString("", 8), 0.0));
				break;
			case 16:
				axis.SetCrossBetween(EnumValueParsers.ParseCrossBetween(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 17:
				axis.SetMajorUnit(jhi.GetAttributeDouble(PdfNamedAction.DecodeString("", 8), 0.0));
				break;
			case 18:
				axis.SetMinorUnit(jhi.GetAttributeDouble(PdfNamedAction.DecodeString("", 8), 0.0));
				break;
			case 19:
				axis.SetCrossAxis(Writer.ᜎ(jhi));
				break;
			case 20:
				axis.SetIsHidden(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 8), true));
				break;
			case 21:
				axis.SetLabelAlignment(EnumValueParsers.ParseLabelAlignment(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 22:
				// This is the only numeric read whose fallback is 100 rather than 0.
				axis.SetLabelOffset(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 8), 100));
				break;
			case 23:
				axis.SetRotation(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 8), 0));
				break;
			case 24:
				axis.SetIndex(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 8), 0));
				break;
			case 25:
				axis.SetIsHidden(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 8), true));
				break;
			case 26:
				axis.SetBaseTimeUnit(EnumValueParsers.ParseTimeUnit(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 27:
				axis.SetMajorTimeUnit(EnumValueParsers.ParseTimeUnit(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 28:
				axis.SetMinorTimeUnit(EnumValueParsers.ParseTimeUnit(jhi.GetAttribute(PdfNamedAction.DecodeString("", 8), "")));
				break;
			case 29:
				// Index 29 goes to jhm, not to jhn like the unmatched names.
				jhm();
				break;
			default:
				jhn();
				break;
			}
		}
		// When nothing was read into the outline, a fresh OutlineStyle is installed so the step
		// below has a style to inspect.
		if (axis.GetOutline().ᜀ() == null)
		{
			axis.GetOutline().ᜀ((IVisitor)new OutlineStyle());
		}
		OutlineStyle outline = axis.GetOutline().ᜀ() as OutlineStyle;
		// When outline.ᜅ() returns null, a ContainerFill built from a CssColorValue with fixed
		// text is set as the default.
		if (outline.ᜅ() == null)
		{
			CssColorValue color = new CssColorValue();
			color.Text = PdfNamedAction.DecodeString("", 8);
			outline.ᜀ((BaseBrush)new ContainerFill((CellRow)color));
		}
		// Runs after the outline defaults, and before the text rotation is normalized.
		ApplyRotation(axis);
		NormalizeTextRotation(axis);
		return axis;
	}

	/// <summary>
	/// Builds one ChartOptionSet and passes it both to the axis group's chain and to the cross
	/// axis's chain. Vertical axes get Angle.FromRadians(-90.0) as rotation, while other axes pass
	/// the options unchanged.
	/// </summary>
	internal static void ApplyRotation(ChartAxis axis)
	{
		ChartOptionSet options = new ChartOptionSet();
		if (axis.IsVertical())
		{
			options.SetRotation(Angle.FromRadians(-90.0));
		}
		if (axis.GetGroup() != null)
		{
			axis.GetGroup().ᜄ().ᜁ().ᜀ(options);
		}
		// Both the cross axis and its ᜂ() result are null-checked before the chained call.
		if (axis.GetCrossAxis() != null && axis.GetCrossAxis().ᜂ() != null)
		{
			axis.GetCrossAxis().ᜂ().ᜄ().ᜁ().ᜀ(options);
		}
	}

	/// <summary>
	/// Resets the text rotation to an Angle of 0.0 whenever MathUtil.ᜀ returns true for the current
	/// rotation's cosine and -1000.0.
	/// </summary>
	private static void NormalizeTextRotation(ChartAxis axis)
	{
		if (MathUtil.ᜀ(axis.GetTextProperties().ᜁ().GetRotation().Cosine(), -1000.0))
		{
			axis.GetTextProperties().ᜁ().SetRotation(new Angle(0.0));
		}
	}

	/// <summary>
	/// Walks the children of the named element. Each child that matches one fixed name is read into
	/// the same AxisGroup through Writer.ᜁ, and all other children go to jhn. With no children, an
	/// empty AxisGroup is returned.
	/// </summary>
	private AxisGroup ReadGridlines(string elementName)
	{
		AxisGroup gridlines = new AxisGroup();
		while (jhi.TryReadElement(elementName))
		{
			string name = jhi.GetLocalName();
			if (name == PdfNamedAction.DecodeString("", 0))
			{
				Writer.ᜁ(jhi, gridlines);
			}
			else
			{
				jhn();
			}
		}
		return gridlines;
	}

	/// <summary>
	/// Compares the name in order against Category, Date, Series and Value, and the first match
	/// wins. A null name falls through to the ArgumentException.
	/// </summary>
	private static DmlChartAxisType ParseAxisType(string name)
	{
		if (name != null)
		{
			if (name == PdfNamedAction.DecodeString("", 1))
			{
				return DmlChartAxisType.Category;
			}
			if (name == PdfNamedAction.DecodeString("", 1))
			{
				return DmlChartAxisType.Date;
			}
			if (name == PdfNamedAction.DecodeString("", 1))
			{
				return DmlChartAxisType.Series;
			}
			if (name == PdfNamedAction.DecodeString("", 1))
			{
				return DmlChartAxisType.Value;
			}
		}
		throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
	}
}
