/*
 * Turns marker text into a vertical or horizontal direction and later passes that direction to a
 * marker writer. Parse lowercases the text before looking it up in a two-entry static table, so
 * matching ignores case. A successful parse returns a clone that carries the direction and leaves
 * this instance unchanged. Null, empty or unknown text yields null.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.TemplateMarkers;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[DataMarkerAttribute]
internal class DataMarker : ReferenceParser
{
	private static readonly SortedList<string, DataMarkerDirection> directions;

	private DataMarkerDirection direction;

	static DataMarker()
	{
		int num = 3;
		directions = new SortedList<string, DataMarkerDirection>(2);
		directions.Add(RecordTableEnumerator.b("", num), DataMarkerDirection.Vertical);
		directions.Add(RecordTableEnumerator.b("", num), DataMarkerDirection.Horizontal);
	}

	public override ReferenceParser Parse(string text)
	{
		// Stays null when the lookup fails, so unknown text returns null.
		DataMarker result = default(DataMarker);
		DataMarkerDirection value = default(DataMarkerDirection);
		if (text != null)
		{
			if (text.Length == 0)
			{
				result = null;
			}
			else if (directions.TryGetValue(text.ToLower(), out value))
			{
				// Cloning leaves this instance free to parse further text.
				result = (DataMarker)Clone();
				result.direction = value;
			}
			return result;
		}
		return null;
	}

	public override void Write(MarkerWriter writer)
	{
		int num = 16;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		writer.SetDirection(direction);
	}

	[SpecialName]
	public override bool IsRelative()
	{
		return true;
	}
}
