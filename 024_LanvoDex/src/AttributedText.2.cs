/*
 * AttributedText wraps a string as a per-character model with a cursor: each character gets its
 * own attribute Hashtable in Segments, a copy in CharMap keyed by index, and an int state in
 * Flags. InitializeSegments rebuilds all three from Text, so SetText must run before any range or
 * cursor call. The search methods all start from currentIndex, and GetCharAt moves that cursor as
 * a side effect. CopyFrom relies on this to walk a source object while copying it.
 */
using System;
using System.Collections;

internal class AttributedText : ITextMetrics
{
	internal Hashtable CharMap = new Hashtable();

	/// <summary>
	/// Parallel to Segments: Flags[i] holds one of the four static Flag values for character i, and
	/// all start as FlagSet.
	/// </summary>
	internal int[] Flags;

	internal int currentIndex;

	internal string Text;

	internal Hashtable Attributes = new Hashtable();

	internal ArrayList Segments = new ArrayList();

	/// <summary>
	/// Codes set in the static constructor: FlagSet 0, FlagClear 1, FlagAlt 2, FlagPending 3.
	/// </summary>
	internal static int FlagAlt;

	internal static int FlagPending;

	internal static int FlagClear;

	internal static int FlagSet;

	private int startIndex;

	private int endIndex;

	public AttributedText()
	{
	}

	public AttributedText(string key)
	{
		Text = "";
		InitializeSegments();
		// InitializeSegments has just replaced Attributes, so the key is always new here and maps
		// to an empty string.
		if (!GetAttributes().ContainsKey(key))
		{
			GetAttributes().Add(key, "");
		}
	}

	public AttributedText(AttributedText source)
	{
		CopyFrom(source);
	}

	public virtual void SetText(string text)
	{
		Text = text;
		InitializeSegments();
	}

	public virtual void ResetText(string text)
	{
		InitializeSegments();
	}

	/// <summary>
	/// Clamps the range to the text, updates the neighbouring flags at start-1 and end+1 when they
	/// are Pending or Clear, and then marks each position in the range as Set. A value is chosen by
	/// absolute index, not by offset in the range. With start 2 and three values, position 2 gets
	/// values[2]. With a single value, every position gets values[0]. An empty values array gives
	/// index -1 and throws.
	/// </summary>
	public virtual void SetAttributeRange(AttributedText key, object[] values, int start, int end)
	{
		start = Math.Max(start, 0);
		end = Math.Min(end, Text.Length - 1);
		if (start > 0 && Flags[start] == FlagPending)
		{
			if (Flags[start - 1] == FlagClear)
			{
				Flags[start - 1] = FlagPending;
			}
			else
			{
				Flags[start - 1] = FlagSet;
			}
		}
		if (end + 1 < Flags.Length && Flags[end + 1] == FlagPending)
		{
			Flags[end + 1] = FlagSet;
		}
		else if (end + 1 < Flags.Length && Flags[end + 1] == FlagClear)
		{
			Flags[end + 1] = FlagAlt;
		}
		for (int i = start; i <= end; i++)
		{
			Flags[i] = FlagSet;
			int num = Math.Min(i, values.Length - 1);
			((IDictionary)Segments[i])[key] = values[num];
		}
	}

	public virtual Hashtable GetAttributes()
	{
		return Attributes;
	}

	public virtual object GetAttribute(string name)
	{
		if (Attributes.ContainsKey(name))
		{
			return Attributes[name];
		}
		return null;
	}

	public virtual IDictionary CurrentSegment()
	{
		return (IDictionary)Segments[currentIndex];
	}

	/// <summary>
	/// Always moves at least one step, then skips Clear positions, so the result can equal
	/// Flags.Length.
	/// </summary>
	public virtual int FindNextUnmarked()
	{
		int num = currentIndex;
		do
		{
			num++;
		}
		while (num < Flags.Length && Flags[num] == FlagClear);
		return num;
	}

	/// <summary>
	/// Returns the index just past the run of segments, from the cursor on, whose value for key
	/// equals the current one. Null is matched as null. For values A,A,B with the cursor at 0, it
	/// returns 2.
	/// </summary>
	public virtual int CountMatchingSegments(AttributedText key)
	{
		int num = currentIndex;
		object value = CurrentSegment()[key];
		if (value != null)
		{
			do
			{
				num++;
			}
			while (num < Segments.Count && value.Equals(((IDictionary)Segments[num])[key]));
		}
		else
		{
			do
			{
				num++;
			}
			while (num < Segments.Count && ((IDictionary)Segments[num])[key] == null);
		}
		return num;
	}

