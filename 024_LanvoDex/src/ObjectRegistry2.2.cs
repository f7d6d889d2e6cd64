/*
 * Keeps GDI objects in a table keyed by integer index, using one of two indexing schemes chosen at
 * construction. In stock mode, the first twenty registrations get sequential indices tagged with
 * the sign bit, and later objects keep their own index. Otherwise, Reserve creates empty slots
 * that Register later fills in order. RegisterStandardObjects fills the table with a fixed list of
 * brushes, pens, fonts, a palette and two DC objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
#pragma warning disable 1591

internal class ObjectRegistry2
{
    /// <summary>
    /// OR-ing this into an index sets the sign bit to tag it as stock; for example, 3 |
    /// int.MinValue gives -2147483645.
    /// </summary>
    private const int StockObjectFlag = int.MinValue;
    private const int MaxStockObjects = 19;

    private readonly bool useStockIndices;
    private int nextIndex;
    private readonly Hashtable objects = new Hashtable();

    internal ObjectRegistry2(bool useStockIndices)
    {
        this.useStockIndices = useStockIndices;
    }

    internal IGdiObject this[int index]
    {
        get { return (IGdiObject)objects[index]; }
    }

    internal void Register(IGdiObject gdiObject)
    {
        int index;
        if (useStockIndices)
        {
            // Counts 0 through 19 take generated indices, which is twenty objects, exactly the
            // number RegisterStandardObjects adds.
            if (objects.Count > MaxStockObjects)
            {
                index = gdiObject.GetIndex();
            }
            else
            {
                index = nextIndex++;
                index |= StockObjectFlag;
                gdiObject.SetIndex(index);
            }
        }
        else if (gdiObject != null)
        {
            // A real object fills the first empty slot, while null (from Reserve) opens a new slot
            // at the next index.
            index = FindFreeSlot();
        }
        else
        {
            index = nextIndex++;
        }
        objects[index] = gdiObject;
    }

    internal void Release(int index)
    {
        if (!useStockIndices)
        {
            // The key is kept with a null value, so FindFreeSlot can reuse the slot.
            objects[index] = null;
            return;
        }
        // Tagged stock entries are never removed; other indices are.
        if ((index & StockObjectFlag) != StockObjectFlag)
        {
            objects.Remove(index);
        }
    }

    private int FindFreeSlot()
    {
        // Assumes keys run from 0 without gaps, so a missing key throws; with {0:a, 1:null, 2:b}
        // it returns 1, and with no null slot it throws.
        for (int i = 0; i < objects.Count; i++)
        {
            if (!objects.ContainsKey(i))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            if (objects[i] == null)
            {
                return i;
            }
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public void Reserve(int count)
    {
        // A zero or negative count adds nothing.
        for (uint i = 0; i < count; i++)
        {
            Register(null);
        }
    }

    private void RegisterBrush(ArgbColor color)
    {
        GdiBrushObject brush = new GdiBrushObject();
        if (!ArgbColor.AreEqual(color, ArgbColor.Transparent))
        {
            brush.SetColor(color);
        }
        else
        {
            brush.SetBrushStyle(GdiBrushStyle.Null);
        }
        Register(brush);
    }

    private void RegisterPen(ArgbColor color)
    {
        GdiPenObject pen = new GdiPenObject();
        if (!ArgbColor.AreEqual(color, ArgbColor.Transparent))
        {
            pen.SetBrush(color);
        }
        else
        {
            pen.SetPenStyle(GdiPenStyle.Null);
        }
        Register(pen);
    }

    private void RegisterFont(string faceName)
    {
        GdiFontObject font = new GdiFontObject();
        font.SetFaceName(faceName);
        Register(font);
    }

    private void RegisterDcObject()
    {
        GdiDcObject dcObject = new GdiDcObject();
        Register(dcObject);
    }

    public void RegisterStandardObjects()
    {
        // Call order fixes each stock index: brushes get 0–5, pens 6–9, fonts 10–14, the palette
        // 15, fonts 16–17 and the DC objects 18–19.
        int key = 17;
        RegisterBrush(ArgbColor.White);
        RegisterBrush(ArgbColor.Black);
        RegisterBrush(ArgbColor.Gray);
        RegisterBrush(new ArgbColor(64, 64, 64));
        RegisterBrush(ArgbColor.Black);
        RegisterBrush(ArgbColor.Transparent);
        RegisterPen(ArgbColor.White);
        RegisterPen(ArgbColor.Black);
        RegisterPen(ArgbColor.Transparent);
        RegisterPen(ArgbColor.Transparent);
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        Register(new GdiPaletteObject());
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterFont(LanvoDex.Actions.PdfNamedAction.b("", key));
        RegisterDcObject();
        RegisterDcObject();
    }
}
#pragma warning restore 1591
