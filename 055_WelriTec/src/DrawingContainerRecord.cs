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
    internal sprᭊ DrawingRecord
    {
        get
        {
            return (ᜀ(typeof(sprᭊ)) as sprᭊ);
        }
    }

    /// <summary>
    /// Returns the shape group container of this instance.
    /// </summary>
    internal sprᮙ GroupContainer
    {
        get
        {
            return (ᜀ(typeof(sprᮙ)) as sprᮙ);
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
    private static void CountShapes(u parent, ref int width, ref int height)
    {
        for (int i = 0; i < parent.bdk().Count; i++)
        {
            spr᪺ child = parent.bdk()[i] as spr᪺;
            if (child is sprḙ)
            {
                sprḙ shape = child as sprḙ;
                height = Math.Max(height, shape.ᜀ());
                width++;
            }
            if (child is u)
            {
                u groupChild = child as u;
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
        DrawingRecord.ᜂ(width);
        DrawingRecord.ᜁ(height);
    }

    internal override OfficeArtRecord Clone()
    {
        DrawingContainerRecord record = (DrawingContainerRecord)base.Clone();
        record.docType = this.docType;
        record.bda = this.bda;
        return record;
    }
}
