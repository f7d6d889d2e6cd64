/*
 * Fills a value list with the category labels for a chart axis and sets that axis's scale to
 * match. ReadArrayValues takes one of three paths. Separator kinds on a non-selectable axis are
 * laid out from their data bounds through LayoutAxis. Otherwise the series are split into primary
 * and secondary sets and the axis orientation is resolved from the page's node list. A Date axis
 * is then handed to BuildGroups, and any other axis gets labels built from the nodes or from
 * 1-based indexes. ResolveArrayResult and CanReadAsArray both rely on MatchesArrayType to decide
 * whether the node list can be read as an array of numeric or date values.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArrayConstantReader
{
	internal static void ReadArrayValues(Canvas canvas, LogarithmicAxis axis, ArrayList values, Rectangle bounds, PatternKind2 kind, SegmentCollection segments, bool option)
	{
		values.Clear();
		PagePreview preview = axis.Owner2();
		// maxWidth caps how many node labels are read, and it also sets the axis offset at the
		// end.
		int maxWidth = MaxGroupWidth(segments.Items);

		if (IsSeparatorKind(kind) && !axis.isSelectable)
		{
			double low, high;
			GetBounds(segments.Items, out low, out high, axis);
			// A Scatter chart whose bounds are both zero still gets a nonzero interval of 1.
			if (kind == PatternKind2.Scatter && low == 0d && high == 0d)
			{
				axis.Interval(1d);
			}

			for (int seriesIndex = 0; seriesIndex < segments.Count; seriesIndex++)
			{
				ChartSeries2 series = segments.SegmentAt(seriesIndex);
				double seriesLow, seriesHigh;
				SegmentCollection single = new SegmentCollection(preview);
				single.Attach(series);
				GetBounds(single.Items, out seriesLow, out seriesHigh, axis);
				// A series whose own bounds are both zero gets 1-based widths, so sample 0 gets 1
				// and sample 2 gets 3.
				if (seriesLow == 0d && seriesHigh == 0d)
				{
					SampleCollection2 samples = series.Points();
					for (int sampleIndex = 0; sampleIndex < samples.Count; sampleIndex++)
					{
						samples.GetSample(sampleIndex).SetWidthValue(sampleIndex + 1);
					}
				}
			}

			axis.CenterVertically();
			axis.PrintComments();
			// The bounds are computed again because the widths set above can change the earlier
			// low and high.
			bool hasValues = GetBounds(segments.Items, out low, out high, axis);
			LayoutAxis(canvas, axis, high, low, hasValues, values, kind, bounds, true, segments.SegmentAt(0));
			return;
		}

		SegmentCollection secondary = new SegmentCollection(preview);
		SegmentCollection primary = new SegmentCollection(preview);
		double top = 0d;

		if (axis.isSelectable)
		{
			// Bubble series go to the secondary set and every other series goes to the primary
			// set.
			foreach (ChartSeries2 series in segments)
			{
				if (series.LastToken() != PatternKind2.Bubble)
				{
					primary.Attach(series);
				}
				else
				{
					secondary.Attach(series);
				}
			}

			axis.CenterVertically();
			axis.PrintComments();
			double bottom;
			bool hasSecondary = GetBounds(secondary.Items, out bottom, out top, axis);
			// Rounding up lets top act as an inclusive index limit when the labels are padded
			// later, so 4.2 becomes 5.
			top = Math.Ceiling(top);
			if (axis.HeaderText() == "")
			{
				LayoutAxis(canvas, axis, top, bottom, hasSecondary, values, PatternKind2.Bubble, bounds, true, secondary.SegmentAt(0));
				return;
			}
		}
		else
		{
			primary = segments;
		}

		// This must run before the Date check, because it may switch an Automatic axis to Date or
		// a non-matching axis to Category.
		ResolveArrayResult(axis);
		if (axis.Orientation() == Orientation2.Date)
		{
			BuildGroups(canvas, axis, bounds, kind, primary, option);
			return;
		}

		ArrayList nodes;
		// A nonzero Mode2 selects the secondary lists, the same choice made in ResolveArrayResult
		// and CanReadAsArray.
		if (axis.Mode2() != 0)
		{
			nodes = preview.PageListHost().SecondaryList;
		}
		else
		{
			nodes = preview.PageListHost().PrimaryList;
		}

		if (nodes.Count > 0)
		{
			bool hasStrings = HasStringElements(nodes);
			// No more than maxWidth labels are taken, even when there are more nodes.
			for (int index = 0; index < nodes.Count && index < maxWidth; index++)
			{
				ModelNode node = (ModelNode)nodes[index];
				// hasStrings is computed once over all nodes. When any node holds a string, each
				// enabled node's value is read as an Excel serial date and formatted with the
				// node's name passed as context.
				if (node.IsEnabled() && hasStrings)
				{
					DateTime date = RenderHelpers.FromExcelSerial(Convert.ToDouble(node.GetValue()), preview.IsDirty());
					string text = NumberFormatter.FormatWithContext(preview.RendererHost(), date, node.GetName());
					values.Add(text);
				}
				else
				{
					values.Add(node.GetValue());
				}
			}

			for (int seriesIndex = 0; seriesIndex < primary.Count; seriesIndex++)
			{
				ChartSeries2 series = primary.SegmentAt(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.Points().Count; pointIndex++)
				{
					// Each point gets a 1-based scale factor that matches its label position.
					series.Points().GetSample(pointIndex).SetScaleFactor(pointIndex + 1);
				}
			}
		}
		else if (kind == PatternKind2.Stock)
		{
			// With no nodes, a Stock chart is numbered 1 to the point count of the series returned
			// by FindByMarker(0). A matching ModelNode is added to the host's own node list, so
			// later reads see a list that is already filled.
			for (int index = 1; index <= primary.FindByMarker(0).PointsRef().Count; index++)
			{
				values.Add(Convert.ToDouble(index));
				nodes.Add(new ModelNode(null, index));
			}
		}
		else
		{
			for (int index = 1; index <= maxWidth; index++)
			{
				values.Add(Convert.ToDouble(index));
				nodes.Add(new ModelNode(null, index));
			}

			if (axis.isSelectable)
			{
				// A selectable axis is padded up to top, so maxWidth 3 and top 5 add 4 and 5.
				// Nothing is added when top does not exceed maxWidth.
				for (int index = maxWidth + 1; index <= top; index++)
				{
					values.Add(Convert.ToDouble(index));
					nodes.Add(new ModelNode(null, index));
				}
			}

			for (int seriesIndex = 0; seriesIndex < primary.Count; seriesIndex++)
			{
				ChartSeries2 series = primary.SegmentAt(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.Points().Count; pointIndex++)
				{
					series.Points().GetSample(pointIndex).SetScaleFactor(pointIndex + 1);
				}
			}
		}

		if (axis.isSelectable)
		{
			axis.BottomMargin(1d);
			// The offset is the larger of the two limits, which matches the length of the label
			// list built above.
			axis.Offset(maxWidth > top ? maxWidth : top);
		}
		else
		{
			axis.BottomMargin(1d);
			axis.Offset(maxWidth);
		}

		axis.Interval(1d);
		// Step is set to half of TopMargin, and it is read only after Interval has been set.
		axis.Step(axis.TopMargin() / 2d);
	}

	/// <summary>
	/// Returns true at the first node whose value has TypeCode String.
	/// </summary>
	private static bool HasStringElements(ArrayList nodes)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			ModelNode node = (ModelNode)nodes[index];
			TypeCode code = Type.GetTypeCode(node.GetValue().GetType());
			if (code == TypeCode.String)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Leaves the orientation alone when buckets already exist or the node list is empty. Otherwise
	/// an Automatic axis becomes Date when the nodes match, and any other orientation becomes
	/// Category when they do not.
	/// </summary>
	private static void ResolveArrayResult(LogarithmicAxis axis)
	{
		PagePreview preview = axis.Owner2();
		ArrayList nodes;
		ArrayList[] buckets;
		if (axis.Mode2() != 0)
		{
			nodes = preview.PageListHost().SecondaryList;
			buckets = preview.PageListHost().SecondaryBuckets;
		}
		else
		{
			nodes = preview.PageListHost().PrimaryList;
			buckets = preview.PageListHost().PrimaryBuckets;
		}

		if (buckets != null)
		{
			return;
		}
		if (nodes.Count == 0)
		{
			return;
		}

		bool matches = MatchesArrayType(nodes, axis.Orientation());
		if (axis.Orientation() == Orientation2.Automatic)
		{
			if (matches)
			{
				axis.Orientation(Orientation2.Date);
			}
		}
		else if (!matches && nodes.Count > 0)
		{
			axis.Orientation(Orientation2.Category);
		}
	}

	/// <summary>
	/// Returns false for null, and lowercases the format before searching it for markers.
	/// </summary>
	private static bool HasSpecialMarker(string format)
	{
		if (format == null)
		{
			return false;
		}
		format = format.ToLower();
		if (format.IndexOf("") != -1 || format.IndexOf("") != -1)
		{
			return true;
		}
		if (format.IndexOf("") == -1)
		{
			return false;
		}
		if (format.IndexOf("") != -1 || format.IndexOf("") != -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A Category axis or existing buckets never qualify. An Automatic axis follows the match
	/// result, and any other orientation qualifies when the nodes match or the list is empty.
	/// </summary>
	private static bool CanReadAsArray(LogarithmicAxis axis)
	{
		if (axis.Orientation() == Orientation2.Category)
		{
			return false;
		}

		PagePreview preview = axis.Owner2();
		ArrayList nodes;
		ArrayList[] buckets;
		if (axis.Mode2() != 0)
		{
			nodes = preview.PageListHost().SecondaryList;
			buckets = preview.PageListHost().SecondaryBuckets;
		}
		else
		{
			nodes = preview.PageListHost().PrimaryList;
			buckets = preview.PageListHost().PrimaryBuckets;
		}

		if (buckets != null)
		{
			return false;
		}

		bool matches = MatchesArrayType(nodes, axis.Orientation());
		if (axis.Orientation() == Orientation2.Automatic)
		{
			return matches;
		}
		if (matches)
		{
			return true;
		}
		return nodes.Count <= 0;
	}

	/// <summary>
	/// Unless the orientation is Date, the first node must be enabled and carry the marker. After
	/// that, every node that is not locked or skipped must be Boolean, Int32, Double or DateTime.
	/// For example, {1, 2.5, true} matches while {1, "a"} does not.
	/// </summary>
	private static bool MatchesArrayType(ArrayList nodes, Orientation2 orientation)
	{
		if (nodes.Count <= 0)
		{
			return false;
		}

		ModelNode first = (ModelNode)nodes[0];
		if (!(first.IsEnabled() && HasSpecialMarker(first.GetName())) && orientation != Orientation2.Date)
		{
			return false;
		}

		bool allNumeric = true;
		bool allSkipped = true;
		for (int index = 0; index < nodes.Count; index++)
		{
			ModelNode node = (ModelNode)nodes[index];
			if (node.IsLocked())
			{
				continue;
			}
			if (node.GetValue() != null && node.GetValue().ToString().Equals(""))
			{
				continue;
			}

			allSkipped = false;
			bool isBlank = false;
			if (node.GetValue() == null)
			{
				isBlank = true;
			}
			else if (node.GetValue().Equals(""))
			{
				isBlank = true;
			}

			if (isBlank)
			{
				allNumeric = false;
				break;
			}

			bool isNumeric = false;
			TypeCode code = Type.GetTypeCode(node.GetValue().GetType());
			switch (code)
			{
				case TypeCode.Boolean:
				case TypeCode.Int32:
				case TypeCode.Double:
				case TypeCode.DateTime:
					isNumeric = true;
					break;
			}

			if (!isNumeric)
			{
				allNumeric = false;
				break;
			}
		}

		if (!allNumeric)
		{
			return false;
		}
		// When every node was skipped, the list does not count as a match.
		return !allSkipped;
	}

	/// <summary>
	/// True only for the six error kinds listed below.
	/// </summary>
	private static bool IsErrorKind(PatternKind2 kind)
	{
		switch (kind)
		{
			case PatternKind2.ErrorNull:
			case PatternKind2.ErrorDivision:
			case PatternKind2.ErrorValue:
			case PatternKind2.ErrorReference:
			case PatternKind2.ErrorName:
			case PatternKind2.ErrorNumber:
				return true;
		}
		return false;
	}
}
