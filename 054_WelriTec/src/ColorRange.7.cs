using WelriTec;
using System;
using System.Drawing;

internal class ColorRange
	{
		private readonly Color upper;

		private readonly Color lower;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorRange"/> class.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="delta">The delta.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///   <paramref name="color" /> is empty.</exception>
		public ColorRange(Color color, int delta)
		{
			int num = 5;
			if (color.IsEmpty)
			{
				throw new ArgumentNullException(BookmarkStart.b("", num));
			}
			lower = Color.FromArgb(255, Math.Max(color.R - delta, 0), Math.Max(color.G - delta, 0), Math.Max(color.B - delta, 0));
			upper = Color.FromArgb(255, Math.Min(color.R + delta, 255), Math.Min(color.G + delta, 255), Math.Min(color.B + delta, 255));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorRange"/> class.
		/// </summary>
		/// <param name="lowerColor">The lower bound.</param>
		/// <param name="upperColor">The upper bound.</param>
		/// <exception cref="T:System.ArgumentNullException">lowerColor or upperColor is empty.</exception>
		public ColorRange(Color lowerColor, Color upperColor)
		{
			int num = 19;
			if (lowerColor.IsEmpty || upperColor.IsEmpty)
			{
				throw new ArgumentNullException(BookmarkStart.b("", num));
			}
			lower = lowerColor;
			upper = upperColor;
		}

		/// <summary>
		/// Gets the lower bound.
		/// </summary>
		public Color LowerColor
		{
			get
			{
				return lower;
			}
		}

		/// <summary>
		/// Gets the upper bound.
		/// </summary>
		public Color UpperColor
		{
			get
			{
				return upper;
			}
		}

		/// <summary>
		/// Determines whether this instance contains the specified color.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <returns>
		/// <c>true</c> if this instance contains the specified color; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(Color color)
		{
			return Contains(color.R, color.G, color.B);
		}

		/// <summary>
		/// Determines whether the specified color lies within the bounds.
		/// </summary>
		/// <param name="r">The red component.</param>
		/// <param name="g">The green component.</param>
		/// <param name="b">The blue component.</param>
		/// <returns>
		/// 	<c>true</c> if this instance contains the specified color; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(int r, int g, int b)
		{
			if (r < LowerColor.R || r > UpperColor.R)
			{
				return false;
			}
			if (g < LowerColor.G || g > UpperColor.G)
			{
				return false;
			}
			if (b < LowerColor.B)
			{
				return false;
			}
			return b <= UpperColor.B;
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			return lower.GetHashCode() * 397 ^ upper.GetHashCode();
		}
	}
