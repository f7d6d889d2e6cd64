/*
 * Keeps the shape count and last shape ID in this drawing container's drawing record in step with
 * the shapes actually found under its shape group. UpdateShapeCounts walks the shape group tree
 * through CountShapes and writes both totals back to the drawing record, so the totals match the
 * tree as it is at the moment of the call.
 */
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;
using System;
using System.Runtime.CompilerServices;

internal class DrawingContainer : EscherContainer
{
    private ShapeDocType docType;

    internal DrawingContainer(WelriTec.Document document) : base(MSOFBT.msofbtDgContainer, document)
    {
    }

    /// <summary>
    /// Recurses into every nested container; among the other records only ShapeRecord instances
    /// count, and each one raises maxShapeId if its ID is larger. Example: shapes 1025 and 1027
    /// inside a nested group give shapeCount 2 and maxShapeId 1027.
    /// </summary>
    private static void CountShapes(EscherContainer container, ref int shapeCount, ref int maxShapeId)
    {
        EscherRecord record;
        for (int i = 0; i < container.Children().Count; i++)
        {
            record = container.Children()[i] as EscherRecord;
            if (!(record is EscherContainer))
            {
                if (record is ShapeRecord)
                {
                    ShapeRecord shape = record as ShapeRecord;
                    maxShapeId = Math.Max(maxShapeId, shape.ShapeId());
                    shapeCount++;
                }
                continue;
            }
            CountShapes((EscherContainer) record, ref shapeCount, ref maxShapeId);
        }
    }

    internal void UpdateShapeCounts()
    {
        // Both totals start at zero, so a shape group with no shapes writes a count and last ID of
        // 0.
        int val1 = 0;
        int val2 = 0;
        CountShapes(this.ShapeGroup(), ref val1, ref val2);
        this.Drawing().ShapeCount(val1);
        this.Drawing().LastShapeId(val2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DrawingRecord Drawing()
    {
        // The lookup runs on every call, and the as cast yields null rather than throwing when the
        // found child is not a DrawingRecord.
        return (base.FindChild(typeof(DrawingRecord)) as DrawingRecord);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeGroupContainer ShapeGroup()
    {
        return (base.FindChild(typeof(ShapeGroupContainer)) as ShapeGroupContainer);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeDocType DocType()
    {
        return this.docType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void DocType(ShapeDocType value)
    {
        this.docType = value;
    }

    internal override EscherRecord Copy()
    {
        // After the base copy, the document type and attached data are assigned onto the new
        // container; attachedData is assigned directly, with no separate copy made here.
        DrawingContainer local1 = (DrawingContainer) base.Copy();
        local1.docType = this.docType;
        local1.attachedData = this.attachedData;
        return local1;
    }
}
