/*
 * Shape contract carrying an ArrayList of items, a style-processing step and self-copying.
 */
using System.Collections;

internal interface IShapeVisitor : IShape {
    ArrayList Items { get; set; }

    AlignmentMode Process(StyleContext context, ICssValueCopy value);

    IShapeVisitor Copy();
}
