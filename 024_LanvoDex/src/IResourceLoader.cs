/*
 * Computes legend rectangles from a FontQuery, optionally for a given series list.
 */
using System.Drawing.Drawing2D;

internal interface IResourceLoader
{
	FieldDescriptor GetLegendRectangle(FontQuery graphics);
	FieldDescriptor GetLegendRectangle(KeyedItem[] seriesList, FontQuery graphics);
}
