/// <summary>
/// Holds a set of float values and flags used to rank items. Hashing uses only the nullable Tag, so
/// items with the same Tag, or with no Tag, get the same hash code, and a missing Tag hashes to 0.
/// CompareTo orders items by ascending Score and returns 0 when the scores are equal. Any object
/// that is not a RankedItem fails the cast with InvalidCastException.
/// </summary>
internal class RankedItem : System.IComparable
{
	private float priority;

	private float score;

	private ushort? tag;

	private float weight;

	private float offset;

	private bool reserved;

	public float margin;

	private bool isVisible;

	private bool isSelected;

	public float Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	public float Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
		}
	}

	public float Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	public float Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public ushort? Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	public bool HasTag => Tag.HasValue;

	public int GetHashCode2()
	{
		return Tag.GetHashCode();
	}

	public override int GetHashCode()
	{
		return GetHashCode2();
	}

	public int CompareTo(object obj)
	{
		RankedItem other = (RankedItem)obj;
		if (Score == other.Score)
		{
			return 0;
		}
		if (other.IsVisible)
		{
			return Score.CompareTo(other.Score);
		}
		return Score.CompareTo(other.Score);
	}
}
