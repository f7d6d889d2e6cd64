/*
 * Keeps a table of drawing objects keyed by integer index, with freed slots queued for reuse,
 * beside one static table of cloned stock brushes, pens and fonts. Add3 picks an index and stores
 * the object through SetItem, and RemoveItem nulls a slot and frees its index. GetItem sends
 * indexes with the high bit set to the stock table and all others to the instance table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal class GdiObjectTable
{
	/// <summary>
	/// An index with this bit set names a stock object, and the remaining bits are its key.
	/// </summary>
	private const uint StockFlag = 2147483648u;

	private const int StockMask = int.MaxValue;

	/// <summary>
	/// Shared by all instances and filled once; key 9 is not present, so looking it up gives null.
	/// </summary>
	private static global::System.Collections.Hashtable stockObjects;

	private global::System.Collections.Hashtable objects;

	private global::System.Collections.ArrayList freeIndexes;

	static GdiObjectTable()
	{
		stockObjects = new global::System.Collections.Hashtable();
		stockObjects.Add(0, Brushes.White.Clone() as Brush);
		stockObjects.Add(1, Brushes.LightGray.Clone() as Brush);
		stockObjects.Add(2, Brushes.Gray.Clone() as Brush);
		stockObjects.Add(3, Brushes.DarkGray.Clone() as Brush);
		stockObjects.Add(4, Brushes.Black.Clone() as Brush);
		stockObjects.Add(5, Brushes.Transparent.Clone() as Brush);
		stockObjects.Add(6, Pens.White.Clone() as Pen);
		stockObjects.Add(7, Pens.Black.Clone() as Pen);
		stockObjects.Add(8, Pens.Transparent.Clone() as Pen);
		// Keys 10 to 17 each get their own clone of the default control font.
		stockObjects.Add(10, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(11, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(12, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(13, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(14, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(15, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(16, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(17, global::System.Windows.Forms.Control.DefaultFont.Clone() as Font);
		stockObjects.Add(18, Brushes.White.Clone() as Brush);
		stockObjects.Add(19, Pens.Black.Clone() as Pen);
	}

	protected internal global::System.Collections.Hashtable Objects
	{
		get
		{
			if (objects == null)
			{
				objects = new global::System.Collections.Hashtable();
			}
			return objects;
		}
	}

	private global::System.Collections.ArrayList FreeIndexes
	{
		get
		{
			if (freeIndexes == null)
			{
				freeIndexes = new global::System.Collections.ArrayList();
			}
			return freeIndexes;
		}
	}

	public void SetItem(object obj, int index)
	{
		if (obj == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b(string.Empty, 9));
		}
		Objects[index] = obj;
	}

	public void Add3(object obj)
	{
		int index = 0;
		if (obj == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
		}
		index = 0;
		// The earliest freed index is reused first.
		if (FreeIndexes.Count > 0)
		{
			index = (int)FreeIndexes[0];
			FreeIndexes.RemoveAt(0);
		}
		else
		{
			// RemoveItem keeps the key with a null value, so removal does not lower Count and
			// fresh indexes do not reuse freed ones.
			index = Objects.Count;
		}
		SetItem(obj, index);
	}

	public object GetItem(int index)
	{
		object result = null;
		if (IsStock(index))
		{
			result = GetStockObject(index);
			return result;
		}
		// Reading a freed index takes it off the free list, so Add3 will not hand it out again.
		if (FreeIndexes.Contains(index))
		{
			FreeIndexes.Remove(index);
		}
		result = Objects[index];
		return result;
	}

	public object RemoveItem(int index)
	{
		object result = Objects[index];
		Objects[index] = null;
		if (!FreeIndexes.Contains(index))
		{
			FreeIndexes.Add(index);
		}
		return result;
	}

	public void Clear()
	{
		if (objects != null)
		{
			objects.Clear();
		}
		if (freeIndexes != null)
		{
			freeIndexes.Clear();
		}
	}

	public bool IsStockValue(object obj)
	{
		if (obj == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
		}
		return stockObjects.ContainsValue(obj);
	}

	public object GetStock(STOCK stock)
	{
		return stockObjects[(int)stock];
	}

	private bool IsStock(int index)
	{
		// The int is widened against a uint flag, so a negative index tests as stock; for example,
		// 0x80000004 is stock key 4, the black brush.
		return (index & StockFlag) != 0;
	}

	private object GetStockObject(int index)
	{
		index &= int.MaxValue;
		return stockObjects[index];
	}
}
