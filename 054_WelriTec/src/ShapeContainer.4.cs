/*
 * Keeps an Escher container's child records in a ChildRecordList and walks that tree recursively.
 * The walks find children by record type, by CLR type or by parent, remove a shape by id, renumber
 * ids, clone and reset. AssignShapeIds passes the shapeId, pictureId, textId and textBoxIndex
 * counters by ref through a depth-first walk, so numbering carries on across nested containers.
 * Writing hands the list to its wes method. Several walks treat ShapeContainer2 children as leaves
 * and recurse into other ShapeContainer children.
 */
using System;
using System.IO;

internal partial class ShapeContainer : EscherObject
{
    internal ChildRecordList Children() => ehy;

    internal ShapeContainer(WelriTec.Document document)
        : base(document)
    {
        ehy = new ChildRecordList(document);
    }

    /// <summary>
    /// DrawingGroupContainer uses this constructor to stamp its record type on the header.
    /// </summary>
    internal ShapeContainer(WelriTec.Core.Escher.MSOFBT recordType, WelriTec.Document document)
        : base(document)
    {
        ehy = new ChildRecordList(document);
        coa().gcq(true);
        coa().gcq(recordType);
    }

    /// <summary>
    /// The walk is depth-first and stops at the first match. The loop exits straight after Remove,
    /// so the count captured earlier is never used against the shortened list.
    /// </summary>
    internal static bool RemoveShapeById(ShapeContainer container, int shapeId)
    {
        bool removed = false;
        int count = container.Children().Count;
        for (int i = 0; i < count && !removed; i++)
        {
            EscherObject child = container.Children()[i] as EscherObject;
            if (child is ShapeContainer2)
            {
                if ((child as ShapeContainer2).Shape.ShapeId() == shapeId)
                {
                    container.Children().Remove(child);
                    removed = true;
                }
            }
            else if (child is ShapeContainer)
            {
                removed = RemoveShapeById(child as ShapeContainer, shapeId);
            }
        }
        return removed;
    }

