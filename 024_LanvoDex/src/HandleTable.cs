/*
 * Keeps graphics objects in a table keyed by integer index, in one of two modes fixed at
 * construction. With assigned handles, each added object gets a sequential index with the sign bit
 * set, which is also stored on the object. Otherwise indexes are slots: ReserveSlots adds null
 * slots, Add fills the lowest null one, and Remove empties it again.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using LanvoDex.ColorSpace;
using LanvoDex.Fonts;
using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.Fonts.Font.Opentype.Table.Cff;
using LanvoDex.Fonts.Font.Opentype;

internal class HandleTable
{
	/// <summary>
	/// The sign bit is OR'd into generated handles, so nextIndex 1 gives -2147483647.
	/// </summary>
	private const int HandleFlag = int.MinValue;
	private const int MaxCount = 19;
	private readonly bool assignHandles;
	private int nextIndex;
	private readonly Hashtable objects = new Hashtable();

	internal HandleTable(bool assignHandles)
	{
		this.assignHandles = assignHandles;
	}

	internal GraphicsObject this[int index]
	{
		get
		{
			return (GraphicsObject)this.objects[index];
		}
	}

	internal void Add(GraphicsObject graphicsObject)
	{
		int index;
		if (this.assignHandles)
		{
			// Count is checked before insertion, so entries 0 through 19 get generated handles and
			// later ones take the object's own value.
			if (this.objects.Count > MaxCount)
			{
				index = graphicsObject.__n4e07408562bedb8b60ce05c1();
			}
			else
			{
				index = this.nextIndex++;
				index |= HandleFlag;
				graphicsObject.__nd4735e3a265e16eee03f5971(index);
			}
		}
		else if (graphicsObject != null)
		{
			index = this.FindFreeSlot();
		}
		else
		{
			index = this.nextIndex++;
		}
		this.objects[index] = graphicsObject;
	}

	internal void Remove(int index)
	{
		if (!this.assignHandles)
		{
			// The key stays with a null value so that FindFreeSlot can hand the slot out again.
			this.objects[index] = null;
		}
		else if ((index & HandleFlag) != HandleFlag)
		{
			// Only indexes without the sign bit are removed, so generated handles stay in the
			// table.
			this.objects.Remove(index);
		}
	}

	/// <summary>
	/// Scans keys 0 to Count-1 for the first null value, and throws on a missing key or when no
	/// slot is free, so non-null adds need reserved slots.
	/// </summary>
	private int FindFreeSlot()
	{
		for (int i = 0; i < this.objects.Count; i++)
		{
			if (!this.objects.ContainsKey(i))
			{
				throw new InvalidOperationException(PdfICCColor.b("", 11));
			}
			if (this.objects[i] == null)
			{
				return i;
			}
		}
		throw new InvalidOperationException(PdfICCColor.b("", 11));
	}

	public void ReserveSlots(int count)
	{
		for (int i = 0; i < count; i++)
		{
			this.Add(null);
		}
	}

	private void AddBrush(Point2D color)
	{
		BrushObject brush = new BrushObject();
		if (!Point2D.aglc(color, Point2D.agla))
		{
			brush.qbv(color);
		}
		else
		{
			brush.qbu(GdiBrushStyle.Null);
		}
		this.Add(brush);
	}

	private void AddPen(Point2D color)
	{
		PenObject pen = new PenObject();
		if (!Point2D.aglc(color, Point2D.agla))
		{
			pen.roa(color);
		}
		else
		{
			pen.rnz(GdiPenStyle.Null);
		}
		this.Add(pen);
	}

	private void AddNamed(string name)
	{
		NamedObject named = new NamedObject();
		named.aeqt(name);
		this.Add(named);
	}

	private void AddEmpty()
	{
		EmptyObject empty = new EmptyObject();
		this.Add(empty);
	}

	/// <summary>
	/// Adds twenty objects in a fixed order, so each object's index follows from its position;
	/// without assigned handles, at least twenty slots must be reserved first.
	/// </summary>
	public void PopulateSamples()
	{
		this.AddBrush(Point2D.agkv);
		this.AddBrush(Point2D.agfw);
		this.AddBrush(Point2D.aghm);
		this.AddBrush(new Point2D(64, 64, 64));
		this.AddBrush(Point2D.agfw);
		this.AddBrush(Point2D.agla);
		this.AddPen(Point2D.agkv);
		this.AddPen(Point2D.agfw);
		this.AddPen(Point2D.agla);
		this.AddPen(Point2D.agla);
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddNamed(PdfICCColor.b("", 2));
		this.Add(new PlaceholderObject());
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddNamed(PdfICCColor.b("", 2));
		this.AddEmpty();
		this.AddEmpty();
	}
}
