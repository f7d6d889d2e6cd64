/*
 * Holds a table's columns in a dictionary keyed by an integer index, plus summary flags that
 * AddColumn(index, column) updates as each column arrives. Width sums each column's fda(), but
 * returns 0 once any column with an Auto or None ᜁ() kind has been added. ScaleToWidth,
 * DistributeFlexibleWidth, AdjustSpecialColumns and FitToWidth rewrite column values through ᜂ,
 * working from fda(), ᜃ(), ᜄ() and fdb(). AdjustSpecialColumns, DistributeFlexibleWidth and
 * GetColumnAtGridIndex read keys 0 to Count−1, so they need keys that run contiguously from zero.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

namespace Spire.DorveLioer.Base
{
	internal class TableColumnCollection : IDisposable
	{
		/// <summary>
		/// Dictionary.Add throws ArgumentException for a duplicate index.
		/// </summary>
		private Dictionary<int, sprᲶ> columns = new Dictionary<int, sprᲶ>();

		private float width;

		private bool hasSpecialColumn;

		/// <summary>
		/// These three flags start true, so an empty collection reports all three; AddColumn clears
		/// each one when a column's ᜁ() differs from it.
		/// </summary>
		private bool allPointWidths = true;

		private bool hasFirstMergeContinuation;

		private bool hasSecondMergeContinuation;

		private bool hasMarkedColumn;

		private bool allAutoWidths = true;

		private bool allPercentageWidths = true;

		/// <summary>
		/// Once set, CalculateWidth returns 0, which makes ScaleToWidth and DistributeFlexibleWidth
		/// return early.
		/// </summary>
		private bool hasUnsetWidth;

		private ff owner;

		private int? primaryIndex;

		private int? secondaryIndex;

		public bool AllPointWidths
		{
			get
			{
				return allPointWidths;
			}
		}

		public bool AllAutoWidths
		{
			get
			{
				return allAutoWidths;
			}
		}

		public bool AllPercentageWidths
		{
			get
			{
				return allPercentageWidths;
			}
		}

		public int ZeroWidthColumnCount
		{
			get
			{
				return CountZeroWidthColumns();
			}
		}

		public int Count
		{
			get
			{
				return columns.Count;
			}
		}

		public int TotalSpan
		{
			get
			{
				return CalculateTotalSpan();
			}
		}

		public int? PrimaryIndex
		{
			get
			{
				return primaryIndex;
			}
			set
			{
				primaryIndex = value;
			}
		}

		public int? SecondaryIndex
		{
			get
			{
				return secondaryIndex;
			}
			set
			{
				secondaryIndex = value;
			}
		}

		public bool HasFlexibleColumn
		{
			get
			{
				return ContainsFlexibleColumn();
			}
		}

		public bool HasUnsetWidth
		{
			get
			{
				return hasUnsetWidth;
			}
		}

		public bool HasMarkedColumn
		{
			get
			{
				return hasMarkedColumn;
			}
		}

		public float Width
		{
			get
			{
				return CalculateWidth();
			}
			set
			{
				width = value;
			}
		}

		public bool HasSpecialColumn
		{
			get
			{
				return hasSpecialColumn;
			}
		}

		public bool HasSecondMergeContinuation
		{
			get
			{
				return hasSecondMergeContinuation;
			}
		}

		public bool HasFirstMergeContinuation
		{
			get
			{
				return hasFirstMergeContinuation;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an absent index.
		/// </summary>
		public sprᲶ this[int index]
		{
			get
			{
				return GetColumn(index);
			}
		}

		public ff Owner
		{
			get
			{
				return owner;
			}
		}

		public TableColumnCollection()
		{
			columns = new Dictionary<int, sprᲶ>();
		}

		public TableColumnCollection(ff owner)
			: this()
		{
			this.owner = owner;
		}

		/// <summary>
		/// Leaves owner null; columns comes from the field initializer.
		/// </summary>
		public TableColumnCollection(float width)
		{
			this.width = width;
		}

		/// <summary>
		/// After this call, members that read columns throw NullReferenceException; the null check
		/// makes a second call do nothing.
		/// </summary>
		public void Dispose()
		{
			if (columns != null)
			{
				foreach (KeyValuePair<int, sprᲶ> item in columns)
				{
					if (item.Value != null)
					{
						item.Value.Dispose();
					}
				}
				columns.Clear();
				columns = null;
			}
		}

		public bool ContainsColumn(int index)
		{
			return columns.ContainsKey(index);
		}

		/// <summary>
		/// Copies owner and the summary flags but no columns and neither index, so the clone starts
		/// empty with inherited flags.
		/// </summary>
		public TableColumnCollection CloneSettings()
		{
			TableColumnCollection obj = new TableColumnCollection(owner)
			{
				allAutoWidths = AllAutoWidths,
				allPercentageWidths = AllPercentageWidths,
				allPointWidths = AllPointWidths,
				hasSpecialColumn = HasSpecialColumn,
				hasFirstMergeContinuation = HasFirstMergeContinuation,
				hasSecondMergeContinuation = HasSecondMergeContinuation,
				hasMarkedColumn = HasMarkedColumn,
				hasUnsetWidth = HasUnsetWidth
			};
			return obj;
		}

		/// <summary>
		/// Columns whose ᜑ() is true are set to their own ᜃ(), and the rounded sum of ᜃ() − fda()
		/// is spread evenly as excess taken from the other columns. Example: gains of 10 and 20
		/// with three other columns give an excess of 10, so an other column with fda() 50 and ᜃ()
		/// 30 becomes 40.
		/// </summary>
		public void AdjustSpecialColumns()
		{
			if (!hasSpecialColumn)
			{
				return;
			}
			List<sprᲶ> specialColumns = new List<sprᲶ>();
			List<sprᲶ> otherColumns = new List<sprᲶ>();
			int count = columns.Count;
			float excess = 0f;
			for (int i = 0; i < count; i++)
			{
				sprᲶ column = columns[i];
				if (column.ᜑ())
				{
					specialColumns.Add(column);
				}
				else
				{
					otherColumns.Add(column);
				}
			}
			if (specialColumns.Count > 0)
			{
				float difference = 0f;
				foreach (sprᲶ column in specialColumns)
				{
					difference += (float)Math.Round((double)(column.ᜃ() - column.fda()));
					column.ᜂ(column.ᜃ());
				}
				excess = difference / otherColumns.Count;
			}
			if (otherColumns.Count > 0 && excess != 0f)
			{
				int otherCount = otherColumns.Count;
				for (int j = 0; j < otherCount; j++)
				{
					float reduced = otherColumns[j].fda() - excess;
					if (reduced >= otherColumns[j].ᜃ())
					{
						otherColumns[j].ᜂ(reduced);
					}
					else
					{
						// A column that would fall below its ᜃ() keeps its value, and its share is
						// spread over the columns still to come. Example: an excess of 10 with two
						// columns left becomes 10 + 10 / 2 = 15.
						excess += excess / (otherCount - (j + 1));
					}
				}
			}
			specialColumns.Clear();
			otherColumns.Clear();
		}

		/// <summary>
		/// Multiplies each fda() by targetWidth / Width; a sum of 200 scaled to 300 gives a ratio
		/// of 1.5.
		/// </summary>
		public void ScaleToWidth(float targetWidth)
		{
			// Width returns 0 while any width is unset, so there is no ratio to scale by.
			float currentWidth = Width;
			if (currentWidth == 0f)
			{
				return;
			}
			float ratio = targetWidth / currentWidth;
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				item.Value.ᜂ(item.Value.fda() * ratio);
			}
		}

		/// <summary>
		/// Each column where ᜇ() is false subtracts its fda(), or its ᜃ() when fda() is not
		/// positive, or else its fdb(). What remains is split equally among the ᜇ() columns, for
		/// example 500 − 100 − 150 = 250 gives 125 to each of two. The remainder can go negative.
		/// </summary>
		public void DistributeFlexibleWidth(float availableWidth)
		{
			if (!HasFlexibleColumn || Width == 0f)
			{
				return;
			}
			List<sprᲶ> list = new List<sprᲶ>();
			int count = columns.Count;
			float remaining = availableWidth;
			for (int i = 0; i < count; i++)
			{
				sprᲶ column = columns[i];
				if (column.ᜇ())
				{
					list.Add(column);
				}
				else if (column.fda() > 0f)
				{
					remaining -= column.fda();
				}
				else if (column.ᜃ() > 0f)
				{
					remaining -= column.ᜃ();
				}
				else
				{
					remaining -= column.fdb();
				}
			}
			if (list.Count > 0)
			{
				float share = remaining / list.Count;
				foreach (sprᲶ column in list)
				{
					column.ᜂ(share);
				}
			}
			list.Clear();
		}

		internal void ScaleWidths(float targetWidth, float factor)
		{
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				item.Value.ᜂ(item.Value.fda() * factor);
			}
		}

		internal sprᜋ FitToWidth(float availableWidth)
		{
			return FitColumns(columns, availableWidth);
		}

		/// <summary>
		/// Each column gets an equal share of availableWidth. A column whose fdf() fits within that
		/// share takes its ᜄ(), and that ᜄ() is deducted from availableWidth. Columns that don't
		/// fit are refitted against the reduced width, so 300 over three columns, one taking 60,
		/// leaves 240 for the other two.
		/// </summary>
		internal sprᜋ FitColumns(Dictionary<int, sprᲶ> source, float availableWidth)
		{
			sprᜋ result = new sprᜋ();
			Dictionary<int, sprᲶ> remaining = new Dictionary<int, sprᲶ>();
			float total = 0f;
			float share = availableWidth / source.Count;
			foreach (KeyValuePair<int, sprᲶ> item in source)
			{
				sprᲶ column = item.Value;
				if (column.fdf() <= share)
				{
					column.ᜂ(column.ᜄ());
					availableWidth -= column.ᜄ();
				}
				else if (source.Count == 1 && column.ᜄ() > share)
				{
					column.ᜂ(share);
					result.ᜀ((ushort?)item.Key);
					result.ᜀ(share);
					result.ᜁ(column.ᜃ());
					result.ᜂ(column.ᜈ());
					result.fee = column.ᜐ();
					result.ᜀ(true);
				}
				else
				{
					remaining.Add(item.Key, item.Value);
					total += column.ᜃ();
				}
			}
			if (remaining.Count > 0)
			{
				// If no column fitted in this pass, recursing would not shrink the set, so the
				// remaining width is split by ᜃ() ratio, or equally when every ᜃ() is 0.
				if (remaining.Count >= source.Count)
				{
					foreach (KeyValuePair<int, sprᲶ> item in remaining)
					{
						sprᲶ column = item.Value;
						if (total == 0f)
						{
							column.ᜂ(share);
						}
						else
						{
							column.ᜂ(availableWidth * (column.ᜃ() / total));
						}
					}
				}
				else
				{
					// A pass that recurses has an empty result, so replacing it loses nothing.
					result = FitColumns(remaining, availableWidth);
				}
			}
			return result;
		}

		public float GetColumnWidth(int index)
		{
			return columns[index].fda();
		}

		public sprᲶ GetColumn(int index)
		{
			return columns[index];
		}

		/// <summary>
		/// Accumulates fdc() in key order and returns the column where the running total equals
		/// gridIndex. With spans 1, 2, 1, a gridIndex of 3 returns columns[1]. A gridIndex of 0 or
		/// no exact match returns columns[0].
		/// </summary>
		public sprᲶ GetColumnAtGridIndex(int gridIndex)
		{
			if (gridIndex == 0)
			{
				return columns[0];
			}
			int span = 0;
			for (int i = 0; i < columns.Count; i++)
			{
				span += columns[i].fdc();
				if (span == gridIndex)
				{
					return columns[i];
				}
			}
			return columns[0];
		}

		/// <summary>
		/// Each flag only ever moves one way, so the flags describe every column added through this
		/// overload.
		/// </summary>
		public void AddColumn(int index, sprᲶ column)
		{
			if (!hasSpecialColumn && column.ᜑ())
			{
				hasSpecialColumn = column.ᜑ();
			}
			if (allPointWidths && column.ᜁ() != FtsWidth.Point)
			{
				allPointWidths = false;
			}
			if (allAutoWidths && column.ᜁ() != FtsWidth.Auto)
			{
				allAutoWidths = false;
			}
			if (allPercentageWidths && column.ᜁ() != FtsWidth.Percentage)
			{
				allPercentageWidths = false;
			}
			if (!hasUnsetWidth && (column.ᜁ() == FtsWidth.Auto || column.ᜁ() == FtsWidth.None))
			{
				hasUnsetWidth = true;
			}
			if (column.ᜌ() == CellMerge.Continue && !hasFirstMergeContinuation)
			{
				hasFirstMergeContinuation = true;
			}
			if (column.ᜅ() == CellMerge.Continue && !hasSecondMergeContinuation)
			{
				hasSecondMergeContinuation = true;
			}
			if (column.fdd() && !hasMarkedColumn)
			{
				hasMarkedColumn = true;
			}
			columns.Add(index, column);
		}

		/// <summary>
		/// Sets ᜁ(true), ᜀ(true) and ᜃ(span) on the column, and updates none of the summary flags.
		/// </summary>
		public void AddColumn(int index, sprᲶ column, int span)
		{
			column.ᜁ(true);
			column.ᜀ(true);
			column.ᜃ(span);
			columns.Add(index, column);
		}

		private float CalculateWidth()
		{
			float total = 0f;
			if (HasUnsetWidth)
			{
				return total;
			}
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				total += item.Value.fda();
			}
			return total;
		}

		/// <summary>
		/// Uses exact float equality, so tiny nonzero values are not counted.
		/// </summary>
		private int CountZeroWidthColumns()
		{
			int count = 0;
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				if (item.Value.fda() == 0f)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Sums the same fdc() values that GetColumnAtGridIndex accumulates.
		/// </summary>
		private int CalculateTotalSpan()
		{
			int total = 0;
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				total += item.Value.fdc();
			}
			return total;
		}

		private bool ContainsFlexibleColumn()
		{
			bool result = false;
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				if (item.Value.ᜇ())
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Sums ᜋ() and rounds to four decimals, so 12.345678 becomes 12.3457.
		/// </summary>
		internal float CalculateRoundedTotal()
		{
			float total = 0f;
			foreach (KeyValuePair<int, sprᲶ> item in columns)
			{
				total += item.Value.ᜋ();
			}
			return (float)Math.Round(total, 4);
		}
	}
}
