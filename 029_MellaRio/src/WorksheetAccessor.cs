/*
 * Rectangle drawing object, built on a shape collection passed as both owner arguments, that
 * exposes segments from its property bag. FindRecord finds or adds the segment for a row and
 * column, and ListItems returns the segment list. CopyFrom defers to the DrawingObject copy.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Atm;
using MellaRio.Core.Converter.Serialize.Drawing3d;
using MellaRio.Core.Converter.Serialize.Drawing.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetAccessor : DrawingObject
{
    internal WorksheetAccessor(ShapeCollection shapes)
        : base(shapes, ShapeKind.Rectangle, shapes)
    {
    }

    public CellReference FindRecord( Int32 row, Int32 column )
    {
        return GetProps().FindOrAddSegment(row, column);
    }

    public System.Collections.ArrayList ListItems()
    {
        return GetProps().Segments();
    }

    internal void CopyFrom( WorksheetAccessor source, PropertyBag properties )
    {
        // The cast selects the base overload; without it the call would resolve to this method and
        // recurse.
        CopyFrom((DrawingObject)source, properties);
    }
}
