/*
 * Reads one section's attributes and child elements from the writer's shared tokenizer into a new
 * SectionProperties, and attaches it to the reader state only if at least one value was set.
 * WriteSection fixes the order of work: attributes first, then page borders, then a lines-per-page
 * conversion, then child elements (columns and a background image), then line numbering taken from
 * the writer's current list node. ApplyPageBorders reads the cache, options and layout objects
 * from the state, which are the same objects the attribute pass hands to DocumentWriter helpers.
 * Every method reads from the same tokenizer, so each one continues from wherever the previous
 * call left the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Static helpers only; the private constructor blocks instances and the static constructor sets
/// the border-space limit.
/// </summary>
internal class SectionLayoutWriter
{
	/// <summary>
	/// Upper limit (31) for a border's space; ApplyPageBorder and IsFromPageEdge compare space and
	/// distance against it.
	/// </summary>
	private static readonly double MaxBorderSpace;

	private SectionLayoutWriter()
	{
	}

	internal static void WriteSection(DocumentWriter writer, ReaderState state)
	{
		SectionProperties properties = new SectionProperties(writer.TargetDocument());
		ReadSectionAttributes(writer, state, properties);
		ApplyPageBorders(properties, state);
		if (properties.GetLinesPerPage() != 0)
		{
			// Turns a lines-per-page count into a line pitch, which is the usable height divided
			// by the line count, minus 0.25. For example, height 792 with margins of 72 and 72 and
			// 40 lines gives 648 / 40 - 0.25 = 15.95, stored under key 2170. The count is then
			// cleared, so only the pitch is kept.
			properties.SetValue(2170, (properties.GetPageHeight() - properties.GetTopMargin() - properties.GetBottomMargin()) / properties.GetLinesPerPage() - 0.25f);
			properties.SetLinesPerPage(0);
		}
		ReadSectionElements(writer, properties);
		if (writer.CurrentList() != null)
		{
			// int.Parse throws if the count-by text is null or not an integer.
			properties.SetLineNumberingStep(int.Parse(writer.CurrentList().GetCountBy()));
			if (writer.CurrentList().GetRestart() == BookmarkStart.b("", 5))
			{
				properties.SetLineNumberingRestartMode(LineNumberingRestartMode.RestartPage);
			}
			else
			{
				properties.SetLineNumberingRestartMode(LineNumberingRestartMode.Continuous);
			}
			if (writer.CurrentList().GetDistance() != null)
			{
				// The distance is read as twips and stored in points, so 360 becomes 18.
				properties.SetLineNumberingDistance((float)UnitConverter3.TwipsToPoints(UnitConverter3.ParseInt(writer.CurrentList().GetDistance())));
			}
		}
		if (properties.Count > 0)
		{
			state.SetHost(properties);
		}
	}

	/// <summary>
	/// Resets the column count, collection and equal-width flag before reading, so stale values
	/// never carry over. A count attribute turns equal width back on.
	/// </summary>
	internal static void WriteColumns(DocumentWriter writer, SectionProperties properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		properties.SetColumnCount(0);
		properties.SetColumns(new ColumnCollection(writer.TargetDocument()));
		properties.SetEqualColumnWidth(false);
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 9))
			{
				properties.SetLineBetween(reader.GetBoolValue());
			}
			else if (name == BookmarkStart.b("", 9))
			{
				properties.SetColumnCount(UnitConverter3.ParseInt(reader.GetValue()));
				properties.SetEqualColumnWidth(true);
			}
		}
		// Holds each column's space-before, kept at the same index as its column in the
		// collection.
		ArrayList spacings = new ArrayList();
		float totalWidth = 0f;
		float lastSpacing = 0f;
		while (reader.MoveToNextChild(BookmarkStart.b("", 9)))
		{
			string name = reader.GetName();
			if (name == BookmarkStart.b("", 9))
			{
				Column column = ReadColumn(writer, properties, spacings, ref lastSpacing);
				properties.GetColumns().Add(column);
				// Each width is truncated to an int before it is added to the total.
				totalWidth += (int)column.Width;
			}
			else if (name == BookmarkStart.b("", 9))
			{
				properties.SetHasSeparator(true);
				SkipAttributes(writer);
			}
			else
			{
				reader.Skip();
			}
		}
		if (properties.GetColumns().Count > 0)
		{
			// Removes the trailing space-after from the last column, because no column follows it.
			properties.GetColumns()[properties.GetColumns().Count - 1].Space -= lastSpacing;
		}
		// The scale is the sum of declared widths over the usable page width. For example, widths
		// 300 + 300 on a page of 612 with margins 72 and 72 give 600 / 468 ≈ 1.28, so each width
		// becomes about 234. A scale of zero or less falls back to 1.
		double scale = totalWidth / (properties.GetPageWidth() - properties.GetMargins().Left - properties.GetMargins().Right);
		scale = (scale > 0.0) ? scale : 1.0;
		for (int i = 0; i < properties.GetColumns().Count; i++)
		{
			Column column = properties.GetColumns()[i];
			float width = (float)(column.Width / scale);
			float nextSpacing = 0f;
			if (i < properties.GetColumns().Count - 1)
			{
				// For every column except the last, the gap is this column's space minus the next
				// column's space-before.
				nextSpacing = column.Space - (float)spacings[i + 1];
			}
			column.Width = width - (float)spacings[i] - nextSpacing;
		}
		// When there are no column children, builds GetColumnCount equal columns in twips and
		// converts them to points by dividing by 20. Page 12240, margins 1440 and 1440, count 2,
		// spacing 720 and gutter 0 give (12240 - 2880 - 720) / 2 / 20 = 216 wide, with space 36.
		if (properties.GetColumns().Count == 0)
		{
			for (int i = 0; i < properties.GetColumnCount(); i++)
			{
				Column column = new Column(writer.TargetDocument());
				column.Space = properties.GetColumnSpacing() / 20f;
				column.Width = (properties.GetPageWidth() - properties.GetLeftMargin() - properties.GetRightMargin() - (properties.GetColumnCount() - 1) * properties.GetColumnSpacing() - properties.GetMargins().Gutter * 20f) / properties.GetColumnCount() / 20f;
				properties.GetColumns().Add(column);
			}
		}
	}

	/// <summary>
	/// A space-before value is added to the previous column's Space, so each gap belongs to the
	/// column on its left. lastSpacing is overwritten by every column, so after the loop it holds
	/// the final column's space-after. The spacings list gets 0 when no space-before is given.
	/// </summary>
	private static Column ReadColumn(DocumentWriter writer, SectionProperties properties, ArrayList spacings, ref float lastSpacing)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		Column column = new Column(properties.Document);
		float spaceBefore = 0f;
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 9))
			{
				column.Width = ValueConverter2.ParseRoundedInt(reader.GetValue().Replace(BookmarkStart.b("", 9), ""));
			}
			else if (name == BookmarkStart.b("", 9))
			{
				spaceBefore = (float)UnitConverter3.ParseDouble(reader.GetValue());
				if (properties.GetColumns().Count > 0)
				{
					properties.GetColumns()[properties.GetColumns().Count - 1].Space += spaceBefore;
				}
			}
			else if (name == BookmarkStart.b("", 9))
			{
				lastSpacing = (float)UnitConverter3.ParseDouble(reader.GetValue());
				column.Space += (float)UnitConverter3.ParseDouble(reader.GetValue());
			}
		}
		spacings.Add(spaceBefore);
		return column;
	}

	/// <summary>
	/// Consumes the separator element's attributes so the cursor moves past them.
	/// </summary>
	private static void SkipAttributes(DocumentWriter writer)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.MoveToNextAttribute())
		{
		}
	}

	private static void ReadSectionElements(DocumentWriter writer, SectionProperties properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		// Child elements other than the two recognised names are skipped whole.
		while (reader.MoveToNextChild(BookmarkStart.b("", 11)))
		{
			string name = reader.GetName();
			if (name == BookmarkStart.b("", 11))
			{
				WriteColumns(writer, properties);
			}
			else if (name == BookmarkStart.b("", 11))
			{
				ShapeObject shapeObject = new ShapeObject((IDocument)writer.TargetDocument(), ShapeType.Image);
				ShapeImageLinker.ApplyImageSource(writer, shapeObject, BookmarkStart.b("", 11));
				// The background is set and shown only when an image actually loaded.
				if (shapeObject.ImageData.HasImage)
				{
					writer.TargetDocument().SetBackgroundImage(shapeObject);
					writer.TargetDocument().ViewSetup.DisplayBackgroundShape = true;
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static void ReadSectionAttributes(DocumentWriter writer, ReaderState state, SectionProperties properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.MoveToNextAttribute())
		{
			// Each attribute is first offered to three DocumentWriter helpers, and one that a
			// helper takes is not matched again below.
			if (DocumentWriter.ApplyRunProperties(reader, state.GetCache()) || DocumentWriter.ApplyBorderProperties(reader, state.GetOptions()) || DocumentWriter.ApplyFontProperties(reader, state.GetLayout()))
			{
				continue;
			}
			string text = reader.GetName();
			if (text == null)
			{
				continue;
			}
			// The name map is built once, on first use, in the shared LookupTables and reused by
			// every later call. Names not in it are ignored.
			if (LookupTables.SectionAttributeMap == null)
			{
				LookupTables.SectionAttributeMap = new Dictionary<string, int>(9)
				{
					{
						BookmarkStart.b("", 19),
						0
					},
					{
						BookmarkStart.b("", 19),
						1
					},
					{
						BookmarkStart.b("", 19),
						2
					},
					{
						BookmarkStart.b("", 19),
						3
					},
					{
						BookmarkStart.b("", 19),
						4
					},
					{
						BookmarkStart.b("", 19),
						5
					},
					{
						BookmarkStart.b("", 19),
						6
					},
					{
						BookmarkStart.b("", 19),
						7
					},
					{
						BookmarkStart.b("", 19),
						8
					}
				};
			}
			int index;
			if (!LookupTables.SectionAttributeMap.TryGetValue(text, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				// One specific value leaves the page number style unchanged.
				if (reader.GetValue() != BookmarkStart.b("", 19))
				{
					properties.SetPageNumberStyle(DocEnumConverter.ParsePageNumberStyle(reader.GetValue()));
				}
				break;
			case 1:
				properties.SetValue(2260, (float)UnitConverter3.ParseDouble(reader.GetValue()));
				break;
			case 2:
				properties.SetValue(2270, (float)UnitConverter3.ParseDouble(reader.GetValue()));
				break;
			case 3:
				properties.SetValue(2210, DocEnumConverter.ParseVerticalAlignment(reader.GetValue()));
				break;
			case 4:
				ApplyTextOrientation(properties, reader.GetValue());
				break;
			case 5:
				// This flag later becomes every page border's Shadow in ApplyPageBorder.
				state.SetEnabled(UnitConverter3.ParseBool(reader.GetValue()));
				break;
			case 6:
				writer.TargetDocument().Background.Color = UnitConverter3.ParseColor(reader.GetValue());
				break;
			case 7:
			{
				// Only two pitch values are recognised; any other value leaves key 2430 unset.
				string pitch = reader.GetValue();
				if (pitch == BookmarkStart.b("", 19))
				{
					properties.SetValue(2430, GridPitchType.LinesOnly);
				}
				else if (pitch == BookmarkStart.b("", 19))
				{
					properties.SetValue(2430, GridPitchType.CharsAndLine);
				}
				break;
			}
			case 8:
				// int.Parse throws on a value that is not an integer.
				properties.SetValue(2640, int.Parse(reader.GetValue()));
				break;
			}
		}
		// Line numbering is set only when the node's mode matches. The step defaults to 1 and is
		// replaced by the rounded count-by when present. Restart-per-page is set only on a match,
		// and otherwise stays unset.
		ContentNode node = writer.CurrentList();
		if (node != null && node.GetLineNumberingMode() == BookmarkStart.b("", 19))
		{
			properties.SetAttr(2120, 1);
			if (StringHelper.HasValue(node.GetCountBy()))
			{
				properties.SetAttr(2120, ValueConverter2.ParseRoundedInt(node.GetCountBy()));
			}
			if (StringHelper.HasValue(node.GetDistance()))
			{
				properties.SetAttr(2400, UnitConverter3.ParseInt(node.GetDistance()));
			}
			if (node.GetRestart() == BookmarkStart.b("", 19))
			{
				properties.SetAttr(2110, LineNumberingRestartMode.RestartPage);
			}
		}
	}

	/// <summary>
	/// Always writes both keys: 2440 becomes downward or horizontal, and 2450 true or false,
	/// according to which of the compared values match.
	/// </summary>
	internal static void ApplyTextOrientation(SectionProperties properties, string value)
	{
		if (value == BookmarkStart.b("", 12) || value == BookmarkStart.b("", 12))
		{
			properties.SetValue(2440, WelriTec.Fields.Shape.TextOrientation.Downward);
		}
		else
		{
			properties.SetValue(2440, WelriTec.Fields.Shape.TextOrientation.Horizontal);
		}
		if (value == BookmarkStart.b("", 12) || value == BookmarkStart.b("", 12))
		{
			properties.SetValue(2450, true);
		}
		else
		{
			properties.SetValue(2450, false);
		}
	}

	private static void ApplyPageBorders(SectionProperties properties, ReaderState state)
	{
		BorderSet2 borderSet = state.GetCache();
		BorderMargins margins = state.GetLayout();
		BorderLayout layout = state.GetOptions();
		// The offset origin must be settled before the four sides are applied, because
		// ApplyPageBorder reads it and may change it.
		if (!IsMeasuredFromPageEdge(margins, layout))
		{
			properties.SetPageBorderOffsetFrom(PageBorderOffsetFrom.Text);
		}
		else
		{
			properties.SetPageBorderOffsetFrom(PageBorderOffsetFrom.PageEdge);
		}
		ApplyPageBorder(properties, state, 2, 2300, borderSet.Top, margins.Top, layout.GetVerticalOffsets().GetTopDistance(), layout.GetVerticalOffsets().GetTopFlag());
		ApplyPageBorder(properties, state, 3, 2310, borderSet.Bottom, margins.Left, layout.GetVerticalOffsets().GetBottomDistance(), layout.GetVerticalOffsets().GetBottomFlag());
		ApplyPageBorder(properties, state, 1, 2280, borderSet.Left, margins.Bottom, layout.GetHorizontalOffsets().GetLeftDistance(), layout.GetHorizontalOffsets().GetLeftFlag());
		ApplyPageBorder(properties, state, 4, 2290, borderSet.Right, margins.Right, layout.GetHorizontalOffsets().GetRightDistance(), layout.GetHorizontalOffsets().GetRightFlag());
	}

	/// <summary>
	/// Copies type, colour and width when a source border exists. For a side flagged from the edge,
	/// the distance key gets distance + space, plus the line width when a source exists. If space
	/// is over 31 or the origin is the page edge, space becomes distance (and the origin switches
	/// to page edge) when distance ≤ 31 and the side is flagged; otherwise space is clamped to 31.
	/// For example, space 40, distance 24, flagged gives 24; space 40, distance 50 gives 31.
	/// </summary>
	private static void ApplyPageBorder(SectionProperties properties, ReaderState state, int borderIndex, int distanceKey, BorderFactory source, double space, double distance, bool fromEdge)
	{
		Border border = properties.GetBorders()[borderIndex] as Border;
		if (source != null)
		{
			border.BorderType = source.GetBorderType();
			border.Color = source.GetColor();
			border.LineWidth = (float)source.GetWidth();
		}
		if (fromEdge)
		{
			properties.SetValue(distanceKey, (float)(distance + space) + ((source == null) ? 0f : border.LineWidth));
		}
		if (space > MaxBorderSpace || properties.GetPageBorderOffsetFrom() == PageBorderOffsetFrom.PageEdge)
		{
			if (distance <= MaxBorderSpace && fromEdge)
			{
				space = distance;
				properties.SetPageBorderOffsetFrom(PageBorderOffsetFrom.PageEdge);
			}
			else
			{
				space = MaxBorderSpace;
			}
		}
		border.Space = MathUtil.RoundToInt(space);
		border.Shadow = state.GetEnabled();
	}

	/// <summary>
	/// True as soon as any one side qualifies.
	/// </summary>
	private static bool IsMeasuredFromPageEdge(BorderMargins margins, BorderLayout layout)
	{
		if (IsFromPageEdge(margins.Top, layout.GetVerticalOffsets().GetTopDistance(), layout.GetVerticalOffsets().GetTopFlag()))
		{
			return true;
		}
		if (IsFromPageEdge(margins.Left, layout.GetVerticalOffsets().GetBottomDistance(), layout.GetVerticalOffsets().GetBottomFlag()))
		{
			return true;
		}
		if (IsFromPageEdge(margins.Bottom, layout.GetHorizontalOffsets().GetLeftDistance(), layout.GetHorizontalOffsets().GetLeftFlag()))
		{
			return true;
		}
		return IsFromPageEdge(margins.Right, layout.GetHorizontalOffsets().GetRightDistance(), layout.GetHorizontalOffsets().GetRightFlag());
	}

	/// <summary>
	/// True only for space over 31, distance at most 31 and the flag set. For example, space 40,
	/// distance 20 and true gives true; space 20 gives false.
	/// </summary>
	private static bool IsFromPageEdge(double space, double distance, bool fromEdge)
	{
		if (!(space > MaxBorderSpace))
		{
			return false;
		}
		if (!(distance <= MaxBorderSpace))
		{
			return false;
		}
		return fromEdge;
	}

	static SectionLayoutWriter()
	{
		MaxBorderSpace = 31.0;
	}
}
