/*
 * Models an inline shape that shares one encoded formula payload and a flag with its sibling
 * inline shapes. The siblings are the inline children of the parent group when one exists.
 * Otherwise they are the inline shapes in the same Shapes collection, and some paths also require
 * those shapes to have no parent group. Formula text is decoded from the shared payload when read,
 * and encoded back to bytes when written, with the result pushed to the siblings. Setting the flag
 * clears it on the siblings and writes this item's one-based position into a cell.
 */
using System.Collections;

internal class DataItem : DrawingObject
{
    /// <summary>
    /// Flag read by IsDirty and changed by SetLocked, which also clears it on siblings.
    /// </summary>
    private bool dirty;
    private bool locked;

    internal DataItem(ShapeCollection A_0) : base(A_0, ShapeKind.INLINESHAPES, A_0)
    {
        this.Body = new RangeSegmenter(this);
    }

    /// <summary>
    /// Falls back to the first sibling inline shape that has a payload when this item has none,
    /// then decodes it.
    /// </summary>
    public override string GetFormulaText()
    {
        byte[] propertyBytes = this.Data;
        if (propertyBytes == null)
        {
            // A null result means the item is not grouped, so the search uses only top-level
            // shapes that have no parent group.
            ChildCollector inlineShapeProperties = this.GetItems2();
            if (inlineShapeProperties != null)
            {
                ArrayList shapesAll = inlineShapeProperties.CollectChildren();
                foreach (DrawingObject item in shapesAll)
                {
                    if (item.Mode() != ShapeKind.INLINESHAPES)
                    {
                        continue;
                    }
                    propertyBytes = ((DataItem) item).Data;
                    if (propertyBytes != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (DrawingObject item in this.Shapes)
                {
                    if ((item.Mode() != ShapeKind.INLINESHAPES) || (item.GetParentGroup() != null))
                    {
                        continue;
                    }
                    propertyBytes = ((DataItem) item).Data;
                    if (propertyBytes != null)
                    {
                        break;
                    }
                }
            }
            // If no sibling has a payload, there is no formula text and the method returns null.
            if (propertyBytes == null)
            {
                return null;
            }
        }
        // Decodes the whole payload, from offset 0 for its full length.
        string text = this.GetColumnInfo().rfp().EncodeSegment(0, propertyBytes.Length, propertyBytes, 0, 0, false);
        // A leading '=' is removed, so "=A1" becomes "A1"; null, empty or unprefixed text is
        // returned unchanged.
        if ((text == null) || (text == "") || (text[0] != '='))
        {
            return text;
        }
        return text.Substring(1);
    }

    public override void SetFormulaText(string A_0)
    {
        // An empty formula clears only this item's payload and leaves the siblings as they are.
        if ((A_0 == null) || (A_0 == ""))
        {
            this.Data = null;
            return;
        }
        bool flag = false;
        // flag reports whether encoding succeeded; on failure every sibling's payload is set to
        // null.
        byte[] propertyBytes = CodecSelector.ReadSecurePayload(this.GetColumnInfo(), this.GetSheetLayout().jxq(), A_0, false, true, false, out flag);
        // Without a group box, every inline shape in Shapes is updated, whether grouped or not.
        if (!this.Sheet.HasGroupBox)
        {
            foreach (DrawingObject item in this.Shapes)
            {
                if (item.Mode() == ShapeKind.INLINESHAPES)
                {
                    ((DataItem) item).Data = flag ? propertyBytes : null;
                }
            }
            return;
        }
        ChildCollector inlineShapeProperties = this.GetItems2();
        if (inlineShapeProperties != null)
        {
            ArrayList shapesAll = inlineShapeProperties.CollectChildren();
            foreach (DrawingObject item in shapesAll)
            {
                if (item.Mode() == ShapeKind.INLINESHAPES)
                {
                    ((DataItem) item).Data = flag ? propertyBytes : null;
                }
            }
        }
        else
        {
            foreach (DrawingObject item in this.Shapes)
            {
                if ((item.Mode() == ShapeKind.INLINESHAPES) && (item.GetParentGroup() == null))
                {
                    ((DataItem) item).Data = flag ? propertyBytes : null;
                }
            }
        }
    }

    internal void SetDirtyFlag(bool A_0)
    {
        this.dirty = A_0;
    }

    public bool IsDirty()
    {
        return this.dirty;
    }

    /// <summary>
    /// Changes the dirty flag, not the locked field; an unchanged value is a no-op.
    /// </summary>
    public void SetLocked(bool A_0)
    {
        if (this.dirty == A_0)
        {
            return;
        }
        // Zero-based position of this item among its inline siblings; it stays -1 when the flag is
        // being cleared.
        int count2 = -1;
        if (A_0)
        {
            int count = 0;
            if (!this.Sheet.HasGroupBox)
            {
                foreach (DrawingObject item in this.Shapes)
                {
                    if (item.Mode() != ShapeKind.INLINESHAPES)
                    {
                        continue;
                    }
                    ((DataItem) item).dirty = false;
                    // Siblings are cleared directly on the field, so no cell writes happen for
                    // them; only this item's position is recorded.
                    if (object.ReferenceEquals(item, this))
                    {
                        count2 = count;
                    }
                    count++;
                }
            }
            else
            {
                ChildCollector inlineShapeProperties = this.GetItems2();
                if (inlineShapeProperties != null)
                {
                    ArrayList shapesAll = inlineShapeProperties.CollectChildren();
                    foreach (DrawingObject item in shapesAll)
                    {
                        if (item.Mode() != ShapeKind.INLINESHAPES)
                        {
                            continue;
                        }
                        ((DataItem) item).dirty = false;
                        if (object.ReferenceEquals(item, this))
                        {
                            count2 = count;
                        }
                        count++;
                    }
                }
                else
                {
                    foreach (DrawingObject item in this.Shapes)
                    {
                        if ((item.Mode() != ShapeKind.INLINESHAPES) || (item.GetParentGroup() != null))
                        {
                            continue;
                        }
                        ((DataItem) item).dirty = false;
                        if (object.ReferenceEquals(item, this))
                        {
                            count2 = count;
                        }
                        count++;
                    }
                }
            }
        }
        this.dirty = A_0;
        // If this item was not found among the siblings, only the flag changes and no cell is
        // written.
        if (A_0 && (count2 == -1))
        {
            return;
        }
        if (this.Data == null)
        {
            return;
        }
        byte[] propertyBytes = this.GetImageData2();
        bool flag2 = false;
        // Parses a cell reference from GetImageData2's bytes; flag2 is false when parsing fails,
        // and then nothing is written.
        RangeBounds targetEntity = FormulaReaderDispatcher.DispatchParsed(this.GetColumnInfo(), propertyBytes, 0, 0, 0, out flag2);
        if (!flag2)
        {
            return;
        }
        Cell tableRange = this.GetSheetLayout().jvi().GetCellFlagged(targetEntity.FirstX, targetEntity.FirstY, false);
        // The position becomes one-based in the cell; for example, the third sibling has count2 2
        // and writes 3, and clearing the flag writes 0.
        if (A_0)
        {
            tableRange.SetInteger(count2 + 1);
        }
        else
        {
            tableRange.SetInteger(0);
        }
    }

    public bool GetLocked()
    {
        return this.locked;
    }

    public void SetLockedState(bool A_0)
    {
        this.locked = A_0;
    }

    /// <summary>
    /// The payload array reference is assigned, not duplicated; the base copy runs after the local
    /// fields are set.
    /// </summary>
    internal void CopyFrom(DataItem A_0, PropertyBag A_1)
    {
        this.locked = A_0.locked;
        this.Data = A_0.Data;
        this.dirty = A_0.dirty;
        base.CopyFrom(A_0, A_1);
    }

    /// <summary>
    /// Returns null for an ungrouped shape, which the callers use to choose the top-level sibling
    /// search.
    /// </summary>
    public ChildCollector GetItems2()
    {
        return this.GetParentGroup();
    }
}
