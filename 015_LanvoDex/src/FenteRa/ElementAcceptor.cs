/*
 * Wraps a layout block so that a document writer can receive the block's container and attributes.
 */
using Spire.License;
using System.Drawing.Drawing2D;
using System.Windows;
namespace FenteRa;

internal class ElementAcceptor : FormatContainer
{
    internal ElementAcceptor(LayoutBlock A_0)
    {
        vrr = A_0;
    }

    internal override void __n5feceb66ffc86f38d952786c(IDocumentWriter A_0)
    {
        // The container and attributes are read from the stored block at write time, not at
        // construction.
        A_0.__n5feceb66ffc86f38d952786c(vrr.GetContainer(), vrr.GetAttributes());
    }

}
