/*
 * Keeps GDI object records in a Hashtable keyed by integer handle, with one of two numbering modes
 * fixed at construction. In indexed mode the first twenty records get handles with the sign bit
 * set, which Remove will not delete, and later records are keyed by their own handle; otherwise
 * nulls reserve keys and records fill the first null slot. PopulateSamples adds exactly twenty
 * stock objects, filling the indexed range.
 */
using System;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ObjectPool
{
    #region Constants

    private const int RECORDLIST_INDEXED = (int)Int32.MinValue; // 0x80000000
    private const int RECORDLIST_FIXED_CAPACITY = 19;

    #endregion

    private readonly bool width;
    private int m_numIndex;
    private readonly Hashtable recordlist = new Hashtable();

    internal ObjectPool(bool indexed)
    {
        this.width = indexed;
    }

    internal IGdiObjectInfo ItemAt(int index) => (IGdiObjectInfo)recordlist[index];

    internal void Add(IGdiObjectInfo record)
    {
        int num;

        if (width)
        {
            // Count is checked before the add, so the 20 records added at counts 0 to 19 all take
            // indexed handles.
            if (recordlist.Count > RECORDLIST_FIXED_CAPACITY)
            {
                num = record.GetObjectHandle();
            }
            else
            {
                // Example: the first record gets 0 | 0x80000000, which is Int32.MinValue, the
                // second Int32.MinValue + 1, and the handle is written back to the record.
                num = m_numIndex++ | RECORDLIST_INDEXED;
                record.ObjectHandle(num);
            }
        }
        else if (record != null)
        {
            // A non-null record never gets a fresh key here; without a null slot reserved by
            // PadWithNulls or Remove, IndexOfFreeSlot throws.
            num = IndexOfFreeSlot();
        }
        else
        {
            num = m_numIndex++;
        }
        recordlist[num] = record;
    }

    internal void Remove(int recnum)
    {
        if (width)
        {
            if ((recnum & RECORDLIST_INDEXED) == RECORDLIST_INDEXED)
            {
                return; //That record can't be removed.
            }
            recordlist.Remove(recnum);
        }
        else
        {
            // The key stays present with a null value, so IndexOfFreeSlot can reuse it.
            recordlist[recnum] = null;
        }
    }

    // Finds an empty slot and returns its index.
    private int IndexOfFreeSlot()
    {
        for (int num = 0; num < recordlist.Count; num++)
        {
            // Scanning stops at the first missing key; after PadWithNulls(3) and one Add, slot 0
            // is taken and the next Add gets 1.
            if (!recordlist.ContainsKey(num))
            {
                break;
            }
            if (recordlist[num] == null)
            {
                return num;
            }
        }
        throw new InvalidOperationException("Clipboard_RecordListCorruption");
    }

    public void PadWithNulls(int width)
    {
        for (uint i = 0; i < width; i++)
        {
            Add((IGdiObjectInfo)null);
        }
    }

	private void AddBrush(ArgbColor color)
	{
		GdiBrushRecord brush = new GdiBrushRecord();
		// An empty color gives a null-style brush instead of a colored one; AddPen follows the
		// same rule.
		if (!ArgbColor.AreEqual(color, ArgbColor.Empty))
		{
			brush.ForeColor(color);
		}
		else
		{
			brush.BrushStyle(GdiBrushStyle.Null);
		}
		Add((IGdiObjectInfo)brush);
	}

	private void AddPen(ArgbColor color)
	{
		PenRecord pen = new PenRecord();
		if (!ArgbColor.AreEqual(color, ArgbColor.Empty))
		{
			pen.SetColor(color);
		}
		else
		{
			pen.SetStyle(GdiPenStyle.Null);
		}
		Add((IGdiObjectInfo)pen);
	}

	private void AddFont(string s)
	{
		GdiFont text = new GdiFont();
		text.FaceName(s);
		Add((IGdiObjectInfo)text);
	}

	private void AddPlaceholder()
	{
		PlaceholderResource setClip = new PlaceholderResource();
		Add((IGdiObjectInfo)setClip);
	}

	public void PopulateSamples()
	{
		AddBrush(ArgbColor.White);
		AddBrush(ArgbColor.Black);
		AddBrush(ArgbColor.Gray);
		AddBrush(new ArgbColor(64, 64, 64));
		AddBrush(ArgbColor.Black);
		AddBrush(ArgbColor.Empty);
		AddPen(ArgbColor.White);
		AddPen(ArgbColor.Black);
		AddPen(ArgbColor.Empty);
		AddPen(ArgbColor.Empty);
		AddFont("Arial");
		AddFont("Arial");
		AddFont("Arial");
		AddFont("Arial");
		AddFont("Arial");
		Add((IGdiObjectInfo)new PaletteObject());
		AddFont("Arial");
		AddFont("Arial");
		AddPlaceholder();
		AddPlaceholder();
	}
}
