/*
 * Keeps per-cell layout values, a sortable key for cells and a two-color blend step.
 * CellLayoutState is mostly plain getters and setters. Its derived checks (IsComplete,
 * ShouldAdvance, HasPercentSpan, GetCurrentIndex) read those fields, and SetProgress also sets a
 * flag on the owner. SortableCellKey orders keys by its ascending flag and then by end.
 * ColorBlender returns one of its two inputs, or a color derived from the second one, depending on
 * values read from the first.
 */
using WelriTec;
using System;

internal class CellLayoutState : IDisposable
{
	internal const float UnitScale = 1f;

	private float progress;

	private float offset;

	private float ratio;

	private float margin;

	private float target;

	private float extent;

	private float padding;

	private LayoutOwner owner;

	private bool visible;

	private float spacing;

	private int spanCount;

	private int height;

	private WelriTec.Documents.CellMerge verticalMerge;

	private bool locked;

	private WelriTec.Documents.CellMerge previousMerge;

	private bool selected;

	private float scale;

	private FtsWidth widthUnit;

	public float GetProgress()
	{
		return progress;
	}

	/// <summary>
	/// Unlike the other setters, this one reaches the owner: it sets fgd on the owner's ᜎ() result,
	/// and skips that step when the owner or ᜎ() is null.
	/// </summary>
	public void SetProgress(float A_0)
	{
		progress = A_0;
		if (GetOwner() != null)
		{
			if (GetOwner().ᜎ() != null)
			{
				GetOwner().ᜎ().fgd = true;
			}
		}
	}

	internal float GetSpacing()
	{
		return spacing;
	}

	internal void SetSpacing(float A_0)
	{
		spacing = A_0;
	}

	public float GetOffset()
	{
		return offset;
	}

	public void SetOffset(float A_0)
	{
		offset = A_0;
	}

	public int GetSpanCount()
	{
		return spanCount;
	}

	public void SetSpanCount(int A_0)
	{
		spanCount = A_0;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int A_0)
	{
		height = A_0;
	}

	public WelriTec.Documents.CellMerge GetVerticalMerge()
	{
		return verticalMerge;
	}

	public void SetVerticalMerge(WelriTec.Documents.CellMerge A_0)
	{
		verticalMerge = A_0;
	}

	/// <summary>
	/// This is true only for a Percentage width with more than one span, so a Percentage cell with
	/// span 1 gives false.
	/// </summary>
	public bool HasPercentSpan()
	{
		if (GetWidthUnit() == WelriTec.FtsWidth.Percentage)
		{
			return GetSpanCount() > 1;
		}
		return false;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool A_0)
	{
		locked = A_0;
	}

	public WelriTec.Documents.CellMerge GetPreviousMerge()
	{
		return previousMerge;
	}

	public void SetPreviousMerge(WelriTec.Documents.CellMerge A_0)
	{
		previousMerge = A_0;
	}

	public float GetRatio()
	{
		return ratio;
	}

	public void SetRatio(float A_0)
	{
		ratio = A_0;
	}

	/// <summary>
	/// This uses exact float equality. A fresh instance returns true, because offset, target, ratio
	/// and progress all start at 0.
	/// </summary>
	public bool IsComplete()
	{
		if (offset == target && progress == 0f)
		{
			return ratio == target;
		}
		return false;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool A_0)
	{
		visible = A_0;
	}

	/// <summary>
	/// The stored index is returned only while the vertical merge is Continue. Otherwise the result
	/// is -1, the same value the field starts with.
	/// </summary>
	public int GetCurrentIndex()
	{
		if (GetVerticalMerge() == WelriTec.Documents.CellMerge.Continue)
		{
			return currentIndex;
		}
		return -1;
	}

	public void SetCurrentIndex(int A_0)
	{
		currentIndex = A_0;
	}

	public bool IsSelected()
	{
		return selected;
	}

	public void SetSelected(bool A_0)
	{
		selected = A_0;
	}

	/// <summary>
	/// With progress 2, merge None and span 1, a ratio of 3.5 gives a gap of 1.5 and returns true.
	/// A ratio of 3 gives exactly 1, which fails the strict greater-than test.
	/// </summary>
	public bool ShouldAdvance()
	{
		if (GetProgress() > 0f && GetVerticalMerge() == WelriTec.Documents.CellMerge.None && GetSpanCount() == 1 && GetRatio() - GetProgress() > 1f)
		{
			return true;
		}
		return false;
	}

	public float GetTarget()
	{
		return target;
	}

	public void SetTarget(float A_0)
	{
		target = A_0;
	}

	public float GetScale()
	{
		return scale;
	}

	public void SetScale(float A_0)
	{
		scale = A_0;
	}

	public float GetExtent()
	{
		return extent;
	}

	public void SetExtent(float A_0)
	{
		extent = A_0;
	}

	/// <summary>
	/// Margin and padding are not part of this sum, only extent and target.
	/// </summary>
	public float GetTotalExtent()
	{
		return extent + target;
	}