    /// <summary>
    /// One child can pass several of the tests. Textbox records take the current textId, so an opt
    /// record placed before a textbox hands it the new value: textId 0 becomes 65536 and the
    /// textbox gets 65536.
    /// </summary>
    internal void AssignShapeIds(WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textId, ref int textBoxIndex)
    {
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            EscherObject child = Children()[i] as EscherObject;
            if (child is EscherShape)
            {
                EscherShape shape = child as EscherShape;
                AssignShapeId(shape, textBoxes, ref shapeId, ref pictureId, ref textBoxIndex);
            }
            if (child is EscherOptRecord)
            {
                UpdateTextIds(child as EscherOptRecord, ref textId);
            }
            if (child is ClientTextboxRecord)
            {
                (child as ClientTextboxRecord).TextboxId(textId);
            }
            if (child is ShapeContainer)
            {
                (child as ShapeContainer).AssignShapeIds(textBoxes, ref shapeId, ref pictureId, ref textId, ref textBoxIndex);
            }
        }
    }

    /// <summary>
    /// Returns the id of the first EscherShape in depth-first order, or 0 if there is none. A
    /// nested result of 0 lets the scan move on to later siblings.
    /// </summary>
    internal int GetFirstShapeId()
    {
        int result = 0;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            EscherObject child = Children()[i] as EscherObject;
            if (result != 0)
            {
                break;
            }
            if (child is EscherShape)
            {
                result = (child as EscherShape).ShapeId();
                break;
            }
            if (child is ShapeContainer)
            {
                result = (child as ShapeContainer).GetFirstShapeId();
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same walk as GetFirstShapeId and reports whether any shape was assigned.
    /// </summary>
    internal bool SetFirstShapeId(int shapeId)
    {
        bool done = false;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            EscherObject child = Children()[i] as EscherObject;
            if (done)
            {
                break;
            }
            if (child is EscherShape)
            {
                (child as EscherShape).ShapeId(shapeId);
                done = true;
                break;
            }
            if (child is ShapeContainer)
            {
                done = (child as ShapeContainer).SetFirstShapeId(shapeId);
            }
        }
        return done;
    }

    /// <summary>
    /// Scans direct children only and returns the first one whose header gcs() equals recordType.
    /// </summary>
    internal EscherObject FindChildByRecordType(WelriTec.Core.Escher.MSOFBT recordType)
    {
        for (int i = 0; i < ehy.Count; i++)
        {
            EscherObject child = ehy[i] as EscherObject;
            if (child.coa().gcs() == recordType)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// The GetType() comparison is exact, so subclasses of type do not match.
    /// </summary>
    internal EscherObject FindChildByClrType(Type type)
    {
        for (int i = 0; i < ehy.Count; i++)
        {
            EscherObject child = ehy[i] as EscherObject;
            if (child.GetType() == type)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the direct parent of container at any depth. If this holds A and A holds B,
    /// FindContainerOf(B) recurses into A and returns A.
    /// </summary>
    internal ShapeContainer FindContainerOf(ShapeContainer container)
    {
        for (int i = 0; i < ehy.Count; i++)
        {
            ShapeContainer child = ehy[i] as ShapeContainer;
            if (child == container)
            {
                return this;
            }
            if (child != null)
            {
                ShapeContainer found = child.FindContainerOf(container);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    protected override void WriteChildrenSized(Stream stream)
    {
        ehy.wes(stream, coa().gcr());
    }

    protected override void WriteChildren(Stream stream)
    {
        ehy.wes(stream);
    }

    /// <summary>
    /// The copy comes from the header's gct(), which must yield a ShapeContainer. Every child is
    /// cloned into it, while Media is shared.
    /// </summary>
    internal override EscherObject Clone()
    {
        coa().gcs();
        EscherObject clone = coa().gct();
        foreach (object item in Children())
        {
            EscherObject child = (EscherObject)item;
            EscherObject header = child.coa().gct();
            header.cob(child.coa().gcu());
            (clone as ShapeContainer).Children().Add(child.Clone());
        }
        clone.Media = Media;
        return clone;
    }

    /// <summary>
    /// Does nothing unless a derived class overrides it.
    /// </summary>
    internal virtual void Attach(WelriTec.Document document)
    {
    }

    /// <summary>
    /// OLE shapes directly under any container get ResetShapeFlags. ShapeContainer2 children are
    /// not descended into.
    /// </summary>
    internal void Refresh()
    {
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            EscherObject child = Children()[i] as EscherObject;
            if (child is ShapeContainer2)
            {
                if ((child as ShapeContainer2).Shape.IsOleShape())
                {
                    ShapeContainer2 shapeContainer = child as ShapeContainer2;
                    shapeContainer.ResetShapeFlags();
                }
            }
            else if (child is ShapeContainer)
            {
                (child as ShapeContainer).Refresh();
            }
        }
    }

    /// <summary>
    /// Property 267 is handled only on host-control shapes, and it requires this to be a
    /// ShapeContainer2. When 128 and 267 are both present they share one advance: 0 becomes 65536,
    /// not 131072. Property 138 is removed.
    /// </summary>
    private void UpdateTextIds(EscherOptRecord options, ref int textId)
    {
        int originalId = textId;
        EscherSimpleProperty property = null;
        if (options.GetProperties().ContainsKey(128))
        {
            property = options.GetProperties()[128] as EscherSimpleProperty;
            textId = textId + 65536;
            property.FlagValue((uint)textId);
        }
        if (options.GetProperties().ContainsKey(267) && (this as ShapeContainer2).Shape.ShapeType() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl)
        {
            property = options.GetProperties()[267] as EscherSimpleProperty;
            if (originalId == textId)
            {
                textId = textId + 65536;
            }
            property.FlagValue((uint)textId);
        }
        if (options.GetProperties().ContainsKey(138))
        {
            property = options.GetProperties()[138] as EscherSimpleProperty;
            options.GetProperties().Remove(138);
        }
    }

    /// <summary>
    /// Picture frames number separately from other shapes.
    /// </summary>
    private void AssignShapeId(EscherShape shape, WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textBoxIndex)
    {
        if (shape.ShapeType() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame)
        {
            shape.ShapeId(pictureId);
            pictureId = pictureId + 1;
            return;
        }
        shape.ShapeId(shapeId);
        shapeId = shapeId + 1;
        if (textBoxes == null)
        {
            return;
        }
        ShapeContainer2 owner = this as ShapeContainer2;
        if (owner == null || owner.Properties == null)
        {
            return;
        }
        // Only shapes that have the GetPropertyOrNull() property, or that are host controls, are
        // linked to a textbox.
        if (owner.Properties.GetPropertyOrNull() == null && owner.Shape.ShapeType() != WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl)
        {
            return;
        }
        if (textBoxes.Count <= 0)
        {
            return;
        }
        (textBoxes[textBoxIndex] as WelriTec.Fields.TextBox).Spid = shape.ShapeId();
        textBoxIndex = textBoxIndex + 1;
    }

    internal override void ResetChildren()
    {
        // An empty list is replaced by null, so Children() returns null afterwards.
        if (ehy == null || ehy.Count == 0)
        {
            ehy = null;
            return;
        }
        int count = ehy.Count;
        for (int i = 0; i < count; i++)
        {
            object item = ehy[i];
            // The ShapeContainer test comes before the EscherObject test, so containers recurse
            // instead of being passed to Reset.
            if (item is ShapeContainer)
            {
                (item as ShapeContainer).ResetChildren();
            }
            else if (item is EscherObject)
            {
                (item as EscherObject).Reset();
            }
            else if (item is BitHelper)
            {
                (item as BitHelper).__n8527a891e224136950ff32ca();
            }
        }
    }
}
