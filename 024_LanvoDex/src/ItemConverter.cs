/*
 * Turns a list of items into converted values and passes them to an ImageDrawing in one array,
 * skipping the drawing call when nothing remains after spr5117.abnz.
 */
using System.Collections;

internal class ItemConverter
{
	internal static void ConvertAll(ImageDrawing drawing, ArrayList items, spr9595 settings)
	{
		ICollection collection = spr5117.abnz(items);
		if (collection.Count == 0)
		{
			return;
		}
		ArrayList arrayList = new ArrayList();

		// Each element must be an spr1568; otherwise the foreach cast throws.
		foreach (spr1568 item in collection)
		{
			spr3123 value = item.__nc2356069e9d1e79ca9243781(settings.agwf());

			arrayList.Add(value);
		}
		// ArrayList.CopyTo needs every collected spr3123 value to fit spr2535 elements.
		spr2535[] converted = new spr2535[arrayList.Count];
		
		arrayList.CopyTo(converted);

		drawing.adjf(converted);
	}
}
