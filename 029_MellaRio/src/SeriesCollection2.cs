/*
 * Keeps an ordered list of DataPoint3 items for one DataSeries3 and ChartData. Callers can create
 * points from doubles, push more values into existing points by position, or get a copy sorted by
 * value. Every new point goes through the private Add, which sets the point's Parent to this
 * collection and calls Update. The bulk methods pair the i-th value with the i-th point.
 */
using System;
using System.Collections;

internal class SeriesCollection2 : CollectionBase, ISeriesCollection
	{
		#region Fields (2)

		private DataSeries3 parent;
		private ChartData chartData;


		#endregion Fields

		#region Constructors (1)

		internal SeriesCollection2( ChartData chartData,  DataSeries3 parent)
		{
			this.chartData = chartData;
			this.parent =  parent;
		}

		#endregion Constructors

		#region Properties (3)

		public  DataSeries3 Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// An out-of-range index returns null instead of throwing.
		/// </summary>
		public  IDataPoint this[int index]
		{
			get
			{
				if (index >= 0 && index <= Count - 1)
				{
					return (DataPoint3)base.InnerList[index];
				}
				return null;
			}
		}



		public  DataPoint3 GetItem(int index)
		{
			if (index <  Count && index > -1)
			{
				return (DataPoint3)base.InnerList[index];
			}
			return null;
		}

		public  ChartData Application
		{
			get
			{
				return this.chartData;
			}
		}

		/// <summary>
		/// Parent is set after the point is inserted, so Update runs with the point already in the
		/// list.
		/// </summary>
		private int Add(DataPoint3 point)
		{
			int num = base.InnerList.Add(point);
			point.Parent = this;
			point.Update();
			return num;
		}

		#endregion Properties

		#region Methods (5)

		public void AppendValues(params double[] values)
		{
			int num = 0;
			while (num < values.Length)
			{
				DataPoint3 cellValue = new DataPoint3(this.chartData, values[num]);
				this.Add(cellValue);
				num++;
			}
		}

		public void UpdateValues(params double[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				// Stops at the first value with no matching point: with 5 values and 3 points,
				// only the first three points change.
				if (base.InnerList.Count <  i + 1)
				{
					break;
				}
				this[i].Add(values[i]);
			}
		}

		public  IDataPoint Add(double value)
		{
			DataPoint3 item = new DataPoint3(this.chartData, value);
			this.Add(item);
			return item;
		}

		public void AppendPointValues(params double[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if ( base.InnerList.Count <  i + 1)
				{
					break;
				}
				this[i].AppendValue(values[i]);
			}
		}

		internal  IList Items
		{
			get
			{
				return base.InnerList;
			}
		}

		/// <summary>
		/// Insertion sort into a new list that leaves the collection unchanged. Each point goes
		/// before the first point whose value is strictly larger, so equal values keep their order:
		/// values 3, 1, 3 become 1, first 3, second 3.
		/// </summary>
		internal  ArrayList GetSorted()
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				DataPoint3 item = this.GetItem(i);
				if (arrayList.Count == 0)
				{
					arrayList.Add(item);
					continue;
				}
				bool flag = false;
				for (int j = 0; j < arrayList.Count; j++)
				{
					DataPoint3 item2 = (DataPoint3)arrayList[j];
					if (item2.GetValue() > item.GetValue())
					{
						arrayList.Insert(j, item);
						flag = true;
						break;
					}
					flag = false;
				}
				if (!flag)
				{
					arrayList.Add(item);
				}
			}
			return arrayList;
		}

		#endregion Methods
	}
