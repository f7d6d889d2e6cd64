/*
 * Builds the points of a date axis. When rtv's units are unset, DetectTimeUnits fills in the base
 * and major time units and the minor unit. BuildDateValues then steps from the minimum date to the
 * maximum one base unit at a time. It makes a labeled ChartPoint at each major step and a
 * ScaledChartSeries elsewhere, and passes the array to rty. AddTimeUnits is the date step both
 * methods share.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class DateAxisRenderer : AxisTextStyle
	{
		internal DateAxisRenderer(ChartAxis2 axis) : base(axis)
		{
		}

		/// <summary>
		/// Only days keep a fractional amount; years and months truncate it, so 1.9 years adds one
		/// year.
		/// </summary>
		internal static DateTime AddTimeUnits(DateTime date, double amount, TimeUnit unit)
		{
			DateTime result;
			switch (unit)
			{
				case TimeUnit.Days:
					result = date.AddDays(amount);
					break;

				case TimeUnit.Years:
					result = date.AddYears((int)amount);
					break;

				case TimeUnit.Months:
				default:
					//AddMonth doesn't accept double param.
					result = date.AddMonths((int)amount);
					break;
			}
			return result;
		}

		protected override DataPoint[] BuildDateValues(DataPoint[] values)
		{
			DataPoint[] array;
			DateTime minDate;
			int count;

			DetectTimeUnits(values);

			// A scale minimum or maximum is used unless it is NaN; otherwise the first or last
			// value is read, so values must hold at least one point.
			if (!double.IsNaN(rtv.ScaleInfo().ahpn()))
			{
				minDate = DateTime.FromOADate(this.rtv.ScaleInfo().ahpn());
			}
			else
			{
				minDate = DateTime.FromOADate((double)values[0].__n6b86b273ff34fce19d6b804e());
			}
			DateTime maxDate;
			if (!double.IsNaN(this.rtv.ScaleInfo().ahpo()))
			{
				maxDate = DateTime.FromOADate(this.rtv.ScaleInfo().ahpo());
			}
			else
			{
				maxDate = DateTime.FromOADate((double)values[values.Length - 1].__n6b86b273ff34fce19d6b804e());
			}

			// The count includes both ends: stepping in days from 1 Jan to 29 Jan gives 29 points,
			// and a maximum not after the minimum gives one.
			count = 1;
			for (DateTime date = minDate; date < maxDate; date = AddTimeUnits(date, 1.0, this.rtv.BaseTimeUnit()))
			{
				count++;
			}
			array = new DataPoint[count];
			DateTime current = minDate;
			DateTime nextMajor = minDate;

			for (int index = 0; index < count; index++)
			{
				// A major tick is placed only when a base-unit step lands exactly on the next
				// major date. With daily steps and a minor unit of 14, indexes 0, 14 and 28 get a
				// ChartPoint.
				if (nextMajor == current)
				{
					array[index] = new ChartPoint(index, current.ToOADate(), this.rtv.TitleText(), this.rtv.ScalingFactor());
					nextMajor = AddTimeUnits(nextMajor, this.rtv.MinorUnit(), this.rtv.MajorTimeUnit());
				}
				else
				{
					array[index] = new ScaledChartSeries(index, (float)current.ToOADate(), false);
				}
				current = AddTimeUnits(current, 1.0, this.rtv.BaseTimeUnit());
			}
			return rty(array);
		}

		private void DetectTimeUnits(DataPoint[] values)
		{
			// The method returns early only when both units are set; otherwise the base unit is
			// always recomputed, even if it was already set.
			if (this.rtv.BaseTimeUnit() != default(TimeUnit) && this.rtv.MajorTimeUnit() != default(TimeUnit))
			{
				return;
			}

			var firstDate = DateTime.FromOADate(values[0].__n6b86b273ff34fce19d6b804e());
			var lastDate = DateTime.FromOADate(values[values.Length - 1].__n6b86b273ff34fce19d6b804e());
			var totalDays = firstDate - lastDate;
			var absDiffDays = Math.Abs(totalDays.Days);
			// This is the average gap in whole days. Dates 1, 15 and 29 Jan give 28/2 = 14, so the
			// major unit becomes days and an unset minor unit becomes 14. The integer divisions
			// below keep the month and year minor units at one or more.
			var AvDiffDays = values.Length > 1 ? absDiffDays/(values.Length - 1) : 0;
			// A single value or identical dates give 0, which is raised to 1.
			if (AvDiffDays == 0)
			{
				AvDiffDays = 1;
			}

			if (this.rtv.MajorTimeUnit() == default(TimeUnit))
			{
				if (AvDiffDays < 28)
				{
					this.rtv.MajorTimeUnit(TimeUnit.Days);
					this.rtv.MinorUnit(double.IsNaN(this.rtv.MinorUnit()) ? AvDiffDays : this.rtv.MinorUnit());
				}
				else
				{
					if (AvDiffDays < 365)
					{
						this.rtv.MajorTimeUnit(TimeUnit.Months);
						this.rtv.MinorUnit(double.IsNaN(this.rtv.MinorUnit()) ? AvDiffDays / 28 : this.rtv.MinorUnit());
					}
					else
					{
						this.rtv.MajorTimeUnit(TimeUnit.Years);
						this.rtv.MinorUnit(double.IsNaN(this.rtv.MinorUnit()) ? AvDiffDays / 365 : this.rtv.MinorUnit());
					}
				}
			}

			// The base unit follows the smallest gap between neighbours. It starts from 365, so a
			// single value picks years.
			int minDistInDays = 365;
			for (int I = 0; I < values.Length - 1; I++)
			{
				DateTime first = DateTime.FromOADate(values[I].__n6b86b273ff34fce19d6b804e());
				DateTime sec = DateTime.FromOADate(values[I + 1].__n6b86b273ff34fce19d6b804e());
				minDistInDays = Math.Min(minDistInDays, Math.Abs((sec - first).Days));
			}

			if (minDistInDays < 28)
			{
				this.rtv.BaseTimeUnit(TimeUnit.Days);
			}
			else
			{
				if (minDistInDays < 365)
				{
					this.rtv.BaseTimeUnit(TimeUnit.Months);
				}
				else
				{
					this.rtv.BaseTimeUnit(TimeUnit.Years);
				}
			}
		}
	}
}
