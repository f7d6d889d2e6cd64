using System;

using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class DrawingContainerRecord : EscherContainerBase
{
    /// <summary>
    /// Document type for this drawing container.
    /// </summary>
    private ShapeDocType docType;

    /// <summary>
    /// Returns the drawing record of this instance.
    /// </summary>
    internal DrawingGroupRecord DrawingRecord
    {
        get
        {
            return (FindChildRecord(typeof(DrawingGroupRecord)) as DrawingGroupRecord);
        }
    }

    /// <summary>
    /// Returns the shape group container of this instance.
    /// </summary>
    internal ShapeGroupContainer GroupContainer
    {
        get
        {
            return (FindChildRecord(typeof(ShapeGroupContainer)) as ShapeGroupContainer);
        }
    }

    /// <summary>
    /// Gets or sets the document type for this drawing container.
    /// </summary>
    internal ShapeDocType DocType
    {
        get
        {
            return this.docType;
        }
        set
        {
            this.docType = value;
        }
    }

    internal DrawingContainerRecord(Document doc)
        : base(MSOFBT.msofbtDgContainer, doc)
    {

    }

    /// <summary>
    /// Counts the shapes of the group in width and keeps the largest shape value in height
    /// </summary>
    /// <param name="parent"></param>
    private static void CountShapes(EscherContainerBase parent, ref int width, ref int height)
    {
        for (int i = 0; i < parent.hmy().Count; i++)
        {
            object child = parent.hmy()[i];
            if (child is ShapeRecord)
            {
                ShapeRecord shape = child as ShapeRecord;
                height = Math.Max(height, shape.uky());
                width++;
            }
            if (child is EscherContainerBase)
            {
                EscherContainerBase groupChild = child as EscherContainerBase;
                CountShapes(groupChild, ref width, ref height);
            }
        }
    }

    /// <summary>
    /// Sets the height and width of the group
    /// </summary>
    internal void UpdateGroupSize()
    {
        int height = 0;
        int width = 0;
        CountShapes(GroupContainer, ref width, ref height);
        DrawingRecord.SetShapeCount(width);
        DrawingRecord.SetLastShapeId(height);
    }

    internal override OfficeArtRecord Clone()
    {
        DrawingContainerRecord record = (DrawingContainerRecord)base.Clone();
        record.docType = this.docType;
        record.document = this.document;
        return record;
    }
}
