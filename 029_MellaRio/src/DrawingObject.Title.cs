/*
 * Adds text, display and rotation members to DrawingObject. Most of them forward to the object
 * returned by GetProps(). The Title and Description2 getters return null when Body is null, but
 * their setters do not check it. The rotation helpers turn the on-screen size into a four-value
 * box for a given angle.
 */
using System;
using System.Collections;

partial class DrawingObject
{
	public string Title()
	{
		if (Body == null)
		{
			return null;
		}
		return GetProps().Text();
	}

	public void Title(string value)
	{
		GetProps().Text(value);
	}

	public string Description2()
	{
		if (Body == null)
		{
			return null;
		}
		return GetProps().Title;
	}

	public void Description2(string value)
	{
		GetProps().Title = value;
	}

	/// <summary>
	/// A range from 0 to the full title length sets the font as the object's own options and clears
	/// any per-range segments. Any other range finds or adds a segment and sets its font. Title()
	/// is read here, so Body must be set before calling.
	/// </summary>
	public void Attach(int start, int end, FontInfo2 font)
	{
		if (start == 0 && end == Title().Length)
		{
			SetOptions(font);
			if (GetProps().Segments() != null)
			{
				Body.Segments().Clear();
			}
			return;
		}
		CellReference reference = GetProps().FindOrAddSegment(start, end);
		reference.Target(font);
	}

	public CellReference Find(int start, int end)
	{
		return GetProps().FindOrAddSegment(start, end);
	}

	public ArrayList GetItems()
	{
		return GetProps().Segments();
	}

	public CommentVisibility Primary()
	{
		return GetProps().Start;
	}

	public void Primary(CommentVisibility value)
	{
		GetProps().Start = value;
	}

	public CommentVisibility Secondary()
	{
		return GetProps().End;
	}

	public void Secondary(CommentVisibility value)
	{
		GetProps().End = value;
	}

	public bool Enabled2()
	{
		return GetProps().visible;
	}

	public void Enabled(bool value)
	{
		GetProps().visible = value;
	}

	public BlendMode Layout2()
	{
		return GetProps().Mode();
	}

	public void Layout(BlendMode value)
	{
		GetProps().Mode(value);
	}

	public ItemKind Header()
	{
		return GetProps().Kind();
	}

	public void Header(ItemKind value)
	{
		GetProps().Kind(value);
	}

	public ItemKind Footer()
	{
		return GetProps().Alignment();
	}

	public void Footer(ItemKind value)
	{
		GetProps().Alignment(value);
	}

	internal string Caption2()
	{
		return label;
	}

	internal void Caption2(string value)
	{
		label = value;
	}

	/// <summary>
	/// Created on first call and then reused, so every caller shares one tracker.
	/// </summary>
	public BoundsTracker Helper()
	{
		if (dataStore == null)
		{
			dataStore = new BoundsTracker(this);
		}
		return dataStore;
	}

	/// <summary>
	/// Returns {position from GetDisplayWidth, position from GetDisplayHeight, width, height}. Only
	/// one 360 is added, so -90 becomes 270, while 450 is left as is and counts as unturned.
	/// </summary>
	internal int[] GetAngleBounds(double angle)
	{
		int[] bounds = new int[4];
		if (angle < 0.0)
		{
			angle += 360.0;
		}
		int difference = Math.Abs(GetWidthPixels() - GetHeightPixels());
		// Angles in [45,135) or [225,315) count as a quarter turn, so width and height swap. For
		// example, width 100, height 40 and angle 90 give a difference of 60, so the result is
		// {displayWidth+30, displayHeight-30, 40, 100}.
		bool turned = (angle >= 45.0 && angle < 135.0) || (angle >= 225.0 && angle < 315.0);
		if (turned && GetWidthPixels() > GetHeightPixels())
		{
			bounds[0] = GetDisplayWidth() + difference / 2;
			bounds[1] = GetDisplayHeight() - difference / 2;
			bounds[2] = GetHeightPixels();
			bounds[3] = GetWidthPixels();
		}
		else if (turned)
		{
			bounds[0] = GetDisplayWidth() - difference / 2;
			bounds[1] = GetDisplayHeight() + difference / 2;
			bounds[2] = GetHeightPixels();
			bounds[3] = GetWidthPixels();
		}
		else
		{
			bounds[0] = GetDisplayWidth();
			bounds[1] = GetDisplayHeight();
			bounds[2] = GetWidthPixels();
			bounds[3] = GetHeightPixels();
		}
		return bounds;
	}

	/// <summary>
	/// Its branches differ from GetAngleBounds only when width equals height, where the difference
	/// is zero, so it gives the same four values for every input.
	/// </summary>
	internal int[] GetInvertedAngleBounds(double angle)
	{
		int[] bounds = new int[4];
		if (angle < 0.0)
		{
			angle += 360.0;
		}
		int difference = Math.Abs(GetWidthPixels() - GetHeightPixels());
		bool turned = (angle >= 45.0 && angle < 135.0) || (angle >= 225.0 && angle < 315.0);
		if (turned && GetWidthPixels() < GetHeightPixels())
		{
			bounds[0] = GetDisplayWidth() - difference / 2;
			bounds[1] = GetDisplayHeight() + difference / 2;
			bounds[2] = GetHeightPixels();
			bounds[3] = GetWidthPixels();
		}
		else if (turned)
		{
			bounds[0] = GetDisplayWidth() + difference / 2;
			bounds[1] = GetDisplayHeight() - difference / 2;
			bounds[2] = GetHeightPixels();
			bounds[3] = GetWidthPixels();
		}
		else
		{
			bounds[0] = GetDisplayWidth();
			bounds[1] = GetDisplayHeight();
			bounds[2] = GetWidthPixels();
			bounds[3] = GetHeightPixels();
		}
		return bounds;
	}
}
