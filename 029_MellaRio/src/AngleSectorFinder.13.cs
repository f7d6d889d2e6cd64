/*
 * Draws one chart data label into a cell rectangle. DrawWrappedCellText resolves the series and
 * point, picks a scale and label-item list by axis kind, and formats the category, value and
 * percent texts. It joins the enabled pieces with the label's separator, appends any per-point
 * extra text and enlarges the box to fit. It then hands the rectangle to DrawRotatedText, which
 * draws the text level, turned 90 degrees, or at any other angle around the box centre. The static
 * constructor seeds ArcScale and BaseScale.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct AngleSectorFinder
{
	/// <summary>
	/// Builds the label text for the point at pointIndex, where -1 means the value and percent
	/// passed in are formatted directly instead of the point's own data, then lays out and draws it
	/// inside bounds.
	/// </summary>
	internal static void DrawWrappedCellText(Canvas context, PageRenderer2 renderer, int seriesIndex, int pointIndex, double percent, RectangleF bounds, double value)
	{
		DataSeries2 series;
		DataPoint point;
		AxisKind axisKind;
		AxisScale3 scale;
		ArrayList items;
		LabelElement label;
		string seriesName;
		string numberFormat;
		string categoryText;
		bool isNegative;
		bool sourceLinked;
		bool useOwnFormat;
		string labelFormat;
		string valueText;
		bool isNegativeValue;
		string percentText;
		string percentFormat;
		string separator;
		Font font;
		Color color;
		int rotation;
		Alignment4 horizontalAlignment;
		Alignment4 verticalAlignment;
		SizeF keySize;
		int left;
		int top;
		int width;
		int height;
		string text;
		string extraText;
		SizeF extraSize;
		int oldWidth;
		int oldHeight;
		Rectangle textRect;
		RectangleF keyRect;

		// Bounds are clamped first, so the label rectangle, padding and key position below all
		// come from the clamped box.
		renderer.ClampToPage(ref bounds);
		series = renderer.Sheets().mzn(seriesIndex);
		point = series.aehh().fxb(pointIndex);
		// When the point lookup yields null, the series' fallback from aegx() is used, so point is
		// never null below.
		if (point == null)
		{
			point = series.aegx();
		}

		axisKind = series.aehs();
		// Secondary axis series read the LeftMargin scale and the mzk item list; every other axis
		// kind reads RightMargin and mzm.
		if (axisKind == AxisKind.Secondary)
		{
			scale = renderer.LeftMargin();
			items = renderer.Sheets().mzk();
		} else
		{
			scale = renderer.RightMargin();
			items = renderer.Sheets().mzm();
		}

		label = point.aouy();
		seriesName = series.__n19581e27de7ced00ff1ce50b();
		isNegative = false;

		// An index outside the item list gives an empty number format and a source-linked flag of
		// false rather than throwing.
		if (pointIndex >= 0 && pointIndex < items.Count)
		{
			numberFormat = ((LabelItem) items[pointIndex]).__nd4735e3a265e16eee03f5971();
		} else
		{
			numberFormat = "";
		}

		if (pointIndex >= 0 && pointIndex < items.Count)
		{
			sourceLinked = ((LabelItem) items[pointIndex]).__n6b86b273ff34fce19d6b804e();
		} else
		{
			sourceLinked = false;
		}

		// The category text and its negative check need a valid index into scale.aowv; otherwise
		// the fixed default from RecordTableEnumerator.b is used and isNegative stays false.
		if (pointIndex >= 0 && pointIndex < scale.aowv.Count)
		{
			categoryText = CellTextRenderer.FormatValue(renderer.PrintOptions(), scale.aowv[pointIndex], numberFormat, sourceLinked);
			isNegative = CellTextRenderer.HasNegativeNumberFormat(scale.aowv[pointIndex], numberFormat);
		} else
		{
			categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13);
		}

		useOwnFormat = label.__n3fdba35f04dc8c462986c992();
		if (label.__n4e07408562bedb8b60ce05c1())
		{
			useOwnFormat = true;
		}

		if (label.__n4e07408562bedb8b60ce05c1())
		{
			labelFormat = "";
		} else
		{
			labelFormat = label.__n6b51d431df5d7f141cbececc();
		}

		isNegativeValue = false;
		if (useOwnFormat)
		{
			// With pointIndex -1 both branches format the passed value the same way; only the
			// point branch under useOwnFormat also sets isNegativeValue.
			if (pointIndex == -1)
			{
				valueText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) value, labelFormat, label.__n8527a891e224136950ff32ca());
			} else
			{
				valueText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
				isNegativeValue = CellTextRenderer.HasNegativeNumberFormat((object) point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835());
			}
		} else
		{
			if (pointIndex == -1)
			{
				valueText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) value, labelFormat, label.__n8527a891e224136950ff32ca());
			} else
			{
				valueText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) point.__n8527a891e224136950ff32ca(), labelFormat, label.__n8527a891e224136950ff32ca());
			}
		}

		if (label.__n3fdba35f04dc8c462986c992())
		{
			percentText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13), false);
		} else
		{
			if (label.__n6b51d431df5d7f141cbececc() == "")
			{
				percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13);
			} else
			{
				percentFormat = label.__n6b51d431df5d7f141cbececc();
			}

			percentText = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object) percent, percentFormat, label.__n8527a891e224136950ff32ca());
		}

		separator = CellTextRenderer.GetCellText(label);
		font = label.ascl().__n670671cd97404156226e5079();
		color = label.ascl().__n4e07408562bedb8b60ce05c1();
		rotation = label.__n19581e27de7ced00ff1ce50b();
		horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
		verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
		keySize = new SizeF((float) label.asco(), (float) label.ascq());
		// The label's rectangle is set to the truncated bounds and copied into fxn before fyr() is
		// called.
		label.ascl().fxo = new Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height);
		label.ascl().fxn = label.ascl().fxo;
		label.ascl().fyr();

		// With bounds X=10, Width=100 and padding P, this gives left=10+P and width=100-2P;
		// otherwise left=10 and width=100, while top and height are always padded.
		if (label.__n8527a891e224136950ff32ca())
		{
			left = (int) (bounds.X + CellTextRenderer.Padding);
		} else
		{
			left = (int) bounds.X;
		}

		top = (int) bounds.Y + CellTextRenderer.Padding;
		if (label.__n8527a891e224136950ff32ca())
		{
			width = (int) (bounds.Width - 2 * CellTextRenderer.Padding);
		} else
		{
			width = (int) bounds.Width;
		}

		height = (int) bounds.Height - 2 * CellTextRenderer.Padding;
		if (label.__n8527a891e224136950ff32ca())
		{
			// The key box sits at the padded top-left corner and is drawn before any text, so it
			// appears even when the text ends up empty; the text area then shifts right by the key
			// width and narrows by the same amount.
			keyRect = new RectangleF(bounds.X + CellTextRenderer.Padding, bounds.Y + CellTextRenderer.Padding, keySize.Width, keySize.Height);
			GraphicsHelper.avie(context, keyRect, series, pointIndex);
			left += (int) keySize.Width;
			width -= (int) keySize.Width;
		}

		text = "";
		// A non-null override text replaces every composed piece below.
		if (label.__ne629fa6598d732768f7c726b() != null)
		{
			text = label.__ne629fa6598d732768f7c726b();
		} else
		{
			if (label.__nef2d127de37b942baad06145())
			{
				text += seriesName;
			}

			if (label.__n535fa30d7e25dd8a49f15367())
			{
				// The separator goes only between pieces, so with a separator s, a series name "S"
				// and a category "A", the result is "S" + s + "A" with no leading separator.
				if (text != "")
				{
					text += separator;
				}

				text += categoryText;
			}

			if (label.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}

				text += valueText;
			}

			if (label.__n4e07408562bedb8b60ce05c1())
			{
				if (text != "")
				{
					text += separator;
				}

				text += percentText;
			}
		}

		// Per-point extra text is taken only when the series list has an entry at pointIndex.
		if (pointIndex >= 0 && series.__n5f9c4ab08cac7457e9111a30() != null && series.__n5f9c4ab08cac7457e9111a30().Count > pointIndex)
		{
			extraText = series.__n5f9c4ab08cac7457e9111a30()[pointIndex];
			extraSize = context.MeasureString(extraText, font);
			oldWidth = width;
			oldHeight = height;
			// A negative width or height is replaced by the measured size plus one instead of
			// being added to.
			if (width >= 0)
			{
				width += (int) (extraSize.Width + 1f);
			} else
			{
				width = (int) (extraSize.Width + 1f);
			}

			if (height >= 0)
			{
				height += (int) (extraSize.Height + 1f);
			} else
			{
				height = (int) (extraSize.Height + 1f);
			}

			// The box grows evenly on both sides: width 100 plus a measured extra width of 40.3
			// gives 141, so left moves back by 41/2 = 20.
			left -= (width - oldWidth) / 2;
			top -= (height - oldHeight) / 2;
			if (!string.IsNullOrEmpty(text))
			{
				text = string.Concat(text, separator, extraText);
			} else
			{
				text = extraText;
			}
		}

		// An empty string draws no text at all.
		if (text != "")
		{
			textRect = new Rectangle(left, top, width, height);
			// Red overrides the font colour whenever the category or the point value tested
			// negative for its format.
			if (isNegative || isNegativeValue)
			{
				color = Color.Red;
			}

			DrawRotatedText(context, label, textRect, text, rotation, font, color, horizontalAlignment, verticalAlignment);
		}
	}

	/// <summary>
	/// Draws text in rect at the given angle with the chosen alignment; it resets the canvas
	/// transform afterwards and restores the text hint only if it changed it.
	/// </summary>
	public static void DrawRotatedText(Canvas context, LabelElement label, Rectangle rect, string text, int angle, Font font, Color color, Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
	{
		StringFormat format;
		Brush brush;
		double diagonal;
		SizeF size;
		RectangleF textBounds;
		int absAngle;
		bool antiAliased;
		TextRenderingHint oldHint;

		antiAliased = false;
		oldHint = context.TextRenderingHint();

		// Anti-aliasing is switched on only when both aijr() checks pass and the label position is
		// Center.
		if (label.ascl().fyb().aima().fyd().aijr())
		{
			if (label.ascl().fyd().aijr())
			{
				if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition4.Center)
				{
					antiAliased = true;
					context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
				}
			}
		}

		format = new StringFormat();
		format.Alignment = TextMeasurer2.aedx(horizontalAlignment);
		format.LineAlignment = TextMeasurer2.aedx(verticalAlignment);
		brush = new SolidBrush(color);
		absAngle = Math.Abs(angle);

		// The case is chosen by the absolute angle, but the rotation uses -angle, so -90 and 90
		// share a layout and turn in opposite directions.
		switch (absAngle)
		{
			case 0:
				context.DrawString(text, font, brush, rect, format);
				break;

			case 90:
				context.TranslateTransform((float) (rect.Left + rect.Width / 2), (float) (rect.Top + rect.Height / 2));
				context.RotateTransform((float) (-angle));
				// After rotating about the centre, width and height swap: a 100x20 box becomes
				// (-10,-50,20,100), so the text runs along the long side.
				rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
				context.DrawString(text, font, brush, rect, format);
				context.ResetTransform();
				break;

			default:
				// Other angles draw unwrapped text measured against the box diagonal, for example
				// 50 for a 30x40 box, and centre it on the rotated origin.
				diagonal = Math.Sqrt(Math.Pow((double) rect.Width, 2) + Math.Pow((double) rect.Height, 2));
				format.FormatFlags = StringFormatFlags.NoWrap;
				size = context.MeasureString(text, font, (int) diagonal, format);
				context.TranslateTransform((float) (rect.Left + rect.Width / 2), (float) (rect.Top + rect.Height / 2));
				context.RotateTransform((float) (-angle));
				textBounds = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
				context.DrawString(text, font, brush, textBounds, format);
				context.ResetTransform();
				break;
		}

		// The brush is created for each call and released here.
		brush.Dispose();

		if (antiAliased)
		{
			context.SetTextRenderingHint(oldHint);
		}
	}

	/// <summary>
	/// Sets ArcScale to 0.05 and BaseScale to 0.6 once for the type.
	/// </summary>
	static AngleSectorFinder()
	{
		ArcScale = 0.05f;
		BaseScale = 0.6f;
	}
}
