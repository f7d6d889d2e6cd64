/*
 * Keeps a per-instance table of handle objects keyed by integer id, alongside a static table of
 * framework brushes, pens and fonts keyed by STOCK value. AddItem reuses ids released by
 * RemoveItem before it issues new ones. GetItem treats ids with the top bit set as references into
 * the stock table. All other ids are looked up in the instance table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LanvoDex.Native;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Fields;

/// <summary>
/// Defines reference stock objects.
/// </summary>
internal partial class ResourceCache
{
	#region Constants

	/// <summary>
	/// The high bit marks a stock id, and the low 31 bits carry the STOCK value.
	/// </summary>
	private const uint StockFlag = 0x80000000;

	private const int StockIndexMask = 0x7FFFFFFF;

	#endregion

	#region Fields

	private static Hashtable stockObjects;

	private Hashtable itemTable;

	private ArrayList freeIds;

	#endregion

	#region .Ctor

	/// <summary>
	/// Every entry is a clone, so the table owns its own instances rather than the framework's
	/// shared static brushes, pens and fonts.
	/// </summary>
	static ResourceCache()
	{
		stockObjects = new Hashtable();

		stockObjects.Add((int)STOCK.WHITE_BRUSH, System.Drawing.Brushes.White.Clone() as Brush);
		stockObjects.Add((int)STOCK.LTGRAY_BRUSH, System.Drawing.Brushes.LightGray.Clone() as Brush);
		stockObjects.Add((int)STOCK.GRAY_BRUSH, System.Drawing.Brushes.Gray.Clone() as Brush);
		stockObjects.Add((int)STOCK.DKGRAY_BRUSH, System.Drawing.Brushes.DarkGray.Clone() as Brush);
		stockObjects.Add((int)STOCK.BLACK_BRUSH, System.Drawing.Brushes.Black.Clone() as Brush);
		stockObjects.Add((int)STOCK.NULL_BRUSH, System.Drawing.Brushes.Transparent.Clone() as Brush);

		stockObjects.Add((int)STOCK.WHITE_PEN, System.Drawing.Pens.White.Clone() as Pen);
		stockObjects.Add((int)STOCK.BLACK_PEN, System.Drawing.Pens.Black.Clone() as Pen);
		stockObjects.Add((int)STOCK.NULL_PEN, System.Drawing.Pens.Transparent.Clone() as Pen);

		stockObjects.Add((int)STOCK.ANSI_FIXED_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.ANSI_VAR_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.DEVICE_DEFAULT_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.DEFAULT_GUI_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.OEM_FIXED_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.SYSTEM_FIXED_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.SYSTEM_FONT, Control.DefaultFont.Clone() as Font);
		stockObjects.Add((int)STOCK.DEFAULT_PALETTE, Control.DefaultFont.Clone() as Font);

		stockObjects.Add((int)STOCK.RGB_WHITE, System.Drawing.Brushes.White.Clone() as Brush);
		stockObjects.Add((int)STOCK.RGB_BLACK, System.Drawing.Pens.Black.Clone() as Pen);
	}
	#endregion

	#region Property

	/// <summary>
	/// Created lazily on first access; Clear leaves a never-created table untouched.
	/// </summary>
	protected internal System.Collections.Hashtable ItemTable
	{
		get
		{
			if (itemTable == null)
			{
				this.itemTable = new Hashtable();
			}

			return itemTable;
		}
	}

	private ArrayList FreeIds
	{
		get
		{
			if (freeIds == null)
			{
				freeIds = new ArrayList();
			}

			return freeIds;
		}
	}
	#endregion

	#region Public Methods

	public void SetItem(object handle, int id)
	{
		if (null == handle)
		{
			throw new ArgumentNullException(SR.GetString(subStr204, Specifier.A));
		}

		// Overwrites any handle already stored under the same id.
		this.ItemTable[id] = handle;
	}

	public void AddItem(object handle)
	{
		int handleKey;
		if (null == handle)
		{
			throw new ArgumentNullException(SR.GetString(subStr204, Specifier.A));
		}

		// Freed ids are reused in the order they were released. For example, removing 3 and then 1
		// makes the next two AddItem calls return 3 and then 1.
		if (this.FreeIds.Count > 0)
		{
			handleKey = (int)this.FreeIds[0];
			this.FreeIds.RemoveAt(0);
		}
		else
		{
			// RemoveItem stores null rather than deleting the key, so Count does not shrink. With
			// ids 0 to 4 in use, the next fresh id is 5.
			handleKey = this.ItemTable.Count;
		}

		this.SetItem(handle, handleKey);
	}

	public object GetItem(int id)
	{
		object handle = null;

		if (this.IsStockId(id))
		{
			handle = this.GetStockById(id);
		}
		else
		{
			// Reading a released id withdraws it from the free list, so AddItem will not hand out
			// that id again.
			if (this.FreeIds.Contains(id))
			{
				this.FreeIds.Remove(id);
			}

			handle = this.ItemTable[(object)id];
		}

		return handle;
	}

	/// <summary>
	/// Returns the handle that was stored under the id, or null if there was none. The id is queued
	/// for reuse only once.
	/// </summary>
	public object RemoveItem(int id)
	{
		object obj = this.ItemTable[id];
		this.ItemTable[id] = null;
		if (!this.FreeIds.Contains(id))
		{
			this.FreeIds.Add(id);
		}
		return obj;
	}

	public void Clear()
	{
		if (this.itemTable != null)
		{
			this.itemTable.Clear();
		}

		if (this.freeIds != null)
		{
			this.freeIds.Clear();
		}
	}

	public bool IsStockValue(object handle)
	{
		if (null == handle)
		{
			throw new ArgumentNullException(SR.GetString(subStr204, Specifier.A));
		}

		// Searches every stock value linearly.
		return stockObjects.ContainsValue(handle);
	}

	public object GetStock(STOCK hgo)
	{
		return stockObjects[(int)hgo];
	}
	#endregion

	#region Private Methods
	private bool IsStockId(int id)
	{
		// The literal equals StockFlag. For example, unchecked((int)0x80000004) is a stock id.
		return (((uint)id & 2147483648u) != 0u);
	}

	private object GetStockById(int id)
	{
		// Masking with StockIndexMask's value leaves the STOCK key, so 0x80000004 becomes 4.
		id &= 2147483647;
		return stockObjects[id];
	}
	#endregion
}
