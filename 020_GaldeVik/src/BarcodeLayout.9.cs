/*
 * Nested helpers of BarcodeLayout: a two-key integer lookup over the ahi entries, a struct of four
 * points with an all-empty test and an array form, a byte chunk tagged with an offset, and a
 * four-slot enum.
 */
#region Using


#endregion

internal partial class BarcodeLayout
{
	private partial class QrVersionTable
	{
		private class LookupEntry
		{
			public int Key1;

			public int Key2;

			public int Result;

			public LookupEntry(int A_0, int A_1, int A_2)
			{
				this.Key1 = A_0;
				this.Key2 = A_1;
				this.Result = A_2;
			}
		}

		/// <summary>
		/// Scans ahi in order and returns the Result of the first entry whose Key1 equals A_0 and
		/// whose Key2 equals A_1, so any later duplicate is never reached; returns -1 when nothing
		/// matches.
		/// </summary>
		public static int Find(int A_0, int A_1)
		{
			foreach (BarcodeLayout.QrVersionTable.LookupEntry entry in BarcodeLayout.QrVersionTable.ahi)
			{
				if (entry.Key1 != A_0)
				{
					continue;
				}
				if (entry.Key2 != A_1)
				{
					continue;
				}
				return entry.Result;
			}
			return -1;
		}
	}

	internal struct LayoutInfo
	{
		public System.Drawing.Point PointA;

		public System.Drawing.Point PointB;

		public System.Drawing.Point PointD;

		public System.Drawing.Point PointC;

		public bool AreAllEmpty
		{
			get
			{
				if (!this.PointA.IsEmpty || !this.PointB.IsEmpty || !this.PointD.IsEmpty)
				{
					return false;
				}
				return this.PointC.IsEmpty;
			}
		}

		public LayoutInfo(System.Drawing.Point A_0, System.Drawing.Point A_1, System.Drawing.Point A_2, System.Drawing.Point A_3)
		{
			this.PointA = A_0;
			this.PointB = A_1;
			this.PointD = A_2;
			this.PointC = A_3;
		}

		/// <summary>
		/// The order is A, B, C, D, so the constructor's fourth argument lands at index 2 and its
		/// third argument at index 3.
		/// </summary>
		public System.Drawing.Point[] ToPoints()
		{
			System.Drawing.Point[] point = new System.Drawing.Point[4];
			point[0] = this.PointA;
			point[1] = this.PointB;
			point[2] = this.PointC;
			point[3] = this.PointD;
			return point;
		}
	}

	private class DataChunk
	{
		internal int Offset;

		internal byte[] Bytes;

		internal DataChunk(int A_0, byte[] A_1)
		{
			this.Offset = A_0;
			this.Bytes = A_1;
		}
	}

	private enum Corner
	{
		Slot0,
		Slot1,
		Slot2,
		Slot3
	}
}
