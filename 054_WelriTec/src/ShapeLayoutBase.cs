/*
 * Base for shape layouts that share a parent group and a caller-supplied table mapping shapes to
 * ShapeRecord3 entries. Subclasses register and unregister shapes and turn a context's record into
 * a CompositeShape.
 */
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape;

internal abstract class ShapeLayoutBase
{
    internal const float ShapeCoordinateSize = 21600F;

    protected readonly ShapeParent parentGroup;

    /// <summary>
    /// Map of shapes to their records
    /// </summary>
    private readonly Hashtable shapeRecords;

    internal ShapeLayoutBase(ShapeParent context, Hashtable shapes)
    {
        parentGroup = context;
        shapeRecords = shapes;
    }

    protected CompositeShape ResolveGeometry(ShapeContext context, bool transformShape)
    {
        CompositeShape result = null;
        ShapeRecord3 record = (ShapeRecord3)shapeRecords[context.rse()];
        // A key that was never registered, or one cleared by UnregisterShape (which stores null
        // instead of removing the key), yields null here.
        if (record == null)
        {
            return result;
        }

        // The context is fed crq, then crq's Size only when transformShape is true, then cro, in
        // that order.
        context.rsd(record.crq());
        if (transformShape == true)
        {
            RectangleF bounds = record.crq();
            context.rsd(bounds.Size);
        }

        context.rsd(record.cro());
        result = record.crp().__n454f63ac30c8322997ef025e();

        return result;
    }

    /// <summary>
    /// Links a shape with a record.
    /// </summary>
    protected void RegisterShape(ShapeBase shape, ShapeRecord3 record)
    {
        shapeRecords[shape] = record;
    }

    /// <summary>
    /// Resets the record linked to a shape.
    /// </summary>
    protected void UnregisterShape(ShapeBase shape)
    {
        shapeRecords[shape] = null;
    }
}
