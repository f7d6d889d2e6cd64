/*
 * Turns a direction keyword into a rule and applies it to data markers. The string overload
 * lowercases its input and looks it up among "vertical" and "horizontal". A match returns a clone
 * carrying that direction, and null, empty or unknown text returns null. The marker overload
 * writes the stored direction onto a marker, which must not be null.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

[ProcessorAttribute]
internal class DataMarkerRule : FormulaToken3
{
	private static readonly SortedList<string, DataMarkerDirection> Directions = new SortedList<string, DataMarkerDirection>(2)
	{
		{
			"vertical",
			DataMarkerDirection.Vertical
		},
		{
			"horizontal",
			DataMarkerDirection.Horizontal
		}
	};

	private DataMarkerDirection direction;

	public override FormulaToken3 __n5feceb66ffc86f38d952786c(string source)
	{
		DataMarkerRule result = null;
		string text = source;
		if (text != null && text.Length > 0 && Directions.TryGetValue(source.ToLower(), out var value))
		{
			result = (DataMarkerRule)Clone();
			result.direction = value;
		}
		return result;
	}

	public override void __n5feceb66ffc86f38d952786c(DataMarker marker)
	{
		if (marker == null)
		{
			throw new ArgumentNullException("extension");
		}
		marker.Direction = direction;
	}

	public override bool IsConstant()
	{
		return true;
	}
}
