/*
 * Maps integer indices to drawing objects, plus one static stock table of brushes, pens and fonts
 * shared by every instance. Store reuses the oldest freed index first, otherwise appends at the
 * current count. RemoveItem nulls a slot and queues its index for reuse. GetItem sends indices
 * with the high bit set to the stock table, with that bit masked off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Native;
internal class EmfObjectTable
{
    private const uint StockFlag = 0x80000000;
    private const int IndexMask = 0x7FFFFFFF;
    /// <summary>
    /// Filled once by the static constructor, keyed by stock number; the per-instance table is
    /// never consulted for stock lookups.
    /// </summary>
    private static Hashtable stockObjects = new Hashtable();
    private Hashtable objects;
    private ArrayList freeIndices;
    static EmfObjectTable()
    {
        stockObjects.Add(0, Brushes.White.Clone() as Brush);
        stockObjects.Add(1, Brushes.LightGray.Clone() as Brush);
        stockObjects.Add(2, Brushes.Gray.Clone() as Brush);
        stockObjects.Add(3, Brushes.DarkGray.Clone() as Brush);
        stockObjects.Add(4, Brushes.Black.Clone() as Brush);
        stockObjects.Add(5, Brushes.Transparent.Clone() as Brush);
        stockObjects.Add(6, Pens.White.Clone() as Pen);
        stockObjects.Add(7, Pens.Black.Clone() as Pen);
        stockObjects.Add(8, Pens.Transparent.Clone() as Pen);
        // Indices 10 through 17 each hold a separate clone of the default font, and no entry is
        // added for 9, so GetStock for 9 yields null.
        stockObjects.Add(10, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(11, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(12, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(13, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(14, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(15, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(16, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(17, Control.DefaultFont.Clone() as Font);
        stockObjects.Add(18, Brushes.White.Clone() as Brush);
        stockObjects.Add(19, Pens.Black.Clone() as Pen);
    }

    protected internal Hashtable GetItems()
    {
        if (objects == null)
        {
            objects = new Hashtable();
        }
        return objects;
    }

    private ArrayList GetFreeIndices()
    {
        if (freeIndices == null)
        {
            freeIndices = new ArrayList();
        }
        return freeIndices;
    }

    public void SetItem(object item, int index)
    {
        if (item == null)
        {
            throw new ArgumentNullException("object");
        }
        GetItems()[index] = item;
    }

    public void Store(object item)
    {
        int index;
        if (item == null)
        {
            throw new ArgumentNullException("collectable");
        }
        // A removed slot keeps its key with a null value, so Count still includes it. With three
        // keys and no free indices the new index is 3. If index 1 was freed, it becomes 1 instead.
        index = ((GetFreeIndices().Count > 0) ? ((int)GetFreeIndices()[0]) : GetItems().Count);
        if (GetFreeIndices().Count > 0)
        {
            GetFreeIndices().RemoveAt(0);
        }
        SetItem(item, index);
    }

    public object GetItem(int index)
    {
        object result;
        if (IsStockIndex(index))
        {
            result = GetStockObject(index);
        }
        else
        {
            // Reading a freed index takes it out of the reuse queue, so Store will not hand that
            // slot out again.
            if (GetFreeIndices().Contains(index))
            {
                GetFreeIndices().Remove(index);
            }
            result = GetItems()[index];
        }
        return result;
    }

    public object RemoveItem(int index)
    {
        // A missing index returns null and is still queued as free.
        object result = GetItems()[index];
        GetItems()[index] = null;
        if (!GetFreeIndices().Contains(index))
        {
            GetFreeIndices().Add(index);
        }
        return result;
    }

    public void ClearItems()
    {
        freeIndices?.Clear();
        objects?.Clear();
    }

    public bool ContainsStock(object tool)
    {
        if (tool == null)
        {
            throw new ArgumentNullException("tool");
        }
        // Only the shared stock table is searched, not this instance's items.
        return stockObjects.ContainsValue(tool);
    }

    public object GetStock(STOCK stock)
    {
        return stockObjects[(int)stock];
    }

    private bool IsStockIndex(int index)
    {
        return (index & StockFlag) != 0;
    }

    private object GetStockObject(int index)
    {
        // Clears the high bit, so 0x80000004 maps to key 4, the black brush.
        index = (int)((uint)index & IndexMask);
        return stockObjects[index];
    }
}
