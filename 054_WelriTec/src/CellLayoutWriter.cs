/*
 * Walks the tokens under the reader's current position and applies each recognized measurement,
 * converted to inches, to the marker.
 */
using WelriTec;

internal class CellLayoutWriter
{
	private CellLayoutWriter()
	{
	}

	internal static void ApplyCellLayout(RtfDocumentReader reader, RangeMarker marker, bool isNested)
	{
		int key = 12;
		NodeCursor cursor = reader.CurrentToken();
		while (cursor.ᜧ())
		{
			// Border attributes are tried first; a token they accept skips the measurement checks
			// below.
			if (RtfDocumentReader.ReadBorderAttributes(cursor, marker.ᜃ()))
			{
				continue;
			}
			string text = cursor.ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", key))
			{
				// The inch value is parsed as a double and narrowed to float before being stored.
				marker.ᜀ((float)DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
			}
			else if (text == BookmarkStart.b("", key))
			{
				marker.ᜁ((float)DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
			}
		}
	}
}
