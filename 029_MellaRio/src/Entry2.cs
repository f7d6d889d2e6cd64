/*
 * Holds a record entry: its name, raw content bytes, a cached value, a target object and a packed
 * flag byte. The two check methods test the content bytes for record markers through the
 * allocator's context. Matches reads shape or content bytes into two hashtables, and CopyFrom and
 * Assign fill the entry from another entry or cell, converting bytes between contexts.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
class Entry2
{
	internal byte[] Content;
	internal string Name;
	internal object Value;
	/// <summary>
	/// Holds either a ShapeRecord or a HyperlinkRecord2. Handle and Owner both read and write this
	/// one field, so setting one replaces the other, whose getter then returns null.
	/// </summary>
	internal object Target;
	/// <summary>
	/// Packs Kind into bits 0–3, IsResolved into bit 4 (16) and IsLoaded into bit 5 (32).
	/// </summary>
	internal byte flags;
	internal ShapeRecord Handle
	{
		get
		{
			if (Target is ShapeRecord)
			{
				return (ShapeRecord)Target;
			}
			return null;
		}
		set
		{
			Target = value;
		}
	}
	internal HyperlinkRecord2 Owner
	{
		get
		{
			if (Target is HyperlinkRecord2)
			{
				return (HyperlinkRecord2)Target;
			}
			return null;
		}
		set
		{
			Target = value;
		}
	}
	internal byte Kind
	{
		get
		{
			return (byte)(flags & 15);
		}
		// The setter clears only the low nibble and ORs value in, so value must be 0–15; for
		// example, flags 0x25 with Kind = 3 becomes 0x20, then 0x23, and IsLoaded stays set.
		set
		{
			flags &= 240;
			flags |= value;
		}
	}
	internal bool IsResolved
	{
		get
		{
			return (flags & 16) != 0;
		}
		// Clears bit 4 with mask 239 first so that assigning false turns it off; IsLoaded below
		// uses the same pattern with mask 223 for bit 5.
		set
		{
			flags &= 239;
			if (value)
			{
				flags |= 16;
			}
		}
	}
	internal bool IsLoaded
	{
		get
		{
			return (flags & 32) != 0;
		}
		set
		{
			flags &= 223;
			if (value)
			{
				flags |= 32;
			}
		}
	}
	internal Entry2()
	{
	}
	internal Entry2(string name, byte[] content, object value)
	{
		Name = name;
		Content = content;
		Value = value;
	}
	/// <summary>
	/// IsReady needs a hidden Handle and CanBind needs a visible one; both are false when there is
	/// no Handle.
	/// </summary>
	internal bool IsReady
	{
		get
		{
			if (Handle == null)
			{
				return false;
			}
			if (!Handle.IsHidden)
			{
				return false;
			}
			return true;
		}
	}
	internal bool CanBind
	{
		get
		{
			if (Handle == null)
			{
				return false;
			}
			if (Handle.IsHidden)
			{
				return false;
			}
			return true;
		}
	}
	internal bool TryResolveContent(Allocator allocator)
	{
		byte[] content = Content;
		if (content == null)
		{
			return false;
		}
		if (!allocator.Context().rhn().CheckRecordMarker(2, content))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Returns true at once for a visible Handle. Otherwise it fails when the entry is already
	/// loaded, has no content, or the content lacks marker 1, where TryResolveContent checks marker
	/// 2 instead.
	/// </summary>
	internal bool TryInitialize(Allocator allocator)
	{
		if (Handle != null)
		{
			if (!Handle.IsHidden)
			{
				return true;
			}
		}
		if (IsLoaded)
		{
			return false;
		}
		byte[] content = Content;
		if (content == null)
		{
			return false;
		}
		if (!allocator.Context().rhn().CheckRecordMarker(1, content))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Tries sources in order until a ReadMap call over the whole array (-1, -1) succeeds: this
	/// entry's Handle data, then for marker-1 content the cell at the row and column read from it,
	/// then the raw Content.
	/// </summary>
	internal bool Matches(Allocator allocator, WorkbookContext context, Hashtable first, Hashtable second)
	{
		Cell cell;
		if (Handle != null)
		{
			if (SerializerDispatch.ReadMap(Handle.Data, -1, -1, context, first, second))
			{
				return true;
			}
		}
		if (Content == null)
		{
			return false;
		}
		int row;
		int column;
		if (context.rhn().CheckRecordMarker(1, Content))
		{
			context.rhn().ReadRowAndColumn(Content, out row, out column);
			// A cell without a Handle falls through to the raw content. When the cell has a
			// Handle, its result is returned and the raw content is not tried.
			cell = allocator.GetCellOrCreate(row, column);
			if (cell != null && cell.Handle() != null)
			{
				ShapeRecord shape = cell.Handle();
				byte[] data = shape.Data;
				return SerializerDispatch.ReadMap(data, -1, -1, context, first, second);
			}
		}
		if (SerializerDispatch.ReadMap(Content, -1, -1, context, first, second))
		{
			return true;
		}
		return false;
	}
	internal void CopyFrom(Entry2 source, WorkbookContext sourceContext, WorkbookContext targetContext, PropertyBag properties)
	{
		// Only IsLoaded is carried over from the flags; Name, Kind and IsResolved are left as they
		// were.
		Content = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.Content, -1, 0, 0);
		// Registry items go into the copied Handle's data when there is one, otherwise into the
		// converted Content.
		if (source.Handle != null)
		{
			Handle = new ShapeRecord();
			Handle.CopyFrom(source.Handle, sourceContext, targetContext);
			if (properties.Registry != null)
			{
				SerializerDispatch.WriteItems(Handle.Data, -1, -1, properties.Registry, targetContext);
			}
		}
		else
		{
			if (properties.Registry != null)
			{
				SerializerDispatch.WriteItems(Content, -1, -1, properties.Registry, targetContext);
			}
		}
		Value = source.Value;
		IsLoaded = source.IsLoaded;
	}
	internal bool Assign(Cell source, Entry2 template, Cell target, PropertyBag properties)
	{
		// Compares the two cells' Context().Context objects by reference; the result is used only
		// in the catch block.
		bool sameWorkbook = (object)source.Context().Context == (object)target.Context().Context;
		Value = source.ComputedValue;
		IsLoaded = template.IsLoaded;
		// A hidden template Handle skips re-encoding: the source cell's raw bytes are converted
		// and its shape, if any, is copied.
		if (template.Handle != null && template.Handle.IsHidden)
		{
			Content = CellFormulaCodec.ConvertBytesBetweenVersions(source.Context().Context(), target.Context().Context(), source.RawData(), -1, 0, 0);
			if (source.Handle() != null)
			{
				Handle = new ShapeRecord();
				Handle.CopyFrom(source.Handle(), source.Context().Context(), target.Context().Context());
			}
			return true;
		}
		try
		{
			byte[] array;
			// With different contexts, the trimmed cell text is re-encoded for the target cell;
			// otherwise the template bytes are cloned so the two entries never share one array.
			if ((object)target.Context != (object)source.Context)
			{
				Content = target.Context().Context().rhn().EncodeFormulaForCell(target, source.Text().Trim(), 0);
				Value = source.ComputedValue;
			}
			else
			{
				array = new byte[template.Content.Length];
				Array.Copy(template.Content, array, array.Length);
				Content = array;
			}
		}
		catch
		{
			// An exception is fatal only across different workbook contexts; within one, it falls
			// back to converting raw bytes as in the hidden-template branch.
			if (!sameWorkbook)
			{
				return false;
			}
			Content = CellFormulaCodec.ConvertBytesBetweenVersions(source.Context().Context(), target.Context().Context(), source.RawData(), -1, 0, 0);
			if (source.Handle() != null)
			{
				Handle = new ShapeRecord();
				Handle.CopyFrom(source.Handle(), source.Context().Context(), target.Context().Context());
			}
		}
		return true;
	}
}
