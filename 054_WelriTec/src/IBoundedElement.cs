/*
 * Lets an element report its bounding rectangle in floating-point coordinates, as a RectangleF.
 */
using System.Drawing;
using Spire.Layouting.Shapes;
using Spire.Layouting;
using Spire.Layouting.Layout;
using Spire.Layouting.Intefaces;
using Spire.Layouting.Blocks;

internal interface IBoundedElement
{
    #region Methods

    RectangleF Bounds();

    #endregion
}
