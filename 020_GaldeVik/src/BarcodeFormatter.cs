/*
 * Picks document entries whose text starts with the marker 'f', strips that marker and classifies
 * each entry by its remaining length and leading prefix string. It then rewrites the text
 * according to the projection's compact setting, adds the entry to the document and returns how
 * many entries were added.
 */
using System;

internal class BarcodeFormatter
{
	private const char MarkerChar = 'f';

	private const char AltMarkerChar = 'a';

	private const char GraveMarkerChar = '`';

	internal static int FormatBarcodes(Document2 A_0)
	{
		PathBuilderList entries = EscapeDecoder.ExtractEntries(A_0);
		int num = 0;
		foreach (BarcodeItem item in entries)
		{
			char c = item.GetChars()[0];
			if (item.Text().Length <= 0 || item.GetChars()[0] != MarkerChar)
			{
				continue;
			}
			item.Category = EncodingMode.Prefixed;
			item.Text(item.Text().Remove(0, 1));
			// For example, 'f' followed by 13 characters leaves 13, which gives one of the short
			// categories; 17 characters count as extended only when they begin with the prefix
			// string.
			if (item.Text().Length == 13)
			{
				item.Category = (item.Text().StartsWith("Ì") ? EncodingMode.PrefixedShortStart : EncodingMode.PrefixedShort);
			}
			else if (item.Text().Length == 17 && item.Text().StartsWith("Ì"))
			{
				item.Category = EncodingMode.PrefixedExtended;
			}
			// Compact mode deletes any remaining marker characters; otherwise each marker is
			// replaced by the prefix string.
			if ((A_0 as ShapeElement).Projection.IsCompact())
			{
				item.Text(item.Text().Replace(MarkerChar.ToString(), ""));
			}
			else
			{
				if (c == MarkerChar)
				{
					item.Text("Ì" + item.Text());
				}
				if (c == AltMarkerChar)
				{
					item.Text("Ì" + item.Text());
				}
				if (c == GraveMarkerChar)
				{
					item.Text("Ì" + item.Text());
				}
				item.Text(item.Text().Replace(MarkerChar.ToString(), "Ì"));
			}
			A_0.AddItem(item);
			num++;
		}
		return num;
	}
}