	public virtual int IndexOfSegment(Hashtable segment)
	{
		int num = currentIndex;
		do
		{
			num++;
		}
		while (segment.Equals(Segments[num]));
		return num;
	}

	/// <summary>
	/// Unlike FindNextUnmarked, it tests the current position first and stops at 0.
	/// </summary>
	public virtual int FindPreviousUnmarked()
	{
		int num = currentIndex;
		while (num > 0 && Flags[num] == FlagClear)
		{
			num--;
		}
		return num;
	}

	public virtual int LastIndexOfSegment(AttributedText key)
	{
		int num = currentIndex;
		object value = CurrentSegment()[key];
		// Walks back while the previous segment holds the same value for key. At index 0,
		// Segments[-1] throws, the exception is caught, and the loop ends at 0.
		try
		{
			if (value != null)
			{
				while (value.Equals(((IDictionary)Segments[num - 1])[key]))
				{
					num--;
				}
			}
			else
			{
				while (((IDictionary)Segments[num - 1])[key] == null)
				{
					num--;
				}
			}
		}
		catch (ArgumentOutOfRangeException ex)
		{
			string _ = ex.Message;
		}
		return num;
	}

	public virtual int LastIndexOfAttributes(Hashtable segment)
	{
		int num = currentIndex;
		try
		{
			// Hashtable.Equals is reference equality, so this only matches the same segment
			// object.
			while (segment.Equals(Segments[num - 1]))
			{
				num--;
			}
		}
		catch (ArgumentOutOfRangeException ex)
		{
			string _ = ex.Message;
		}
		return num;
	}

	public virtual char GetCurrentChar()
	{
		return (char)CharMap[currentIndex];
	}

	private void InitializeSegments()
	{
		Attributes = new Hashtable();
		Segments = new ArrayList();
		CharMap = new Hashtable();
		// endIndex becomes the text length and startIndex stays 0, so End()-Start() is the
		// character count used by CopyFrom.
		endIndex = Text.Length;
		for (int i = 0; i < Text.Length; i++)
		{
			Segments.Add(new Hashtable());
			CharMap.Add(i, Text[i]);
		}
		Flags = new int[Text.Length];
		for (int i = 0; i < Flags.Length; i++)
		{
			Flags[i] = FlagSet;
		}
	}

	private void CopyFrom(AttributedText source)
	{
		// Attributes is shared by reference with the source, while each segment is copied into a
		// new Hashtable.
		Attributes = source.GetAttributes();
		int num = source.End() - source.Start();
		endIndex = num;
		Segments = new ArrayList(num);
		Flags = new int[num];
		char c = source.GetFirstChar();
		char[] c2 = new char[num];
		for (int i = 0; i < num; i++)
		{
			c2[i] = c;
			CharMap.Add(i, c);
			Flags[i] = FlagSet;
			Segments.Add(new Hashtable(source.CurrentSegment()));
			// GetCharAt sets the source cursor to the index it reads, so each pass moves
			// source.Position() forward by one. The next CurrentSegment() call therefore reads the
			// following segment.
			c = source.GetCharAt(source.Position() + 1);
		}
		Text = new string(c2);
	}

	public virtual char GetFirstChar()
	{
		if (CharMap.Count > 0)
		{
			return (char)CharMap[0];
		}
		return '\0';
	}

	public virtual int Start()
	{
		return startIndex;
	}

	public virtual int End()
	{
		return endIndex;
	}

	public virtual int Position()
	{
		return currentIndex;
	}

	public virtual void SetPosition(int index)
	{
		currentIndex = index;
	}

	public virtual char GetLastChar()
	{
		return (char)CharMap[CharMap.Count - 1];
	}

	public virtual char GetNextChar()
	{
		// Reads past the end return the last character instead.
		if (currentIndex + 1 <= CharMap.Count - 1)
		{
			return (char)CharMap[currentIndex + 1];
		}
		return (char)CharMap[currentIndex];
	}

	public virtual char PeekPreviousChar()
	{
		if (currentIndex - 1 >= 1)
		{
			return (char)CharMap[currentIndex - 1];
		}
		return (char)CharMap[0];
	}

	/// <summary>
	/// The cursor moves even when the index is out of range, and a space is returned then.
	/// </summary>
	public virtual char GetCharAt(int index)
	{
		currentIndex = index;
		if (index < 0 || CharMap.Count - 1 < index)
		{
			return ' ';
		}
		return (char)CharMap[index];
	}

	static AttributedText()
	{
		FlagAlt = 2;
		FlagPending = 3;
		FlagClear = 1;
		FlagSet = 0;
	}
}
