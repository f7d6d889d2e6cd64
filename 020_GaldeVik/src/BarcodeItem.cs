/*
 * Holds one decoded result: its text, its encoding category, optional outline points and several
 * scoring values. The text can be taken over by a PropertyCursor. The first AddSegment, AddText or
 * matching MergeFrom creates the cursor, seeds it through Tally and then accumulates further
 * candidates with weights. After that, Text() and Depth() report the cursor's view. Setting Text
 * drops the cursor again. Hash codes are built from the category, the text and the depth, so they
 * change whenever segments are added.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

internal class BarcodeItem
{
	#region Fields

	private string text;
	private string title;

	internal int Offset;
	internal int Span;
	internal EncodingMode Category;

	internal char endDelimiter;
	internal char startDelimiter;
	internal string Note;
	internal bool IsMarked;

	private PointList points;

	private float weight;
	private float scale;
	internal int[] Indices;
	private PropertyCursor cursor;
	private ItemMode mode = ItemMode.Default;

	/// <summary>
	/// Position and rank start at -1, and ApplyRank treats any rank of zero or less as unset.
	/// </summary>
	internal int Position = -1;
	private int rank = -1;
	#endregion

	#region Constructors

	/// <summary>
	/// The value argument is stored as startDelimiter and modeId as endDelimiter; this is the only
	/// overload that sets weight.
	/// </summary>
	internal BarcodeItem(char[] minusValueChars, int datasetId, int depthId, char value,
		char modeId, EncodingMode codeSet, float maxWidth)
	{
		text = new string(minusValueChars);
		this.Offset = datasetId;
		this.Span = depthId;
		this.endDelimiter = modeId;
		this.startDelimiter = value;
		this.Category = codeSet;
		this.weight = maxWidth;
	}

	internal BarcodeItem(char[] minusValueChars, int datasetId, int depthId, char value,
		char modeId, EncodingMode codeSet)
	{
		text = new string(minusValueChars);
		this.Offset = datasetId;
		this.Span = depthId;
		this.endDelimiter = modeId;
		this.startDelimiter = value;
		this.Category = codeSet;
	}

	internal BarcodeItem(string data, EncodingMode codeSet)
	{
		text = data;
		Category = codeSet;
	}

	internal BarcodeItem(string data, EncodingMode codeSet, PointList locatio)
	{
		text = data;
		Category = codeSet;
		points = locatio;
	}

	internal BarcodeItem(char[] minusValueChars, EncodingMode codeSet)
	{
		text = new string(minusValueChars);
		this.Category = codeSet;
	}

	internal BarcodeItem()
	{
        mutations = 0;
        sqrtSum = 0;
        secondarySum = 0;
    }

	#endregion

	#region Methods

	internal void SetIndices(int[] locatio)
	{
		Indices = locatio;
	}

	/// <summary>
	/// The hash follows Text() and Depth(), so an item should not be changed while it is a key in a
	/// hashed collection.
	/// </summary>
	public override int GetHashCode()
	{
		return ToString2().GetHashCode();
	}

	public string ToString2()
	{
		string parsedString;
		{
			parsedString = string.Format("{0} - {1}/{2}", Category, Text(), Depth());
		}
		return parsedString;
	}

	#endregion

	#region Overridden Methods

	internal int Depth()
	{
		return cursor != null ? cursor.Count : 1;
	}
	
	internal void AddSegment(string data, int v)
	{
		// The cursor is created on first use and seeded through Tally with whatever Text() returns
		// at that moment.
		if (cursor == null)
		{
			cursor = new PropertyCursor();
			cursor.Tally(Text());
		}
		cursor.Accumulate(data, v);
	}

	internal void MergeFrom(BarcodeItem pattern)
	{
		// Items of another category are ignored without notice. The merged item's depth is passed
		// as the weight, so an item that had absorbed three segments counts as three.
		if (pattern.Category == Category)
		{
			AddSegment(pattern.Text(), pattern.Depth());
		}
	}

	internal void AddText(string data)
	{
		AddSegment(data, 1);
	}

	internal void ApplyRank(int value)
	{
		// Only the first positive rank sticks: starting from -1, ApplyRank(3) sets 3 and a later
		// ApplyRank(5) leaves 3; zero or negative values never change it.
		if (value > 0 && Rank() <= 0)
		{
			Rank(value);
		}
	}

	#endregion

	#region Simple Setters

	[System.Runtime.CompilerServices.SpecialName]
    internal ItemMode Mode()
	{ return mode; }
	[System.Runtime.CompilerServices.SpecialName]
    internal void Mode(ItemMode value)
	{ mode = value; }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Text()
	{
        // When a cursor exists its current result wins, and a null result falls back to the stored
        // text.
        if (cursor != null)
        {
            object value = cursor.Enumerate();
            if (value != null)
            {
                return value.ToString();
            }
        }
        return text;
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void Text(string value)
	{ 
        // Discarding the cursor resets Depth to 1 and InnerCount to 0.
        cursor = null; 
        text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int InnerCount()
    {
        if (cursor != null)
        {
            return cursor.Count;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
	{ return title; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Title(string value)
	{ title = value; }

    [System.Runtime.CompilerServices.SpecialName]
    internal char[] GetChars()
	{ return text.ToCharArray(); }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetChars(char[] value) 
	{ text = new string(value); }

    [System.Runtime.CompilerServices.SpecialName]
    internal Rectangle GetBounds()
	{
		if (points == null || points.Count <= 0)
		{
			return Rectangle.Empty;
		}

		// X and Y are sorted separately, so the first and last entries of each array give that
		// axis's minimum and maximum.
		int[] left = new int[points.Count];
		int[] top = new int[points.Count];
		int i = 0;
		while (i < points.Count) 
		{
			left[i] = points[i].X;
			top[i] = points[i].Y;
			++i;
		}
		Array.Sort(left);
		Array.Sort(top);

		// Sizes are inclusive: points (2,5) and (7,3) give X from 2 to 7 and Y from 3 to 5, so the
		// rectangle starts at (2,3) with width 6 and height 3.
		int width = left[left.Length - 1] - left[0] + 1;
		int height = top[top.Length - 1] - top[0] + 1;

		return new Rectangle(left[0], top[0], width, height);
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal PointList Points()
	{
		if (points == null)
		{
			points = new PointList();
		}
		return points;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public float Weight()
	{ return weight; }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rank()
	{ return rank; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Rank(int value)
	{ rank = value; }

    [System.Runtime.CompilerServices.SpecialName]
    public float Scale()
	{ return scale; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Scale(float value)
	{ scale = value; }
	#endregion

    #region Computational Methods

    [System.Runtime.CompilerServices.SpecialName]
    internal int Mutations()
    {
        return mutations; 
    }

    internal void MarkMutated()
    {
        mutations++;
    }
    int mutations;
    double sqrtSum;
    double secondarySum;
    bool enabled;

    [System.Runtime.CompilerServices.SpecialName]
    internal double SqrtSum()
    {
        return sqrtSum;
    }
    internal void AccumulateSqrt(int v)
    {
        // Adds the square root of each value, so AccumulateSqrt(4) followed by AccumulateSqrt(9)
        // leaves 5.
        sqrtSum += Math.Sqrt(v);
    }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEnabled() { return enabled; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void IsEnabled(bool v) { enabled = v; }
}
