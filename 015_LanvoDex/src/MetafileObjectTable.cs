/*
 * Keeps metafile objects in a Hashtable keyed by integer handle, in one of two modes chosen at
 * construction. In stock mode, the first twenty additions get sequential handles with the high bit
 * set, and that handle is written back into the object. Later additions use the object's own
 * Handle. Otherwise, Reserve creates null slots, Add places an object in the lowest null slot, and
 * Remove empties a slot so it can be reused.
 */
using System;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileObjectTable
{
    /// <summary>
    /// int.MinValue is the sign bit alone, so OR-ing it in marks a handle without changing its low
    /// bits. For example, the third stock handle becomes 2 | int.MinValue.
    /// </summary>
    private const int StockObjectFlag = int.MinValue;
    private const int StockObjectLimit = 19;

    private readonly bool useStockObjects;
    private int nextHandle;
    private readonly Hashtable objects = new Hashtable();

    internal MetafileObjectTable(bool useStockObjects)
    {
        this.useStockObjects = useStockObjects;
    }

    internal MfObject this[int handle]
    {
        // A handle that is not in the Hashtable reads as null.
        get { return (MfObject)objects[handle]; }
    }

    internal void Add(MfObject obj)
    {
        int handle;
        if (useStockObjects)
        {
            // The check is made before adding, so additions made while Count is 0 through 19 take
            // flagged sequential handles. That is exactly the twenty objects AddSampleObjects
            // adds.
            if (objects.Count > StockObjectLimit)
            {
                handle = obj.Handle;
            }
            else
            {
                handle = nextHandle++;
                handle |= StockObjectFlag;
                obj.Handle = handle;
            }
        }
        else if (obj != null)
        {
            // Depends on slots made earlier by Reserve or null additions; FindFreeHandle throws if
            // no slot holds null.
            handle = FindFreeHandle();
        }
        else
        {
            handle = nextHandle++;
        }

        objects[handle] = obj;
    }

    internal void Remove(int handle)
    {
        if (useStockObjects)
        {
            // Only handles without the flag bit are removed from the table; flagged handles stay.
            if ((handle & StockObjectFlag) != StockObjectFlag)
                objects.Remove(handle);
            return;
        }

        // The key is kept with a null value so FindFreeHandle can hand the slot out again.
        objects[handle] = null;
    }

    private int FindFreeHandle()
    {
        // Scans handles 0 to Count-1, assuming they are contiguous keys; a gap throws before any
        // later slot is checked.
        for (int handle = 0; handle < objects.Count; handle++)
        {
            if (!objects.ContainsKey(handle))
                throw new InvalidOperationException("");

            if (objects[handle] == null)
                return handle;
        }

        throw new InvalidOperationException("");
    }

    public void Reserve(int count)
    {
        for (uint i = 0; i < count; i++)
            Add(null);
    }

    private void AddBrush(ArgbColor color)
    {
        GdiBrushObject brush = new GdiBrushObject();
        // An ArgbZero colour gives a Null-style brush instead of a coloured one; AddPen below
        // applies the same rule to pens.
        if (color == ArgbColor.ArgbZero)
            brush.BrushStyle = GdiBrushStyle.Null;
        else
            brush.HatchColor = color;
        Add(brush);
    }

    private void AddPen(ArgbColor color)
    {
        PenObject pen = new PenObject();
        if (color == ArgbColor.ArgbZero)
            pen.SetPenStyle(GdiPenStyle.Null);
        else
            pen.SetBrush(color);
        Add(pen);
    }

    private void AddFont(string faceName)
    {
        MfFontRecord font = new MfFontRecord();
        font.FaceName = faceName;
        Add(font);
    }

    private void AddObjectState()
    {
        GdiObjectState state = new GdiObjectState();
        Add(state);
    }

    /// <summary>
    /// Adds six brushes, four pens, seven fonts with a BlankObject placed after the fifth, and two
    /// object states, twenty entries in this order.
    /// </summary>
    public void AddSampleObjects()
    {
        AddBrush(ArgbColor.ArgbMinus1);
        AddBrush(ArgbColor.ArgbMinus16777216);
        AddBrush(ArgbColor.ArgbMinus8355712);
        AddBrush(new ArgbColor(64, 64, 64));
        AddBrush(ArgbColor.ArgbMinus16777216);
        AddBrush(ArgbColor.ArgbZero);

        AddPen(ArgbColor.ArgbMinus1);
        AddPen(ArgbColor.ArgbMinus16777216);
        AddPen(ArgbColor.ArgbZero);
        AddPen(ArgbColor.ArgbZero);

        AddFont("");
        AddFont("");
        AddFont("");
        AddFont("");
        AddFont("");
        Add(new BlankObject());
        AddFont("");
        AddFont("");

        AddObjectState();
        AddObjectState();
    }
}
