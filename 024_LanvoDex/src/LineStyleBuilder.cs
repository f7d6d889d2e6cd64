/*
 * Builds an OutlineStyle from an outline element read through the PartReader. CreateStyle checks
 * the element's local name, records it as the source, and reads width, compound type, cap and
 * alignment from attributes before walking the child elements. Each child name is looked up in a
 * keyword table that is built once and kept in the shared KeywordTable, then dispatched to fill,
 * dash, line-end, join or extension handling. Unnamed or unknown children are skipped, so the
 * reader keeps moving through the element stream. Fills come from a MetricsProvider that is
 * created on first use unless one was set beforehand.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class LineStyleBuilder : ActionBase4, IStyleBuilder
{
	/// <summary>
	/// Provider used for fills; stays null until Provider() or SetProvider assigns it.
	/// </summary>
	private MetricsProvider provider;

	public LineStyleBuilder(PartReader reader) : base(reader)
	{
	}

	/// <summary>
	/// Creates a DefaultStyleProvider from the current context on the first call and returns the
	/// same instance afterwards; a provider passed to SetProvider first means the default is never
	/// built.
	/// </summary>
	public MetricsProvider Provider()
	{
		if (provider == null)
		{
			provider = new DefaultStyleProvider(Context());
		}
		return provider;
	}

	/// <summary>
	/// Passing null here makes the next Provider() call build the default again.
	/// </summary>
	public void SetProvider(MetricsProvider value)
	{
		provider = value;
	}

	/// <summary>
	/// Returns null for a non-matching element before SetSource is called, so this builder's source
	/// is left as it was.
	/// </summary>
	public OutlineStyle CreateStyle(ActionSource source)
	{
		if (source.LocalName() != PdfNamedAction.b("", 1))
		{
			return null;
		}
		SetSource(source);
		OutlineStyle style = new OutlineStyle();
		// Attributes of the element itself are read before any child is visited; children then add
		// fill, dash, ends and join to the same style.
		ReadAttributes(style);
		ReadChildren(style);
		return style;
	}

	private void ReadChildren(OutlineStyle style)
	{
		// Runs until ReadChild reports no further child; every branch below either reads or skips
		// the current child so the loop advances.
		while (Reader.ReadChild(PdfNamedAction.b("", 4)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipElement();
				continue;
			}
			// Built on the first call only and stored in the shared KeywordTable, so later calls
			// and other instances reuse it; the values are the case numbers of the switch below.
			if (KeywordTable.LineChildren == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(12);
				table.Add(PdfNamedAction.b("", 4), 0);
				table.Add(PdfNamedAction.b("", 4), 1);
				table.Add(PdfNamedAction.b("", 4), 2);
				table.Add(PdfNamedAction.b("", 4), 3);
				table.Add(PdfNamedAction.b("", 4), 4);
				table.Add(PdfNamedAction.b("", 4), 5);
				table.Add(PdfNamedAction.b("", 4), 6);
				table.Add(PdfNamedAction.b("", 4), 7);
				table.Add(PdfNamedAction.b("", 4), 8);
				table.Add(PdfNamedAction.b("", 4), 9);
				table.Add(PdfNamedAction.b("", 4), 10);
				table.Add(PdfNamedAction.b("", 4), 11);
				KeywordTable.LineChildren = table;
			}
			int index;
			// A name missing from the table is skipped rather than treated as an error.
			if (!KeywordTable.LineChildren.TryGetValue(name, out index))
			{
				SkipElement();
				continue;
			}
			switch (index)
			{
				// All four fill kinds are handed to the provider, which reads the fill element
				// from Reader itself.
				case 0:
				case 1:
				case 2:
				case 3:
					style.SetFill(Provider().CreateFill(Reader));
					break;
				case 4:
					style.SetDash(ReadPresetDash());
					break;
				case 5:
					style.SetDash(ReadCustomDash());
					break;
				case 6:
					// The new end is stored on the style first and then read back, so its
					// attributes are written into the instance the style holds.
					style.SetHeadEnd(new LineFormat());
					ReadLineEnd((LineEndFormat)style.HeadEnd());
					break;
				case 7:
					style.SetTailEnd(new LineTailFormat());
					ReadLineEnd((LineEndFormat)style.TailEnd());
					break;
				// The join cases overwrite one another; if several join children appear, the last
				// one read decides the join.
				case 8:
					style.SetJoin(DmlLineJoinStyle.Bevel);
					break;
				case 9:
					ReadMiter(style);
					break;
				case 10:
					style.SetJoin(DmlLineJoinStyle.Round);
					break;
				case 11:
					ReadExtensions();
					break;
				default:
					SkipElement();
					break;
			}
		}
	}

	/// <summary>
	/// A missing limit attribute gives a limit of 0.
	/// </summary>
	private void ReadMiter(OutlineStyle style)
	{
		style.SetJoin(DmlLineJoinStyle.Miter);
		style.SetMiterLimit(new ScaleValue(Attributes().ReadAttribute(PdfNamedAction.b("", 5), 0d)));
	}

	/// <summary>
	/// Width, type and length all come from attributes of the current end element.
	/// </summary>
	private void ReadLineEnd(LineEndFormat end)
	{
		end.SetWidth(ReadEndSize(PdfNamedAction.b("", 3)));
		end.SetType(ReadEndType());
		end.SetLength(ReadEndSize(PdfNamedAction.b("", 3)));
	}

	/// <summary>
	/// Any value matching none of the three keywords, including a missing attribute, yields Medium.
	/// </summary>
	private DmlLineEndSize ReadEndSize(string attribute)
	{
		string value = Reader.ReadAttribute(attribute, string.Empty);
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 12))
			{
				return DmlLineEndSize.Small;
			}
			if (value == PdfNamedAction.b("", 12))
			{
				return DmlLineEndSize.Medium;
			}
			if (value == PdfNamedAction.b("", 12))
			{
				return DmlLineEndSize.Large;
			}
		}
		return DmlLineEndSize.Medium;
	}

	/// <summary>
	/// Unknown or missing types give None, the same result as the table's explicit entry at index
	/// 0.
	/// </summary>
	private DmlLineEndType ReadEndType()
	{
		string value = Reader.ReadAttribute(PdfNamedAction.b("", 7), string.Empty);
		if (value == null)
		{
			return DmlLineEndType.None;
		}
		if (KeywordTable.LineEndTypes == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(6);
			table.Add(PdfNamedAction.b("", 7), 0);
			table.Add(PdfNamedAction.b("", 7), 1);
			table.Add(PdfNamedAction.b("", 7), 2);
			table.Add(PdfNamedAction.b("", 7), 3);
			table.Add(PdfNamedAction.b("", 7), 4);
			table.Add(PdfNamedAction.b("", 7), 5);
			KeywordTable.LineEndTypes = table;
		}
		int index;
		if (!KeywordTable.LineEndTypes.TryGetValue(value, out index))
		{
			return DmlLineEndType.None;
		}
		switch (index)
		{
			case 0:
				return DmlLineEndType.None;
			case 1:
				return DmlLineEndType.TriangleArrowHead;
			case 2:
				return DmlLineEndType.StealthArrow;
			case 3:
				return DmlLineEndType.Diamond;
			case 4:
				return DmlLineEndType.Oval;
			case 5:
				return DmlLineEndType.ArrowHead;
			default:
				return DmlLineEndType.None;
		}
	}

	/// <summary>
	/// When the attribute is missing or unknown, the dash object is returned without a preset being
	/// set on it.
	/// </summary>
	private LineStyleList ReadPresetDash()
	{
		DashStyle2 dash = new DashStyle2();
		string value = Reader.ReadAttribute(PdfNamedAction.b("", 3), string.Empty);
		if (value == null)
		{
			return dash;
		}
		if (KeywordTable.PresetDashes == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(11);
			table.Add(PdfNamedAction.b("", 3), 0);
			table.Add(PdfNamedAction.b("", 3), 1);
			table.Add(PdfNamedAction.b("", 3), 2);
			table.Add(PdfNamedAction.b("", 3), 3);
			table.Add(PdfNamedAction.b("", 3), 4);
			table.Add(PdfNamedAction.b("", 3), 5);
			table.Add(PdfNamedAction.b("", 3), 6);
			table.Add(PdfNamedAction.b("", 3), 7);
			table.Add(PdfNamedAction.b("", 3), 8);
			table.Add(PdfNamedAction.b("", 3), 9);
			table.Add(PdfNamedAction.b("", 3), 10);
			KeywordTable.PresetDashes = table;
		}
		int index;
		if (!KeywordTable.PresetDashes.TryGetValue(value, out index))
		{
			return dash;
		}
		switch (index)
		{
			case 0:
				dash.SetPreset(DmlPresetDashType.Solid);
				break;
			case 1:
				dash.SetPreset(DmlPresetDashType.Dot);
				break;
			case 2:
				dash.SetPreset(DmlPresetDashType.Dash);
				break;
			case 3:
				dash.SetPreset(DmlPresetDashType.LargeDash);
				break;
			case 4:
				dash.SetPreset(DmlPresetDashType.DashDot);
				break;
			case 5:
				dash.SetPreset(DmlPresetDashType.LargeDashDot);
				break;
			case 6:
				dash.SetPreset(DmlPresetDashType.LargeDashDotDot);
				break;
			case 7:
				dash.SetPreset(DmlPresetDashType.SystemDash);
				break;
			case 8:
				dash.SetPreset(DmlPresetDashType.SystemDot);
				break;
			case 9:
				dash.SetPreset(DmlPresetDashType.SystemDashDot);
				break;
			case 10:
				dash.SetPreset(DmlPresetDashType.SystemDashDotDot);
				break;
		}
		return dash;
	}

	/// <summary>
	/// Matching children become start/end pairs in document order; every other child is skipped.
	/// </summary>
	private LineStyleList ReadCustomDash()
	{
		GradientStopList stops = new GradientStopList();
		while (Reader.ReadChild(PdfNamedAction.b("", 11)))
		{
			string name = Reader.LocalName();
			if (name != null && name == PdfNamedAction.b("", 11))
			{
				stops.Items().Add(ReadDashStop());
			}
			else
			{
				SkipElement();
			}
		}
		return stops;
	}

	/// <summary>
	/// Each bound falls back to 0 when its attribute is missing.
	/// </summary>
	private Bounds2 ReadDashStop()
	{
		Bounds2 stop = new Bounds2();
		stop.SetStart(new ScaleValue(Reader.ReadAttribute(PdfNamedAction.b("", 7), 0d)));
		stop.SetEnd(new ScaleValue(Reader.ReadAttribute(PdfNamedAction.b("", 7), 0d)));
		return stop;
	}

	private void ReadAttributes(OutlineStyle style)
	{
		style.SetWidth(ReadWidth());
		style.SetCompound(ReadCompound());
		style.SetCap(ReadCap());
		style.SetAlignment(ReadAlignment());
	}

	/// <summary>
	/// Only the inset keyword gives inset alignment; any other value yields center.
	/// </summary>
	private DmlPenAlignment ReadAlignment()
	{
		string value = Reader.ReadAttribute(PdfNamedAction.b("", 15), string.Empty);
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 15))
			{
				return DmlPenAlignment.CenterAlignment;
			}
			if (value == PdfNamedAction.b("", 15))
			{
				return DmlPenAlignment.InsetAlignment;
			}
		}
		return DmlPenAlignment.CenterAlignment;
	}

	/// <summary>
	/// Flat is returned both for its own keyword and for any unmatched or missing value.
	/// </summary>
	private DmlLineEndingCapType ReadCap()
	{
		string value = Reader.ReadAttribute(PdfNamedAction.b("", 8), string.Empty);
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlLineEndingCapType.RoundLineCap;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlLineEndingCapType.SquareLineCap;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlLineEndingCapType.FlatLineCap;
			}
		}
		return DmlLineEndingCapType.FlatLineCap;
	}

	/// <summary>
	/// Unmatched or missing values fall back to a single line.
	/// </summary>
	private DmlCompoundLineType ReadCompound()
	{
		string value = Reader.ReadAttribute(PdfNamedAction.b("", 8), string.Empty);
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlCompoundLineType.SingleLine;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlCompoundLineType.DoubleLines;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlCompoundLineType.ThickThinDoubleLines;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlCompoundLineType.ThinThickDoubleLines;
			}
			if (value == PdfNamedAction.b("", 8))
			{
				return DmlCompoundLineType.ThinThickThinTripleLines;
			}
		}
		return DmlCompoundLineType.SingleLine;
	}

	/// <summary>
	/// Returned as read, with 0 when the attribute is missing; no unit conversion happens here.
	/// </summary>
	private double ReadWidth()
	{
		return Reader.ReadAttribute(PdfNamedAction.b("", 18), 0d);
	}
}
