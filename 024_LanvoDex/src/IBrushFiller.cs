/*
 * Fills a shape with an EmfTextureBrush and adds the produced items to the caller's ArrayList.
 */
using System.Collections;

internal interface IBrushFiller {
	void Fill(EmfTextureBrush brush, Shape2 shape, ArrayList results);
}
