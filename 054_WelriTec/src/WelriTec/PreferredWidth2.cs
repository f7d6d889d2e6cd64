/*
 * Keeps a preferred width as two keyed entries in the base collection: the value under key 1 and
 * the width type under key 2, which default to 0 and Auto. The readers read the type in one of two
 * ways. One reads it as stored. The other turns it into Auto when Point or Percentage has no
 * positive value.
 */
using System;
using WelriTec.Formatting;

namespace WelriTec
{
	internal class PreferredWidth2 : WordAttrCollection
	{
		internal const short WidthValueIndex = 1;

		internal const short WidthTypeIndex = 2;

		internal float GetWidthValue()
		{
			return (float)this[1];
		}

		internal void SetWidthValue(float value)
		{
			this[1] = value;
		}

		/// <summary>
		/// For example, Percentage with value 0 or Point with value -5 yields Auto; other types
		/// pass through unchanged.
		/// </summary>
		internal FtsWidth GetEffectiveWidthType()
		{
			FtsWidth ftsWidth = (FtsWidth)this[2];
			if (GetWidthValue() > 0f)
			{
				return ftsWidth;
			}
			if (ftsWidth == FtsWidth.Point || ftsWidth == FtsWidth.Percentage)
			{
				return FtsWidth.Auto;
			}
			return ftsWidth;
		}

		internal void SetWidthType(FtsWidth value)
		{
			this[2] = value;
		}

		internal FtsWidth GetStoredWidthType()
		{
			return (FtsWidth)this[2];
		}

		internal void SetStoredWidthType(FtsWidth value)
		{
			this[2] = value;
		}

		/// <summary>
		/// A negative Point value gives false, since the effective type becomes Auto.
		/// </summary>
		internal bool HasExplicitWidth()
		{
			if (GetWidthValue() != 0f)
			{
				return GetEffectiveWidthType() != FtsWidth.Auto;
			}
			return false;
		}

		/// <summary>
		/// For example, Point with value 1440 gives 72; any other effective type gives 0.
		/// </summary>
		internal float GetWidthInPoints()
		{
			if (GetEffectiveWidthType() != FtsWidth.Point)
			{
				return 0f;
			}
			return GetWidthValue() / 20f;
		}

		/// <summary>
		/// Reads the stored type, so this is true even when the value is zero.
		/// </summary>
		internal bool IsPointWidth()
		{
			return GetStoredWidthType() == FtsWidth.Point;
		}

		public PreferredWidth2(FormatBase doc, int attrType)
			: base(doc, attrType)
		{
		}

		internal PreferredWidth2()
		{
		}

		internal PreferredWidth2(FtsWidth type, int width)
		{
			SetWidthType(type);
			SetWidthValue(width);
		}

		/// <summary>
		/// Keys other than 1 and 2 throw.
		/// </summary>
		protected override object GetDefValue(int key)
		{
			switch (key)
			{
			case 1:
				return 0f;
			case 2:
				return FtsWidth.Auto;
			default:
				throw new ArgumentOutOfRangeException("key");
			}
		}
	}
}
