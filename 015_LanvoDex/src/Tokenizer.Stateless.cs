/*
 * Visitor that writes a list of blocks for an image brush in a paint context.
 */
using System.Collections;

internal interface IObjectVisitor
{
	void WriteBlocks(IImageBrush brush, PaintContext context, ArrayList blocks);
}