	public float GetMargin()
	{
		return margin;
	}

	public void SetMargin(float A_0)
	{
		margin = A_0;
	}

	public float GetPadding()
	{
		return padding;
	}

	public void SetPadding(float A_0)
	{
		padding = A_0;
	}

	public FtsWidth GetWidthUnit()
	{
		return widthUnit;
	}

	public void SetWidthUnit(FtsWidth A_0)
	{
		widthUnit = A_0;
	}

	public LayoutOwner GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// -1 serves as the "no index" value, matching what GetCurrentIndex returns for cells that are
	/// not Continue merges.
	/// </summary>
	private int currentIndex = -1;

	public CellLayoutState()
	{
	}

	/// <summary>
	/// The parameterless constructor leaves the owner null, so SetProgress then only stores the
	/// value.
	/// </summary>
	public CellLayoutState(LayoutOwner A_0)
	{
		owner = A_0;
	}

	public void Dispose()
	{
	}
}
/// <summary>
/// Only the ascending flag and the end value affect ordering. Start, weight, rank, index, hidden
/// and Priority are ignored by CompareTo.
/// </summary>
internal class SortableCellKey : IComparable
{
	private float start;

	private float end;

	private ushort? index;

	private float weight;

	private float rank;

	private bool marked;

	public float Priority;

	private bool ascending;

	private bool hidden;

	public float GetStart()
	{
		return start;
	}

	public void SetStart(float A_0)
	{
		start = A_0;
	}

	public float GetEnd()
	{
		return end;
	}

	public void SetEnd(float A_0)
	{
		end = A_0;
	}

	public float GetWeight()
	{
		return weight;
	}

	public void SetWeight(float A_0)
	{
		weight = A_0;
	}

	public float GetRank()
	{
		return rank;
	}

	public void SetRank(float A_0)
	{
		rank = A_0;
	}

	public ushort? GetIndex()
	{
		return index;
	}

	public void SetIndex(ushort? A_0)
	{
		index = A_0;
	}

	public bool GetAscending()
	{
		return ascending;
	}

	public void SetAscending(bool A_0)
	{
		ascending = A_0;
	}

	public bool GetHidden()
	{
		return hidden;
	}

	public void SetHidden(bool A_0)
	{
		hidden = A_0;
	}

	public bool HasIndex()
	{
		return GetIndex().HasValue;
	}

	/// <summary>
	/// This hashes only the nullable index, so every key without an index hashes to 0.
	/// </summary>
	public int GetHashCode2()
	{
		return GetIndex().GetHashCode();
	}

	public int CompareTo(object A_0)
	{
		// An argument of another type throws InvalidCastException at this cast.
		SortableCellKey obj = (SortableCellKey)A_0;
		// Ascending keys sort after the others; keys with equal ends compare as equal.
		if (GetAscending() != obj.GetAscending())
		{
			return GetAscending() ? 1 : -1;
		}
		if (GetEnd() == obj.GetEnd())
		{
			return 0;
		}
		// For example, ends 2 and 5 give -1, so the key with the smaller end sorts first.
		return GetEnd().CompareTo(obj.GetEnd());
	}
}
internal class ColorBlender
{
	/// <summary>
	/// The first color is returned unchanged unless ᜁ() is 239 and ᜃ() is 240. Only then does ᜆ()
	/// choose the branch.
	/// </summary>
	internal static ColorConverter Blend(ColorConverter A_0, ColorConverter A_1)
	{
		if (A_0.ᜁ() != 239)
		{
			return A_0;
		}
		if (A_0.ᜃ() != 240)
		{
			return A_0;
		}
		switch (A_0.ᜆ())
		{
		case 1:
		{
			double a = A_0.ᜄ();
			// The result is a = (255 - ᜄ()) / 255. For example, ᜄ() of 51 gives 0.8, 255 gives 0
			// and 0 gives 1.
			a = (255d - a) / 255d;
			RgbColor rgb = new RgbColor(A_1);
			// A value v becomes v - v*a, which is v*(1-a): 200 with a = 0.8 gives 40. That result
			// is passed with bounds 0 and 255 to MathUtil.ᜁ.
			rgb.ᜀ((float)MathUtil.ᜂ(MathUtil.ᜁ(rgb.ᜃ() - rgb.ᜃ() * a, 0d, 255d)));
			return rgb.ᜂ();
		}
		case 2:
		{
			double a = A_0.ᜄ();
			a = (255d - a) / 255d;
			HslColor obj = new HslColor(A_1.ᜈ());
			// A value x moves toward 1 by the fraction a: x = 0.5 with a = 0.8 gives 0.9.
			obj.ᜀ(obj.ᜃ() + (1d - obj.ᜃ()) * a);
			return obj.ᜁ();
		}
		// Any other mode returns the second color, whereas the two early exits return the first.
		default:
			return A_1;
		}
	}
}
