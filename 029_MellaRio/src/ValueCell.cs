/*
 * Represents one cell whose value lives in shared lists reached through its CellRangeList,
 * addressed by an integer index that starts at -1. GetValue looks that index up first in the
 * shared record's Cache.Items, then in its items list, and GetText, GetNumber and GetDateTime
 * convert the payload it returns. GetDisplayText prefers the cell's own Text and, while the index
 * is unset, fetches one from the book's text source. Flags is a bit field read and written through
 * HasFlags and SetFlags, and FillRange hands a clamped index span to the range list.
 */
using MellaRio;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Linq;

internal class ValueCell
{
	internal CellRangeList Context;

	internal ushort Offset;

	internal ushort Flags;

	internal string Text;

	internal CellStyle2 Style;

	/// <summary>
	/// -1 means the cell has no slot in the shared lists yet; SetIndex assigns one.
	/// </summary>
	private int index;

	internal bool IsDirty;

	internal bool IsPinned;

	internal bool IsHidden;

	internal object Tag;

	internal ValueCell(CellRangeList context)
	{
		
		Context = context;
		Offset = 0;
		index = -1;
	}

	internal ValueCell(CellRangeList context, CellStyle2 style)
	{
		
		Context = context;
		Style = style;
		index = -1;
	}

	/// <summary>
	/// Copies only Offset, Flags and Text; Context, Style and the index stay as they were.
	/// </summary>
	internal void CopyFrom(ValueCell source)
	{
		
		Offset = source.Offset;
		Flags = source.Flags;
		Text = source.Text;
	}

	[SpecialName]
	public bool IsFlagOne()
	{
		
		return HasFlags(1);
	}

	[SpecialName]
	public void SetFlagOne(bool value)
	{
		
		SetFlags(value, 1);
	}

	public void FillRange(int count)
	{
		
		GetIndex();
		if (count >= 0)
		{
			int start = GetIndex();
			// Forward spans reach one past count and are clamped to the last position: index 3 and
			// count 2 in a list of 5 give end 6, cut to 4.
			int end = start + count + 1;
			if (end >= Context.Count())
			{
				end = Context.Count() - 1;
			}
			Context.FillForward(start, end);
		}
		else
		{
			int start = GetIndex();
			// Backward spans stop at index plus count, floored at 0: index 3 and count -5 give -2,
			// raised to 0.
			int end = GetIndex() + count;
			if (end < 0)
			{
				end = 0;
			}
			Context.FillBackward(start, end);
		}
	}

	[SpecialName]
	internal bool IsFlagTwo()
	{
		
		
		return HasFlags(2);
	}

	[SpecialName]
	internal void SetFlagTwo(bool value)
	{
		
		SetFlags(value, 2);
	}

	[SpecialName]
	internal bool IsFlagEight()
	{
		
		return HasFlags(8);
	}

	[SpecialName]
	internal void SetFlagEight(bool value)
	{
		
		SetFlags(value, 8);
	}

	[SpecialName]
	internal bool IsFlagSixteen()
	{
		
		return HasFlags(16);
	}

	[SpecialName]
	internal void SetFlagSixteen(bool value)
	{
		
		SetFlags(value, 16);
	}

	internal bool HasFlags(int mask)
	{
		
		return (Flags & mask) != 0;
	}

	internal void SetFlags(bool value, int mask)
	{
		
		// Clearing the mask bits first lets false unset them: Flags 11 with SetFlags(false, 2)
		// becomes 9, then SetFlags(true, 16) makes it 25.
		Flags &= (ushort)(~mask);
		Flags = (ushort)(Flags | (value ? ((ushort)mask) : 0));
	}

	[SpecialName]
	internal SharedFormulaRecord Workbook()
	{
		
		return Context.Owner.SharedFormula;
	}

	public string GetText()
	{
		object obj = GetValue();
		if (obj == null)
		{
			return "";
		}
		return obj.ToString();
	}

	public double GetNumber()
	{
        object obj = GetValue();
		if (obj != null)
		{
			if (obj is int)
			{
				return (int)obj;
			}
			if (obj is double)
			{
				return (double)obj;
			}
			if (obj is DateTime)
			{
				return DateConverter.Convert((DateTime)obj, false);
			}
			return 0.0;
		}
		return 0.0;
	}

	public DateTime GetDateTime()
	{
        object obj = GetValue();
        if (obj != null)
        {
            if (obj is double)
            {
                return DateConverter.Convert((double)obj, false);
            }
            if (obj is DateTime)
            {
                return (DateTime)obj;
            }
            if (obj is int)
            {
                return DateConverter.Convert((double)(int)obj, false);
            }
            return DateTime.MinValue;
        }
        return DateTime.MinValue;
    }

	[SpecialName]
    public string GetDisplayText()
	{
		if (Text != null)
		{
			return Text;
		}
		if (GetIndex() == -1)
		{
			// The fetched text is kept in Text, so any later call returns it at once.
			Text = Context.Owner.Book.TextSource.NextText();
			if (Text == null)
			{
				return string.Empty;
			}
		}
		// An unlocked shared record is read from items and a locked one from Cache.Items; each
		// missing level yields null.
		if (!Workbook().IsLocked())
		{
			if (Workbook().items == null)
			{
				return null;
			}
			if (Workbook().items[GetIndex()] == null)
			{
				return null;
			}
			if (((StateHolder)Workbook().items[GetIndex()]).Payload == null)
			{
				return null;
			}
			return ((StateHolder)Workbook().items[GetIndex()]).Payload.ToString();
		}
		if (Workbook().Cache == null)
		{
			return null;
		}
		if (Workbook().Cache.Items == null)
		{
			return null;
		}
		if (Workbook().Cache.Items[GetIndex()] == null)
		{
			return null;
		}
		return ((StateHolder)Workbook().Cache.Items[index]).Payload.ToString();
	}

    [SpecialName]
    internal string GetRawText()
	{
		if (Text != null)
		{
			return Text;
		}
		// An empty slot gives an empty string here, where GetDisplayText gives null.
		if (Workbook().items[GetIndex()] == null)
		{
			return string.Empty;
		}
		return ((StateHolder)Workbook().items[GetIndex()]).Payload.ToString();
	}

	[SpecialName]
	public int GetIndex()
	{
       
        return index;
    }

	[SpecialName]
	public void SetIndex(int value)
	{
		index = value;
	}

    [SpecialName]
    public object GetValue()
    {
        // The cache takes precedence; a null slot there falls through to items instead of ending
        // the search.
        if (Workbook() != null)
        {
            if (Workbook().Cache != null)
            {
                if (Workbook().Cache.Items != null)
                {
                    if (index < Workbook().Cache.Items.Count)
                    {
                        if (Workbook().Cache.Items[index] != null)
                        {
                            return ((StateHolder)Workbook().Cache.Items[index]).Payload;
                        }
                    }
                }
            }
        }
        if (Workbook() != null)
        {
            if (Workbook().items != null)
            {
                if (index < Workbook().items.Count)
                {
                    if (Workbook().items[index] != null)
                    {
                        return ((StateHolder)Workbook().items[index]).Payload;
                    }
                }
            }
        }
        return null;
    }

}
