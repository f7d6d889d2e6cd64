/*
 * Holds the position, size and status flags of one layout element through getter/setter method
 * pairs instead of properties. DistanceX and DistanceY are computed on first call and then cached,
 * so later changes to PosX, PosY or Weight do not update them. CompareTo orders elements by that
 * cached DistanceX, as DistanceComparer does.
 */
using System;


internal class Column2 : IComparable
{
	private float posX;
	private float posY;
	private float width;
	private float height;
	private float depth;
	private float weight;
	private float scale;
	private bool isActive;
	private bool isVisible;
	private bool isLocked;
	private bool isEnabled;
	private bool isPaused;
	private bool isFrozen;
	private bool isHidden;
	private bool isSelected;
	private bool isMarked;
	private int index = -1;
	/// <summary>
	/// int.MinValue marks a distance that DistanceX or DistanceY has not computed yet.
	/// </summary>
	private int distanceX = int.MinValue;
	private int distanceY = int.MinValue;

	public float Height() { return height; }
	public void Height(float value) { height = value; }
	public float Depth() { return depth; }
	public void Depth(float value) { depth = value; }
	public float Weight() { return weight; }
	public void Weight(float value) { weight = value; }
	public float Scale() { return scale; }
	public void Scale(float value) { scale = value; }
	public float PosX() { return posX; }
	public void PosX(float value) { posX = value; }
	public float PosY() { return posY; }
	public void PosY(float value) { posY = value; }

	public float Width() { return width; }
	public void Width(float value) { width = value; }

	public bool IsActive() { return isActive; }
	public void IsActive(bool value) { isActive = value; }
	/// <summary>
	/// Returns false if the FloatComparer.ᜀ check of PosX against zero is positive or the element
	/// is active; otherwise returns the inverse of IsLocked.
	/// </summary>
	public bool CanAdvance()
	{
		if (FloatComparer.ᜀ(PosX(), 0.0, 0.005) > 0)
		{
			return false;
		}
		if (IsActive())
		{
			return false;
		}
		return !IsLocked();
	}
	public int Index() { return index; }
	public void Index(int value) { index = value; }
	public bool IsSelected() { return isSelected; }
	public void IsSelected(bool value) { isSelected = value; }
	public bool IsMarked() { return isMarked; }
	public void IsMarked(bool value) { isMarked = value; }
	/// <summary>
	/// A paused element always ends up true through the last line. Unpaused with posX 0 and posY 1
	/// is true; posX 2 and posY 3.5 gives 1.5 &gt; 1, also true.
	/// </summary>
	public bool HasArrived()
	{
		if (!isPaused && PosX() <= 0f && PosY() > 0f)
		{
			return true;
		}
		if (PosX() > 0f && PosY() - PosX() > 1f)
		{
			return true;
		}
		return isPaused;
	}
	public void IsPaused(bool value) { isPaused = value; }
	public bool IsFrozen() { return isFrozen; }
	public void IsFrozen(bool value) { isFrozen = value; }
	public bool IsHidden() { return isHidden; }
	public void IsHidden(bool value) { isHidden = value; }
	public bool IsStationary()
	{
		return posX == 0f && posY == 0f && Weight() == 0f;
	}
	public bool IsVisible() { return isVisible; }
	public void IsVisible(bool value) { isVisible = value; }
	public bool IsLocked() { return isLocked; }
	public void IsLocked(bool value) { isLocked = value; }
	public bool IsEnabled() { return isEnabled; }
	public void IsEnabled(bool value) { isEnabled = value; }
	internal int DistanceX()
	{
		if (distanceX == int.MinValue)
		{
			// The absolute difference is truncated toward zero: PosX 1.5 and PosY 4.2 give 2.7,
			// stored as 2.
			distanceX = (int)Math.Abs(PosX() - PosY());
		}
		return distanceX;
	}

	internal int DistanceY()
	{
		if (distanceY == int.MinValue)
		{
			distanceY = (int)Math.Abs(PosX() - Weight());
		}
		return distanceY;
	}

	/// <summary>
	/// Throws InvalidCastException for a non-Column2 argument.
	/// </summary>
	public int CompareTo(object obj)
	{
		Column2 other = (Column2)obj;
		return DistanceX().CompareTo(other.DistanceX());
	}
}
