/*
 * Holds offsets, ratio, threshold and an optional code for one layout entry, with a public Bias
 * field alongside getter/setter pairs. CompareTo casts its argument, so a non-LayoutOffset object
 * throws.
 */
using System;

	internal class LayoutOffset : IComparable
	{
		private float offsetX;
		private float offsetY;
		private ushort? code;
		private float ratio;
		private float threshold;
		public float Bias;
		private bool isReady;
		private bool isLinked;

		public float OffsetX() { return offsetX; }
		public void OffsetX(float value) { offsetX = value; }
		public float OffsetY() { return offsetY; }
		public void OffsetY(float value) { offsetY = value; }
		public float Ratio() { return ratio; }
		public void Ratio(float value) { ratio = value; }
		public float Threshold() { return threshold; }
		public void Threshold(float value) { threshold = value; }
		public ushort? Code() { return code; }
		public void Code(ushort? value) { code = value; }
		public bool IsReady() { return isReady; }
		public void IsReady(bool value) { isReady = value; }
		public bool IsLinked() { return isLinked; }
		public void IsLinked(bool value) { isLinked = value; }

		public bool HasCode() { return Code().HasValue; }
		/// <summary>
		/// A nullable without a value hashes to 0, so all entries lacking a code share one hash.
		/// </summary>
		public int GetHashCode2() { return Code().GetHashCode(); }

		public int CompareTo(object obj)
		{
			LayoutOffset other = (LayoutOffset)obj;
			// A ready entry sorts after one that is not ready; otherwise entries are ordered by OffsetY.
			if (IsReady() != other.IsReady())
			{
				return other.IsReady() ? -1 : 1;
			}
			// float.CompareTo places NaN before every other OffsetY value.
			return OffsetY().CompareTo(other.OffsetY());
		}
	}
