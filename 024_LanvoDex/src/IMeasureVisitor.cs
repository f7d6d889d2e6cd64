/*
 * Suggests a double measure for measurable data and flattens bounding boxes.
 */
using System.Drawing.Drawing2D;

internal interface IMeasureVisitor
{
	double Suggest(IMeasurable data);
	IBoundingBox Flatten(IBoundingBox element);
}
