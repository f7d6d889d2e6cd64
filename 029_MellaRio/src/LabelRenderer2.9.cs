using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
	/// <summary>
	/// Returns without drawing when the bounds are empty or the axis flag checked first is off.
	/// </summary>
	internal static void DrawSeries(Canvas context, SeriesCollection series, AxisScale2 axis, Rectangle bounds)
	{
		if (ChartRenderHelper.IsRectangleEmpty(bounds))
		{
			return;
		}
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		DataSeries3 firstSeries = series.apay(0);
		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		DataPoint3 firstPoint = firstSeries.lac().nai(0);
		bool useLinkedFormat = false;
		if (label.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			useLinkedFormat = true;
		}

		// Spokes start straight up and go clockwise, because each angle is decremented before use
		// and y subtracts the sine. With 4 spokes, step is π/2, so the angles are π/2, 0, -π/2 and
		// -π, drawing up, right, down and left.
		int spokeCount = ListHelper.fzd((IList)series.apbd());
		double step = 2 * Math.PI / spokeCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		double angle = Math.PI / 2 + step;
		double radius = bounds.Width / 2;
		for (int spoke = 0; spoke < spokeCount; spoke++)
		{
			angle -= step;
			double spokeX = centerX + radius * Math.Cos(angle);
			double spokeY = centerY - radius * Math.Sin(angle);
			LineStyleRenderer.DrawLine(context, new PointF((float)spokeX, (float)spokeY), center, axis.ndb());
		}

		// Sorting first lets the neighbour comparison below assume ascending order.
		axis.nce.Sort();
		double maximum = axis.nde();
		double minimum = axis.ndf();
		double majorUnit = axis.ndg();
		double minorUnit = axis.ndh();
		ArrayList values = axis.nce;
		if (axis.__n19581e27de7ced00ff1ce50b() && axis.__n6f4b6612125fb3a0daecd279() != (Orientation)3)
		{
			for (int index = 0; index < axis.nce.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double shownValue = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(value) : value;
				bool onMajorStep;
				// Entries 0 and 1 are compared with the next entry, and later entries with the
				// previous one. With values 0, 10, 20 and a major unit of 10, every entry differs
				// from its neighbour by 10, so all three get a label. A single-entry list is
				// labelled because it has no next entry.
				if (index - 1 <= 0)
				{
					onMajorStep = index + 1 >= values.Count
						|| Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
				}
				else
				{
					onMajorStep = Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
				}
				if (!onMajorStep)
				{
					continue;
				}

				// The label sits on the upward spoke at a distance proportional to the value.
				// Cos(π/2) is 0, so x stays at the centre and only y moves up.
				double distance = Math.Abs(value - minimum);
				double offset = radius * distance / (maximum - minimum);
				double labelX = centerX + offset * Math.Cos(Math.PI / 2);
				double labelY = centerY - offset * Math.Sin(Math.PI / 2);
				string text = FormatCellValue(axis, (object)shownValue);
				Color color = axis.__ne7f6c011776e8db7cd330b54().GetForeColor();
				color = CellTextLayout.PickColorForValue((object)shownValue, axis.__ne7f6c011776e8db7cd330b54().GetText(), color);
				if (useLinkedFormat)
				{
					text = CellTextLayout.FormatValue(axis.ncy().__n0b918943df0962bc7a1824c0(), (object)shownValue, firstPoint.__n4523540f1504cd17100c4835(), firstPoint.__n4ec9599fc203d176a301536c());
					color = CellTextLayout.PickColorForValue((object)shownValue, firstPoint.__n4523540f1504cd17100c4835(), color);
				}

				Font font = axis.__ne7f6c011776e8db7cd330b54().GetFont();
				int rotation = axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
				Size textSize = TextLayoutHelper.MeasureRotatedText(axis.ncy().__nd59eced1ded07f84c145592f(), text, rotation, font, new SizeF(bounds.Width, bounds.Height), (Alignment4)1, (Alignment4)1);
				// The label is right-aligned just left of the spoke, with a gap of 1.1% of a chart
				// value, and vertically centred on its tick.
				labelX = labelX - textSize.Width - axis.ncy().__n5feceb66ffc86f38d952786c() * 0.011;
				labelY -= textSize.Height / 2;
				Rectangle textBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
				DrawRotatedText(context, textBounds, text, rotation, font, color, (Alignment4)1, (Alignment4)1);
			}
		}

		if (axis.ncy().aemd && (object)axis == (object)axis.ncy().aems())
		{
			maximum = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.nbs) : axis.nbs;
			minimum = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.nbt) : axis.nbt;
			majorUnit = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.nbu) : axis.nbu;
			minorUnit = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.nbv) : axis.nbv;
		}
		else
		{
			maximum = axis.nde();
			minimum = axis.ndf();
			majorUnit = axis.ndg();
			minorUnit = axis.ndh();
		}

		if (majorUnit > 0d)
		{
			// Tick radii run from one unit past the minimum up to the maximum. With a minimum of
			// 0, a maximum of 100 and a unit of 25, ticks sit at radii 25, 50, 75 and 100.
			for (double major = minimum + majorUnit; major <= maximum; major = ChartRenderHelper.AddWithPrecision(major, majorUnit))
			{
				double tickRadius = radius * Math.Abs(major - minimum) / (maximum - minimum);
				angle = Math.PI / 2;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (!axis.nct().avlq()
						&& axis.__n3fdba35f04dc8c462986c992() != (Direction)2
						&& !axis.__n4a44dc15364204a80fe80e90().avlq()
						&& axis.__n19581e27de7ced00ff1ce50b())
					{
						// The two end points lie at distance `reach` and angle ±`halfAngle` from
						// the spoke. Their projection on the spoke is `tickRadius`, and they sit
						// the tick length to either side of it. With a tick radius of 40 and a
						// length of 30, reach is 50, so the tick is 60 long.
						double halfAngle = Math.Atan(axis.__nef2d127de37b942baad06145() / tickRadius);
						double reach = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow((double)axis.__nef2d127de37b942baad06145(), 2d));
						PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
						LineStyleRenderer.DrawLine(context, start, end, axis.ndb());
					}
					angle -= step;
				}
			}
		}

		if (minorUnit > 0d)
		{
			// Minor ticks use the same geometry as major ticks, with `ndi()` as their half-length.
			for (double minor = minimum + minorUnit; minor <= maximum; minor = ChartRenderHelper.AddWithPrecision(minor, minorUnit))
			{
				double tickRadius = radius * Math.Abs(minor - minimum) / (maximum - minimum);
				angle = Math.PI / 2;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (!axis.__n4a44dc15364204a80fe80e90().avlq()
						&& axis.__n4523540f1504cd17100c4835() != (Direction)2
						&& axis.__n19581e27de7ced00ff1ce50b())
					{
						double halfAngle = Math.Atan(axis.ndi() / tickRadius);
						double reach = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow((double)axis.ndi(), 2d));
						PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
						LineStyleRenderer.DrawLine(context, start, end, axis.ndb());
					}
					angle -= step;
				}
			}
		}
	}

	internal static Size MeasureDataLabel(Canvas context, AxisScale2 axis, DataSeries3 dataSeries, bool padHeight)
	{
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return new Size(0, 0);
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)3)
		{
			return new Size(0, 0);
		}
		if (axis.ncy().aemr().aekj())
		{
			return new Size(0, 0);
		}

		DataPoint3 firstPoint = dataSeries.lac().nai(0);
		TokenKind5 numberFormatKind = dataSeries.lao();
		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		string formatCode = firstPoint.__n4523540f1504cd17100c4835();
		bool linkedFlag = firstPoint.__n4ec9599fc203d176a301536c();
		bool useLinkedFormat = false;
		if (label.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			useLinkedFormat = true;
		}

		int width = 0;
		int height = 0;
		ArrayList values = axis.nce;
		double origin = axis.__n3fdba35f04dc8c462986c992()
			? ChartRenderHelper.ComputeLog10(axis.__n8527a891e224136950ff32ca())
			: axis.__n8527a891e224136950ff32ca();
		double tolerance = 1e-10;
		for (int index = 0; index < axis.nce.Count; index++)
		{
			double raw = Convert.ToDouble(values[index]);
			double value = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(raw) : raw;
			bool skip;
			// Dividing by 1e-10 and comparing with 1e+10 means entries 0 and 1 are skipped when
			// their step to the next entry differs from `origin` by more than 1. Later entries are
			// skipped when that difference divided by `origin` exceeds 1e+10.
			if (index - 1 <= 0)
			{
				skip = index + 1 < values.Count
					&& Math.Abs(ChartRenderHelper.SubtractWithPrecision(origin, Math.Abs(ChartRenderHelper.SubtractWithPrecision(raw, Convert.ToDouble(values[index + 1]))))) / tolerance > 1e+10;
			}
			else
			{
				skip = Math.Abs(ChartRenderHelper.SubtractWithPrecision(origin, Math.Abs(ChartRenderHelper.SubtractWithPrecision(raw, Convert.ToDouble(values[index - 1]))))) / origin > 1e+10;
			}
			if (skip)
			{
				continue;
			}

			// For this number-format kind the value is divided by 100 and replaced with a fixed
			// format code before formatting.
			if (ListHelper.fzh(numberFormatKind))
			{
				value /= 100d;
				formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
			}
			if (!axis.__n3fdba35f04dc8c462986c992())
			{
				value = value * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			}

			string text;
			if (useLinkedFormat)
			{
				text = CellTextLayout.FormatValue(axis.ncy().__n0b918943df0962bc7a1824c0(), (object)value, formatCode, linkedFlag);
			}
			else
			{
				text = FormatCellValue(axis, (object)value);
			}

			Size textSize = TextLayoutHelper.MeasureRotatedText(axis.ncy().__nd59eced1ded07f84c145592f(), text, label.__nef2d127de37b942baad06145(), label.GetFont(), new SizeF(axis.ncy().aemr().aejk.Width, axis.ncy().aemr().aejk.Height), (Alignment4)1, (Alignment4)1);
			// Width and height are tracked separately, so the result may combine the width of one
			// label with the height of another.
			if (textSize.Width > width)
			{
				width = textSize.Width;
			}
			if (textSize.Height > height)
			{
				height = textSize.Height;
			}
		}

		// Padding of twice the axis value, rounded, is added to width or to height. For example,
		// 3.3 gives 7.1, which becomes 7.
		if (!padHeight)
		{
			width += (int)(2 * axis.__nef2d127de37b942baad06145() + 0.5);
		}
		else
		{
			height += (int)(2 * axis.__nef2d127de37b942baad06145() + 0.5);
		}
		axis.nby = width;
		axis.nbz = height;
		return new Size(width, height);
	}
}
