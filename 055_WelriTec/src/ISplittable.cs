/*
 * Extends FieldSource with splitting into pieces for a given size and offset.
 */
using System.Drawing;

internal interface ISplittable : FieldSource
{
    ISplittable[] SplitLayout(LayoutContext context, SizeF size, float x, float y);
}
