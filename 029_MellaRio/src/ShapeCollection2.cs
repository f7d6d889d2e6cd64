/*
 * Keeps an ordered list of SheetContext objects belonging to one Worksheet2 and offers a set of
 * static tests that sort FunctionId values into fixed groups. AddShape and AddShapeSized create a
 * context, append it, register its StyledCell with the worksheet's Sorting() object and then set
 * its placement, using fixed numbers when the worksheet is in Chart mode. The export and scan
 * methods all walk every context's puh() entries in list order and hand each byte array found (the
 * cell value and the Data of three formula objects) to a SerializerDispatch call. AddShape,
 * AddShapeSized, RemoveShape and DeleteAll also touch the worksheet's Sorting() object, while
 * AddItem, RemoveItem and ClearShapes change only the local list.
 */
using System;
using System.Collections;

internal partial class ShapeCollection2 : CollectionBase
{
	/// <summary>
	/// The owning worksheet; AddShape, AddShapeSized, RemoveShape and DeleteAll read its
	/// PrintMode() and Sorting(), and the scan methods pass its Records() to SerializerDispatch.
	/// </summary>
	private Worksheet2 worksheet;

	/// <summary>
	/// Stores the worksheet as given and starts with an empty list; no null check is made here, so
	/// a null worksheet fails later at the first member call on it.
	/// </summary>
	internal ShapeCollection2(Worksheet2 worksheet)
	{
		this.worksheet = worksheet;
	}

	internal Worksheet2 Owner
	{
		get
		{
			return worksheet;
		}
	}

	/// <summary>
	/// Creates a context for the given kind, appends it and registers its StyledCell with
	/// Sorting(), then writes placement through aubk(); returns the new item's zero-based index.
	/// </summary>
	public int AddShape(FunctionId kind, int left, int top, int width, int height)
	{
		SheetContext context;
		context = new SheetContext(worksheet, kind);
		InnerList.Add(context);
		worksheet.Sorting().trq(context.StyledCell);
		// In Chart mode the caller's left, top, width and height are ignored and the fixed values
		// 0, 0, 900 and 600 are written instead.
		if (worksheet.PrintMode() == BoundSheetType.Chart)
		{
			context.StyledCell.get_Context().aubk().Kind(ScaleMode.spr3826);
			context.StyledCell.get_Context().aubk().Level(0);
			context.StyledCell.get_Context().aubk().Index(0);
			context.StyledCell.get_Context().aubk().Span(900);
			context.StyledCell.get_Context().aubk().Count(600);
		}
		else
		{
			context.StyledCell.get_Context().aubk().Kind(ScaleMode.spr3826);
			// The arguments are mapped as top to Level, left to Index, width to Span and height to
			// Count; for example AddShape(k, 10, 20, 300, 200) sets Level 20, Index 10, Span 300
			// and Count 200.
			context.StyledCell.get_Context().aubk().Level(top);
			context.StyledCell.get_Context().aubk().Index(left);
			context.StyledCell.get_Context().aubk().Span(width);
			context.StyledCell.get_Context().aubk().Count(height);
		}
		// InnerList.Add appends at the end, so Count - 1 is the new item's index; with two items
		// already present the result is 2.
		return Count - 1;
	}

	/// <summary>
	/// Same as AddShape except that outside Chart mode the placement goes through a single
	/// SetBounds call in left, top, width, height order instead of the separate aubk() setters.
	/// </summary>
	public int AddShapeSized(FunctionId kind, int left, int top, int width, int height)
	{
		SheetContext context;
		context = new SheetContext(worksheet, kind);
		InnerList.Add(context);
		worksheet.Sorting().trq(context.StyledCell);
		// Chart mode uses the same fixed 0, 0, 900, 600 placement as AddShape, so both methods
		// give the same result for a chart sheet.
		if (worksheet.PrintMode() == BoundSheetType.Chart)
		{
			context.StyledCell.get_Context().aubk().Kind(ScaleMode.spr3826);
			context.StyledCell.get_Context().aubk().Level(0);
			context.StyledCell.get_Context().aubk().Index(0);
			context.StyledCell.get_Context().aubk().Span(900);
			context.StyledCell.get_Context().aubk().Count(600);
		}
		else
		{
			context.StyledCell.SetBounds(left, top, width, height);
		}
		return Count - 1;
	}

