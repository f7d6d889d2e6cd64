/*
 * Holds a layout element's position, size, optional rank, and visible and locked flags behind
 * get_/set_ accessor methods. Its comparison orders elements by their Top coordinate.
 */
using System;
namespace WelriTec.Fields
{
	internal class LayoutItem : IComparable
	{
		private float left;

		private float top;

		private ushort? rank;

		private float width;

		private float height;

		private bool flag;

		public float Weight;

		private bool isVisible;

		private bool isLocked;

		public float get_Left()
		{
			return left;
		}

		public void set_Left(float value)
		{
			left = value;
		}

		public float get_Top()
		{
			return top;
		}

		public void set_Top(float value)
		{
			top = value;
		}

		public float get_Width()
		{
			return width;
		}

		public void set_Width(float value)
		{
			width = value;
		}

		public float get_Height()
		{
			return height;
		}

		public void set_Height(float value)
		{
			height = value;
		}

		public ushort? get_Rank()
		{
			return rank;
		}

		public void set_Rank(ushort? value)
		{
			rank = value;
		}

		public bool get_IsVisible()
		{
			return isVisible;
		}

		public void set_IsVisible(bool value)
		{
			isVisible = value;
		}

		public bool get_IsLocked()
		{
			return isLocked;
		}

		public void set_IsLocked(bool value)
		{
			isLocked = value;
		}

		public bool HasRank()
		{
			return get_Rank().HasValue;
		}

		public int GetHashCode2()
		{
			// Only the rank is hashed, so an unset rank gives 0 and every unranked item shares
			// that hash.
			return get_Rank().GetHashCode();
		}

		public int CompareTo(object obj)
		{
			// An argument that is not a LayoutItem makes this cast throw InvalidCastException.
			LayoutItem other = (LayoutItem)obj;
			// Equal Top values compare as equal. Both branches below compare Top the same way, so
			// IsVisible never changes the result.
			if (get_Top() == other.get_Top())
			{
				return 0;
			}
			if (other.get_IsVisible())
			{
				return get_Top().CompareTo(other.get_Top());
			}
			float value = get_Top();
			return value.CompareTo(other.get_Top());
		}
	}
}