	/// <summary>
	/// Casts the stored object back to SheetContext; an index outside 0 to Count - 1 throws the
	/// ArgumentOutOfRangeException of ArrayList's indexer.
	/// </summary>
	public SheetContext this[int index]
	{
		get
		{
			return (SheetContext)InnerList[index];
		}
	}

	/// <summary>
	/// Linear search by the string each context returns from ptv(); the first match in list order
	/// wins and null is returned when none matches.
	/// </summary>
	public SheetContext this[string name]
	{
		get
		{
			SheetContext context;
			String ssSheetName;
			int num;
			num = 0;
			while (num < Count)
			{
				context = this[num];
				ssSheetName = context.ptv();
				// The comparison is the ordinal, case-sensitive string ==; contexts whose ptv() is
				// null are skipped, so a null name argument never finds anything.
				if (ssSheetName != null && ssSheetName == name)
				{
					return context;
				}
				num++;
			}
			return null;
		}
	}

	/// <summary>
	/// Calls Clear on each of the three formula objects of every entry, but only on those that
	/// exist and currently hold Data, so entries without formulas are left alone.
	/// </summary>
	internal void ResetLinks()
	{
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					entry.Formula().Clear();
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					entry.LowerBoundFormula().Clear();
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					entry.UpperBoundFormula().Clear();
				}
			}
		}
	}

	/// <summary>
	/// For each entry it writes the cell value when that is a byte array, then each formula's Data,
	/// all with the same first, second, target and flag and the fixed 0, 0, -1, -1 arguments.
	/// </summary>
	internal void ExportImages(int first, int second, Worksheet2 target, bool flag)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteHeader(target, flag, first, second, 0, 0, -1, -1, array);
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteHeader(target, flag, first, second, 0, 0, -1, -1, array);
					// After its Data has been written, a Formula that has Tokens and IsArray set
					// is reloaded with a null list; LowerBoundFormula gets the same treatment
					// below, UpperBoundFormula gets none in this method.
					if (entry.Formula().Tokens != null && entry.Formula().IsArray)
					{
						entry.Formula().Load((ArrayList)null);
					}
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteHeader(target, flag, first, second, 0, 0, -1, -1, array);
					if (entry.LowerBoundFormula().Tokens != null && entry.LowerBoundFormula().IsArray)
					{
						entry.LowerBoundFormula().Load((ArrayList)null);
					}
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteHeader(target, flag, first, second, 0, 0, -1, -1, array);
				}
			}
		}
	}

	internal void Reset(ShapeCollection2 source, int first, int second, int third)
	{
	}

	/// <summary>
	/// Same walk and argument order as ExportImages but each byte array goes to WriteBody, and no
	/// formula is reloaded afterwards.
	/// </summary>
	internal void ExportImageBlocks(int first, int second, Worksheet2 target, bool flag)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteBody(target, flag, first, second, 0, 0, -1, -1, array);
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteBody(target, flag, first, second, 0, 0, -1, -1, array);
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteBody(target, flag, first, second, 0, 0, -1, -1, array);
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteBody(target, flag, first, second, 0, 0, -1, -1, array);
				}
			}
		}
	}

	/// <summary>
	/// Same walk as ExportImages, passing each byte array to WriteStage together with the caller's
	/// range, index, change, target and flag and the fixed -1, -1, 0, 0, 0, 0 tail.
	/// </summary>
	internal void ExportImageRange(RangeBounds range, int index, ChangeKind change, Worksheet2 target, bool flag)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteStage(range, index, change, target, flag, array, -1, -1, 0, 0, 0, 0);
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteStage(range, index, change, target, flag, array, -1, -1, 0, 0, 0, 0);
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteStage(range, index, change, target, flag, array, -1, -1, 0, 0, 0, 0);
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteStage(range, index, change, target, flag, array, -1, -1, 0, 0, 0, 0);
				}
			}
		}
	}

	/// <summary>
	/// Passes every byte array found to WriteItems with the caller's map and the worksheet's
	/// Records(); nothing is returned, so any result reaches the caller only through what
	/// WriteItems does with the map.
	/// </summary>
	internal void ExportImageMap(Hashtable map)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteItems(array, -1, -1, map, worksheet.Records());
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteItems(array, -1, -1, map, worksheet.Records());
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteItems(array, -1, -1, map, worksheet.Records());
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteItems(array, -1, -1, map, worksheet.Records());
				}
			}
		}
	}

	/// <summary>
	/// Checks byte arrays in the order cell value, Formula, LowerBoundFormula, UpperBoundFormula
	/// within each entry and stops at the first one for which ReadInt returns true.
	/// </summary>
	internal bool HasImageAt(int index)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					if (SerializerDispatch.ReadInt(array, -1, -1, index, worksheet.Records()))
					{
						return true;
					}
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					if (SerializerDispatch.ReadInt(array, -1, -1, index, worksheet.Records()))
					{
						return true;
					}
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					if (SerializerDispatch.ReadInt(array, -1, -1, index, worksheet.Records()))
					{
						return true;
					}
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					if (SerializerDispatch.ReadInt(array, -1, -1, index, worksheet.Records()))
					{
						return true;
					}
				}
			}
		}
		// Reached only when no byte array matched, which includes an empty collection and contexts
		// whose entries carry no byte arrays.
		return false;
	}

	/// <summary>
	/// Same walk as ExportImageMap, handing every byte array and the caller's sorted list to
	/// WriteSorted; the walk never stops early.
	/// </summary>
	internal bool HasImagesSorted(SortedList list)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteSorted(array, -1, -1, list, worksheet.Records());
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteSorted(array, -1, -1, list, worksheet.Records());
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteSorted(array, -1, -1, list, worksheet.Records());
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteSorted(array, -1, -1, list, worksheet.Records());
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same walk again, handing every byte array and the caller's flags array to WriteFlags for
	/// every entry.
	/// </summary>
	internal bool HasImagesMasked(bool[] flags)
	{
		byte[] array;
		foreach (SheetContext context in this)
		{
			foreach (CellEntry entry in context.puh())
			{
				object obj = entry.CellValue();
				if (obj is byte[])
				{
					array = (byte[])obj;
					SerializerDispatch.WriteFlags(array, -1, -1, flags, worksheet.Records());
				}
				if (entry.Formula() != null && entry.Formula().Data != null)
				{
					array = entry.Formula().Data;
					SerializerDispatch.WriteFlags(array, -1, -1, flags, worksheet.Records());
				}
				if (entry.LowerBoundFormula() != null && entry.LowerBoundFormula().Data != null)
				{
					array = entry.LowerBoundFormula().Data;
					SerializerDispatch.WriteFlags(array, -1, -1, flags, worksheet.Records());
				}
				if (entry.UpperBoundFormula() != null && entry.UpperBoundFormula().Data != null)
				{
					array = entry.UpperBoundFormula().Data;
					SerializerDispatch.WriteFlags(array, -1, -1, flags, worksheet.Records());
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Appends without calling Sorting().trq, so unlike AddShape the context's StyledCell is not
	/// registered with the worksheet.
	/// </summary>
	internal void AddItem(SheetContext context)
	{
		InnerList.Add(context);
	}

	/// <summary>
	/// ArrayList.Remove drops the first element equal to the argument and does nothing when it is
	/// absent; Sorting() is not touched.
	/// </summary>
	internal void RemoveItem(SheetContext context)
	{
		InnerList.Remove(context);
	}

	/// <summary>
	/// Worksheet mode removes the context's StyledCell from Sorting() and leaves the local list as
	/// it is; every other mode removes the list entry and leaves Sorting() as it is.
	/// </summary>
	public void RemoveShape(int index)
	{
		// Looked up first so that an out-of-range index throws before either removal path runs.
		SheetContext context = this[index];
		if (worksheet.PrintMode() == BoundSheetType.Worksheet)
		{
			worksheet.Sorting().Remove(context.StyledCell);
		}
		else
		{
			InnerList.RemoveAt(index);
		}
	}

	/// <summary>
	/// Empties only the local list; any StyledCell entries held by Sorting() remain there.
	/// </summary>
	internal void ClearShapes()
	{
		InnerList.Clear();
	}

	/// <summary>
	/// Empties the local list and then removes from Sorting() every shape whose Mode() is
	/// ShapeKind.spr2182; when the list is already empty it returns at once and Sorting() is left
	/// untouched.
	/// </summary>
	public void DeleteAll()
	{
		int num;
		DrawingObject shape;
		if (Count <= 0)
		{
			return;
		}
		InnerList.Clear();
		num = 0;
		while (num < worksheet.Sorting().Count)
		{
			shape = worksheet.Sorting().trj(num);
			if (shape.Mode() == ShapeKind.spr2182)
			{
				worksheet.Sorting().RemoveShape(shape);
				// RemoveShape shifts the later shapes down by one, so the index is stepped back to
				// examine the shape that slid into this slot; for example, with matches at
				// positions 0 and 1 both are removed and the loop ends with the Count it reads
				// after them.
				num--;
			}
			num++;
		}
	}

	/// <summary>
	/// True only for the fourteen listed kinds; each listed name is one above, in its numeric
	/// suffix, a name accepted by IsShapeWithFill, and all fourteen lie in the groups used by
	/// MatchesKind.
	/// </summary>
	internal static bool IsAutoShape(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3968:
		case FunctionId.spr3971:
		case FunctionId.spr3974:
		case FunctionId.spr3977:
		case FunctionId.spr3982:
		case FunctionId.spr3986:
		case FunctionId.spr3989:
		case FunctionId.spr3992:
		case FunctionId.spr3996:
		case FunctionId.spr3999:
		case FunctionId.spr4005:
		case FunctionId.spr4008:
		case FunctionId.spr4018:
		case FunctionId.spr4021:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Every kind accepted by IsChartType or IsPictureLike is also in this set, which
	/// IsCompatibleKind uses to reject its first argument.
	/// </summary>
	internal static bool IsFormType(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3969:
		case FunctionId.spr3970:
		case FunctionId.spr3971:
		case FunctionId.spr3975:
		case FunctionId.spr3976:
		case FunctionId.spr3977:
		case FunctionId.spr3979:
		case FunctionId.spr3983:
		case FunctionId.spr3984:
		case FunctionId.spr3985:
		case FunctionId.spr3986:
		case FunctionId.spr3987:
		case FunctionId.spr3988:
		case FunctionId.spr3989:
		case FunctionId.spr3990:
		case FunctionId.spr3991:
		case FunctionId.spr3992:
		case FunctionId.spr3993:
		case FunctionId.spr3994:
		case FunctionId.spr3995:
		case FunctionId.spr3996:
		case FunctionId.spr3997:
		case FunctionId.spr3998:
		case FunctionId.spr3999:
		case FunctionId.spr4000:
		case FunctionId.spr4009:
		case FunctionId.spr4011:
		case FunctionId.spr4014:
		case FunctionId.spr4016:
		case FunctionId.spr4017:
		case FunctionId.spr4018:
		case FunctionId.spr4019:
		case FunctionId.spr4020:
		case FunctionId.spr4021:
		case FunctionId.spr4022:
		case FunctionId.spr4035:
		case FunctionId.spr4036:
		case FunctionId.spr4037:
		case FunctionId.spr4038:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// True when both kinds are equal or lie in the same one of fourteen contiguous name ranges
	/// from spr3966 to spr4038; for example spr3966 with spr3971 gives true and spr3971 with
	/// spr3972 gives false.
	/// </summary>
	internal static bool MatchesKind(FunctionId first, FunctionId second)
	{
		if (first == second)
		{
			return true;
		}
		// Each outer case lists one range and the inner switch accepts exactly the same range, so
		// the relation is symmetric; a kind outside every range matches only itself through the
		// equality test above.
		switch (first)
		{
		case FunctionId.spr3966:
		case FunctionId.spr3967:
		case FunctionId.spr3968:
		case FunctionId.spr3969:
		case FunctionId.spr3970:
		case FunctionId.spr3971:
			switch (second)
			{
			case FunctionId.spr3966:
			case FunctionId.spr3967:
			case FunctionId.spr3968:
			case FunctionId.spr3969:
			case FunctionId.spr3970:
			case FunctionId.spr3971:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3972:
		case FunctionId.spr3973:
		case FunctionId.spr3974:
		case FunctionId.spr3975:
		case FunctionId.spr3976:
		case FunctionId.spr3977:
			switch (second)
			{
			case FunctionId.spr3972:
			case FunctionId.spr3973:
			case FunctionId.spr3974:
			case FunctionId.spr3975:
			case FunctionId.spr3976:
			case FunctionId.spr3977:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3978:
		case FunctionId.spr3979:
			switch (second)
			{
			case FunctionId.spr3978:
			case FunctionId.spr3979:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3980:
		case FunctionId.spr3981:
		case FunctionId.spr3982:
		case FunctionId.spr3983:
		case FunctionId.spr3984:
		case FunctionId.spr3985:
		case FunctionId.spr3986:
			switch (second)
			{
			case FunctionId.spr3980:
			case FunctionId.spr3981:
			case FunctionId.spr3982:
			case FunctionId.spr3983:
			case FunctionId.spr3984:
			case FunctionId.spr3985:
			case FunctionId.spr3986:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3987:
		case FunctionId.spr3988:
		case FunctionId.spr3989:
		case FunctionId.spr3990:
		case FunctionId.spr3991:
		case FunctionId.spr3992:
		case FunctionId.spr3993:
			switch (second)
			{
			case FunctionId.spr3987:
			case FunctionId.spr3988:
			case FunctionId.spr3989:
			case FunctionId.spr3990:
			case FunctionId.spr3991:
			case FunctionId.spr3992:
			case FunctionId.spr3993:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3994:
		case FunctionId.spr3995:
		case FunctionId.spr3996:
		case FunctionId.spr3997:
		case FunctionId.spr3998:
		case FunctionId.spr3999:
		case FunctionId.spr4000:
			switch (second)
			{
			case FunctionId.spr3994:
			case FunctionId.spr3995:
			case FunctionId.spr3996:
			case FunctionId.spr3997:
			case FunctionId.spr3998:
			case FunctionId.spr3999:
			case FunctionId.spr4000:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4001:
		case FunctionId.spr4002:
			switch (second)
			{
			case FunctionId.spr4001:
			case FunctionId.spr4002:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4003:
		case FunctionId.spr4004:
		case FunctionId.spr4005:
		case FunctionId.spr4006:
		case FunctionId.spr4007:
		case FunctionId.spr4008:
		case FunctionId.spr4009:
			switch (second)
			{
			case FunctionId.spr4003:
			case FunctionId.spr4004:
			case FunctionId.spr4005:
			case FunctionId.spr4006:
			case FunctionId.spr4007:
			case FunctionId.spr4008:
			case FunctionId.spr4009:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4010:
		case FunctionId.spr4011:
		case FunctionId.spr4012:
		case FunctionId.spr4013:
		case FunctionId.spr4014:
		case FunctionId.spr4015:
			switch (second)
			{
			case FunctionId.spr4010:
			case FunctionId.spr4011:
			case FunctionId.spr4012:
			case FunctionId.spr4013:
			case FunctionId.spr4014:
			case FunctionId.spr4015:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4016:
		case FunctionId.spr4017:
		case FunctionId.spr4018:
		case FunctionId.spr4019:
		case FunctionId.spr4020:
		case FunctionId.spr4021:
		case FunctionId.spr4022:
			switch (second)
			{
			case FunctionId.spr4016:
			case FunctionId.spr4017:
			case FunctionId.spr4018:
			case FunctionId.spr4019:
			case FunctionId.spr4020:
			case FunctionId.spr4021:
			case FunctionId.spr4022:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4023:
		case FunctionId.spr4024:
		case FunctionId.spr4025:
			switch (second)
			{
			case FunctionId.spr4023:
			case FunctionId.spr4024:
			case FunctionId.spr4025:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4026:
		case FunctionId.spr4027:
		case FunctionId.spr4028:
		case FunctionId.spr4029:
		case FunctionId.spr4030:
			switch (second)
			{
			case FunctionId.spr4026:
			case FunctionId.spr4027:
			case FunctionId.spr4028:
			case FunctionId.spr4029:
			case FunctionId.spr4030:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4031:
		case FunctionId.spr4032:
		case FunctionId.spr4033:
		case FunctionId.spr4034:
			switch (second)
			{
			case FunctionId.spr4031:
			case FunctionId.spr4032:
			case FunctionId.spr4033:
			case FunctionId.spr4034:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4035:
		case FunctionId.spr4036:
		case FunctionId.spr4037:
		case FunctionId.spr4038:
			switch (second)
			{
			case FunctionId.spr4035:
			case FunctionId.spr4036:
			case FunctionId.spr4037:
			case FunctionId.spr4038:
				return true;
			default:
				return false;
			}
		default:
			return false;
		}
	}

	/// <summary>
	/// Equal kinds return true before any other test, so even a kind accepted by IsFormType is
	/// compatible with itself.
	/// </summary>
	internal static bool IsCompatibleKind(FunctionId first, FunctionId second)
	{
		if (first == second)
		{
			return true;
		}
		// When the kinds differ and the first one is accepted by IsFormType, the method throws an
		// ArgumentException instead of returning; for example first spr3969 with second spr3970
		// throws.
		if (IsFormType(first))
		{
			throw new ArgumentException("");
		}
		// The first case joins several MatchesKind ranges into one wider group, so spr3966 with
		// spr4030 gives true here although MatchesKind gives false for that pair.
		switch (first)
		{
		case FunctionId.spr3966:
		case FunctionId.spr3967:
		case FunctionId.spr3968:
		case FunctionId.spr3980:
		case FunctionId.spr3981:
		case FunctionId.spr3982:
		case FunctionId.spr4003:
		case FunctionId.spr4004:
		case FunctionId.spr4005:
		case FunctionId.spr4006:
		case FunctionId.spr4007:
		case FunctionId.spr4008:
		case FunctionId.spr4026:
		case FunctionId.spr4027:
		case FunctionId.spr4028:
		case FunctionId.spr4029:
		case FunctionId.spr4030:
			switch (second)
			{
			case FunctionId.spr3966:
			case FunctionId.spr3967:
			case FunctionId.spr3968:
			case FunctionId.spr3980:
			case FunctionId.spr3981:
			case FunctionId.spr3982:
			case FunctionId.spr4003:
			case FunctionId.spr4004:
			case FunctionId.spr4005:
			case FunctionId.spr4006:
			case FunctionId.spr4007:
			case FunctionId.spr4008:
			case FunctionId.spr4026:
			case FunctionId.spr4027:
			case FunctionId.spr4028:
			case FunctionId.spr4029:
			case FunctionId.spr4030:
				return true;
			default:
				return false;
			}
		case FunctionId.spr3972:
		case FunctionId.spr3973:
		case FunctionId.spr3974:
			switch (second)
			{
			case FunctionId.spr3972:
			case FunctionId.spr3973:
			case FunctionId.spr3974:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4001:
		case FunctionId.spr4002:
			switch (second)
			{
			case FunctionId.spr4001:
			case FunctionId.spr4002:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4010:
		case FunctionId.spr4012:
		case FunctionId.spr4015:
			switch (second)
			{
			case FunctionId.spr4010:
			case FunctionId.spr4012:
			case FunctionId.spr4015:
				return true;
			default:
				return false;
			}
		case FunctionId.spr4023:
		case FunctionId.spr4024:
			switch (second)
			{
			case FunctionId.spr4023:
			case FunctionId.spr4024:
				return true;
			default:
				return false;
			}
		// spr4025 stands alone here, though MatchesKind puts it in one range with spr4023 and
		// spr4024.
		case FunctionId.spr4025:
			return second == FunctionId.spr4025;
		// Non-form kinds not listed here, such as spr3978, spr4013 and spr4031 to spr4034, are
		// compatible only with themselves.
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the spr4010 to spr4015 range that MatchesKind treats as one group.
	/// </summary>
	internal static bool IsTextBased(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4010:
		case FunctionId.spr4011:
		case FunctionId.spr4012:
		case FunctionId.spr4013:
		case FunctionId.spr4014:
		case FunctionId.spr4015:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Inverted membership: false only for spr4001, spr4002 and spr4010 to spr4015, and true for
	/// every other value, including values outside the spr3966 to spr4038 ranges.
	/// </summary>
	internal static bool IsNonVisible(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4001:
		case FunctionId.spr4002:
		case FunctionId.spr4010:
		case FunctionId.spr4011:
		case FunctionId.spr4012:
		case FunctionId.spr4013:
		case FunctionId.spr4014:
		case FunctionId.spr4015:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Accepts exactly the spr4035 to spr4038 range, which IsFormType and IsChartType also accept.
	/// </summary>
	internal static bool IsGroupType(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4035:
		case FunctionId.spr4036:
		case FunctionId.spr4037:
		case FunctionId.spr4038:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Picks single members out of several MatchesKind ranges plus the whole spr4035 to spr4038
	/// range; all of them are accepted by IsFormType.
	/// </summary>
	internal static bool IsChartType(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3969:
		case FunctionId.spr3983:
		case FunctionId.spr3993:
		case FunctionId.spr4000:
		case FunctionId.spr4009:
		case FunctionId.spr4022:
		case FunctionId.spr4035:
		case FunctionId.spr4036:
		case FunctionId.spr4037:
		case FunctionId.spr4038:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The union of two MatchesKind ranges, spr3972 to spr3977 and spr3980 to spr3986; the first of
	/// these is exactly what IsArrowType accepts.
	/// </summary>
	internal static bool IsConnector(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3972:
		case FunctionId.spr3973:
		case FunctionId.spr3974:
		case FunctionId.spr3975:
		case FunctionId.spr3976:
		case FunctionId.spr3977:
		case FunctionId.spr3980:
		case FunctionId.spr3981:
		case FunctionId.spr3982:
		case FunctionId.spr3983:
		case FunctionId.spr3984:
		case FunctionId.spr3985:
		case FunctionId.spr3986:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the spr3972 to spr3977 range, so every kind it accepts is also accepted by
	/// IsConnector.
	/// </summary>
	internal static bool IsArrowType(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3972:
		case FunctionId.spr3973:
		case FunctionId.spr3974:
		case FunctionId.spr3975:
		case FunctionId.spr3976:
		case FunctionId.spr3977:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Picks two members from each of seven MatchesKind ranges; none of them is accepted by
	/// IsAutoShape.
	/// </summary>
	internal static bool IsShapeWithFill(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3967:
		case FunctionId.spr3970:
		case FunctionId.spr3973:
		case FunctionId.spr3976:
		case FunctionId.spr3981:
		case FunctionId.spr3985:
		case FunctionId.spr3988:
		case FunctionId.spr3991:
		case FunctionId.spr3995:
		case FunctionId.spr3998:
		case FunctionId.spr4004:
		case FunctionId.spr4007:
		case FunctionId.spr4017:
		case FunctionId.spr4020:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Covers spr3975 to spr3977, spr3983 to spr4000 and spr4016 to spr4022, every one of which
	/// IsFormType also accepts.
	/// </summary>
	internal static bool IsPictureLike(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3975:
		case FunctionId.spr3976:
		case FunctionId.spr3977:
		case FunctionId.spr3983:
		case FunctionId.spr3984:
		case FunctionId.spr3985:
		case FunctionId.spr3986:
		case FunctionId.spr3987:
		case FunctionId.spr3988:
		case FunctionId.spr3989:
		case FunctionId.spr3990:
		case FunctionId.spr3991:
		case FunctionId.spr3992:
		case FunctionId.spr3993:
		case FunctionId.spr3994:
		case FunctionId.spr3995:
		case FunctionId.spr3996:
		case FunctionId.spr3997:
		case FunctionId.spr3998:
		case FunctionId.spr3999:
		case FunctionId.spr4000:
		case FunctionId.spr4016:
		case FunctionId.spr4017:
		case FunctionId.spr4018:
		case FunctionId.spr4019:
		case FunctionId.spr4020:
		case FunctionId.spr4021:
		case FunctionId.spr4022:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the spr4026 to spr4030 range, which IsSmartArt also accepts.
	/// </summary>
	internal static bool IsFormControl(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4026:
		case FunctionId.spr4027:
		case FunctionId.spr4028:
		case FunctionId.spr4029:
		case FunctionId.spr4030:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The union of spr3978 to spr3979, the set of IsAutoShapeType, and spr4026 to spr4030, the set
	/// of IsFormControl.
	/// </summary>
	internal static bool IsSmartArt(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3978:
		case FunctionId.spr3979:
		case FunctionId.spr4026:
		case FunctionId.spr4027:
		case FunctionId.spr4028:
		case FunctionId.spr4029:
		case FunctionId.spr4030:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the two-member spr4001 to spr4002 range, which IsNonVisible rejects.
	/// </summary>
	internal static bool IsCommentShape(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4001:
		case FunctionId.spr4002:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the spr4003 to spr4009 range that MatchesKind treats as one group.
	/// </summary>
	internal static bool IsLegacyDrawing(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4003:
		case FunctionId.spr4004:
		case FunctionId.spr4005:
		case FunctionId.spr4006:
		case FunctionId.spr4007:
		case FunctionId.spr4008:
		case FunctionId.spr4009:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts spr4023 to spr4025 together, while IsCompatibleKind separates spr4025 from the other
	/// two.
	/// </summary>
	internal static bool IsOleObject(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4023:
		case FunctionId.spr4024:
		case FunctionId.spr4025:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the first MatchesKind range, spr3966 to spr3971.
	/// </summary>
	internal static bool IsWordArt(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3966:
		case FunctionId.spr3967:
		case FunctionId.spr3968:
		case FunctionId.spr3969:
		case FunctionId.spr3970:
		case FunctionId.spr3971:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts only spr3978 and spr3979, one whole MatchesKind range.
	/// </summary>
	internal static bool IsAutoShapeType(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr3978:
		case FunctionId.spr3979:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts exactly the spr4031 to spr4034 range; none of these is accepted by IsFormType, and
	/// for differing kinds IsCompatibleKind returns false for them.
	/// </summary>
	internal static bool IsTextBox(FunctionId kind)
	{
		switch (kind)
		{
		case FunctionId.spr4031:
		case FunctionId.spr4032:
		case FunctionId.spr4033:
		case FunctionId.spr4034:
			return true;
		default:
			return false;
		}
	}
}
