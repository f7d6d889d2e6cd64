/*
 * Converts one source series description into a target series: formula text, a label list, data
 * points, and then formatting, styles, fonts and flags. Data points are built from the parsed
 * value records first, and category and size records are then matched to those points by position.
 * The method shares class state: _includeHidden controls whether hidden cells are parsed,
 * _workbook supplies the plotting and blank-handling modes, the shared string table is reached
 * through palette, and _writer receives an axis minimum. If there are no value records, it returns
 * before any formatting, style or font is copied.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class CellRecordWriter : IDisposable
{
	#region Methods

	/// <summary>
	/// isRich is never changed in this method, so every rich-text setter below receives false.
	/// hasError is passed by reference to each later parse.
	/// </summary>
	private void WriteCell(SheetCell source, FormulaCell target)
	{
		bool hasError = false;
		bool isRich = false;
		bool useIndices = false;

		// Alignment is copied first and unconditionally, so it is set even when the method returns
		// early.
		target.SetAlignment(UnitConverter2.Convert(source.Alignment()));

		// A string raw value is used as text directly. When hidden cells are included, a cached
		// formula takes precedence over parsing. Any other raw value must be a byte array, or the
		// cast throws InvalidCastException.
		if (source.RawValue() != null)
		{
			if (source.RawValue() is string)
			{
				target.SetFormulaText(source.TextValue());
			}
			else if (_includeHidden && source.CachedFormula != null)
			{
				target.SetFormulaText(source.CachedFormula);
			}
			else
			{
				bool failed = false;
				IRecordProperties properties = CellFactory.CreateRecord(source.Workbook(), source.Sheet());
				properties.SetTokenBytes((byte[])source.RawValue());
				ArrayList records = properties.Parse(false, _includeHidden, ref failed);

				// If parsing fails, the cached formula is used when present; otherwise the formula
				// text is left as it was.
				if (failed)
				{
					if (source.CachedFormula != null)
					{
						target.SetFormulaText(source.CachedFormula);
					}
				}
				else if (records != null && records.Count != 0)
				{
					// The text starts empty and each record's resolved text is appended, with a
					// separator only between records. For example, three records A, B and C give
					// A, separator, B, separator, C.
					target.SetFormulaText("");
					for (int i = 0; i < records.Count; i++)
					{
						FormulaRecord3 record = (FormulaRecord3)records[i];
						target.SetFormulaText(string.Concat(target.FormulaText(), ResolveCellText(record)));
						if (i != records.Count - 1)
						{
							target.SetFormulaText(string.Concat(target.FormulaText(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)));
						}
					}
				}
			}
		}

		// Labels are built only for a merged cell with a one-row or one-column link range. The
		// count is the smaller of the range length and the validation maximum: a row of 10 cells
		// with a maximum of 4 reads only the first 4 cells. Cells whose Value2 is null are
		// skipped, so the label list can be shorter than the count.
		if (source.LinkTarget() != null && source.IsMergedCell())
		{
			CellRange2 range = source.LinkTarget();
			if (range.RowCount == 1 || range.ColumnCount == 1)
			{
				int count;
				if (range.RowCount == 1)
				{
					if (range.ColumnCount >= source.Validation().MaxCount())
					{
						count = source.Validation().MaxCount();
					}
					else
					{
						count = range.ColumnCount;
					}

					target.SetLabels(new List<string>());
					for (int column = 0; column < count; column++)
					{
						Cell3 cell = range[0, column];
						if (cell.Value2() != null)
						{
							string label = cell.GetFormulaText();
							target.Labels().Add(label);
						}
					}
				}
				else
				{
					if (range.RowCount >= source.Validation().MaxCount())
					{
						count = source.Validation().MaxCount();
					}
					else
					{
						count = range.RowCount;
					}

					target.SetLabels(new List<string>());
					for (int row = 0; row < count; row++)
					{
						Cell3 cell = range[row, 0];
						if (cell.Value2() != null)
						{
							string label = cell.GetFormulaText();
							target.Labels().Add(label);
						}
					}
				}
			}
		}

		// Only a true value is copied, so a false source leaves the target's existing setting in
		// place.
		if (source.IsRowHidden())
		{
			target.SetRowHidden(source.IsRowHidden());
		}

		ArrayList values = source.FormulaObject().Parse(true, _includeHidden, ref hasError);
		if (values == null || values.Count == 0)
		{
			return;
		}

		// The scan skips string records and stops at the first record whose value text parses as a
		// double. If no record does, the source's own format is switched to text alignment, so
		// this method changes the source as well as the target.
		bool hasNumber = false;
		for (int i = 0; i < values.Count; i++)
		{
			if ((values[i] as FormulaRecord3).CellType == CellType2.String)
			{
				continue;
			}

			double parsed = 0d;
			if (double.TryParse((values[i] as FormulaRecord3).Value.ToString(), out parsed))
			{
				hasNumber = true;
				break;
			}
		}

		if (!hasNumber)
		{
			source.CellFormat().SetAlignmentKind(AlignmentKind5.Text);
		}

		for (int i = 0; i < values.Count; i++)
		{
			FormulaRecord3 record = (FormulaRecord3)values[i];
			// Records that are not visible are skipped when only visible cells are plotted. Later
			// category and size records then line up with point positions, not with value record
			// positions.
			if (_workbook.PlotVisibleOnly() && !record.IsVisible)
			{
				continue;
			}

			double number;
			// The success result of TryGetNumber is ignored, so the point takes whatever number it
			// outputs on failure.
			TryGetNumber(record, out number);
			IDataPoint point = target.Points().Add(number);
			point.SetValue(record.Value);
			point.SetValueType(UnitConverter2.Convert(record.CellType));

			string text = record.Text;
			// A StringIndex of 0 means there is no shared string, so the string table is looked up
			// only for nonzero indices.
			if (string.IsNullOrEmpty(text) && record.StringIndex != 0)
			{
				text = palette.Workbook().StringTable().GetString(record.StringIndex);
			}

			point.SetValueText(text);
			point.SetValueRich(isRich);

			// In gap mode a blank becomes an empty point. In interpolate mode it is marked both
			// interpolated and empty. In any other mode it is left unflagged.
			if (record.IsBlank)
			{
				if (_workbook.CalculationMode() == CalcMode.Gap)
				{
					point.SetEmpty(true);
				}
				else if (_workbook.CalculationMode() == CalcMode.Interpolate)
				{
					point.SetInterpolated(true);
					point.SetEmpty(true);
				}
			}

			if (record.CellType == CellType2.String)
			{
				point.SetValueIsText(true);
			}
		}

		// useIndices starts false and becomes true when there are no category records, or when any
		// category record is an error or a blank.
		if (SegmentCollection2.IsLinkKind(source.ValueToken()) || SegmentCollection2.IsPrintKind(source.ValueToken()))
		{
			useIndices = false;
			if (source.DisplayFormulaObject() == null)
			{
				useIndices = true;
			}
			else
			{
				ArrayList categories = source.DisplayFormulaObject().Parse(true, _includeHidden, ref hasError);
				for (int i = 0; i < categories.Count; i++)
				{
					FormulaRecord3 record = (FormulaRecord3)categories[i];
					int index = i;
					double number;
					TryGetNumber(record, out number);
					// Category i goes to point i, and a null point is skipped.
					IDataPoint point = target.Points()[index];
					if (point == null)
					{
						continue;
					}

					point.SetCategoryNumber(number);
					point.SetCategoryValue(record.Value);
					point.SetCategoryType(UnitConverter2.Convert(record.CellType));

					string text = record.Text;
					if (string.IsNullOrEmpty(text) && record.StringIndex != 0)
					{
						text = palette.Workbook().StringTable().GetString(record.StringIndex);
					}

					point.SetCategoryText(text);
					point.SetCategoryRich(isRich);

					if (record.CellType == CellType2.String)
					{
						point.SetCategoryIsText(true);
					}

					// A blank category in gap mode is marked ignored, and its type check and end
					// check are skipped.
					if (record.IsBlank && _workbook.CalculationMode() == CalcMode.Gap)
					{
						target.Points()[index].SetCategoryIgnored(true);
						continue;
					}

					switch (record.CellType)
					{
						case CellType2.String:
							point.SetCategoryIgnored(true);
							break;
						case CellType2.Error:
						case CellType2.Blank:
							useIndices = true;
							break;
					}

					// The loop ends after the category at the last point's position, so extra
					// category records are not read.
					if (index == target.Points().Count - 1)
					{
						break;
					}
				}

				PointCollection collection = target.Points() as PointCollection;
				if (collection != null)
				{
					// Trailing points are trimmed from the end down to index 1, and trimming stops
					// at the first point that is kept, so point 0 is never removed. The label test
					// compares references with the interned empty literal, so an empty string
					// built at run time does not match.
					for (int index = target.Points().Count - 1; index >= 1; index--)
					{
						if ((object)target.Points()[index].Label() == (object)"" || target.Points()[index].Kind() == ElementKind.Blank)
						{
							collection.RemoveAt(index);
						}
						else
						{
							break;
						}
					}
				}
			}

			if (useIndices)
			{
				// Every point is renumbered as a plain sequence and loses its text and ignored
				// flags. For example, three points get category numbers 1, 2 and 3.
				for (int i = 0; i < target.Points().Count; i++)
				{
					IDataPoint point = target.Points()[i];
					point.SetCategoryIgnored(false);
					point.SetCategoryIsText(false);
					point.SetCategoryNumber((double)(i + 1));
				}

				if (SegmentCollection2.IsPrintKind(source.ValueToken()))
				{
					_writer.Options().SetMinimum(1d);
				}
			}
		}

		if (SegmentCollection2.IsPrintKind(source.ValueToken()) && source.ArrayFormulaObject() != null)
		{
			target.SetOffset(source.Offset());
			target.SetVisible(source.IsVisible());
			target.SetAnchor(UnitConverter2.Convert(source.Anchor()));

			// Sizes are matched to points by position, and the loop stops after the size at the
			// last point's position.
			ArrayList sizes = source.ArrayFormulaObject().Parse(true, _includeHidden, ref hasError);
			int position = 0;
			foreach (FormulaRecord3 record in sizes)
			{
				int index = position;
				double size;
				TryGetNumber(record, out size);
				IDataPoint point = target.Points()[index];
				point.SetSize(size);

				string text = record.Text;
				if (string.IsNullOrEmpty(text) && record.StringIndex != 0)
				{
					text = palette.Workbook().StringTable().GetString(record.StringIndex);
				}

				point.SetSizeText(text);
				point.SetSizeRich(isRich);
				position++;

				if (index == target.Points().Count - 1)
				{
					break;
				}
			}
		}

		// The shape format is copied only for reserved value tokens.
		if (IsReservedToken(source.ValueToken()))
		{
			WriteShapeFormat(source.CellFormat(), target.ShapeFormat());
		}

		// An explicit chart element takes precedence over the cell value's shape. The fill below
		// follows the same pattern with fonts.
		if (source.ChartElementOrNull() != null)
		{
			WriteElement(source.ChartElement(), target.Element());
		}
		else if (source.CellValue().Shape() != null)
		{
			WriteElement(source.CellValue().Shape(), target.Element());
		}

		if (source.FontOrNull() != null)
		{
			WriteFillDefinition(source.FontBase(), target.Fill());
		}
		else if (source.CellValue().TextFont() != null)
		{
			WriteFillDefinition(source.CellValue().TextFont(), target.Fill());
		}

		// pointsWritten records that per-point formatting was applied. It later stops the
		// series-level data labels from being copied onto each point. The indexed variant runs
		// when a validation exists; otherwise the plain variant runs only when some font, element
		// or format differs from its default.
		bool pointsWritten = false;
		if (source.ExistingValidation() != null)
		{
			pointsWritten = true;
			for (int i = 0; i < target.Points().Count; i++)
			{
				WriteNodeAt(source, target.Points()[i], i);
			}

			if (_workbook.ChartKind() == TokenKind3.Doughnut || _workbook.ChartKind() == TokenKind3.Pie)
			{
				// Pie and doughnut charts also format the default point, which takes the index one
				// past the last point.
				WriteNodeAt(source, target.DefaultPoint(), target.Points().Count);
			}
		}
		else if ((source.FontOrNull() != null && !source.FontBase().IsDefault())
			|| (source.ChartElementOrNull() != null && source.ChartElement().Kind() != 0)
			|| (source.CellFormatOrNull() != null && (source.CellFormat().LineKind() != 0 || source.CellFormat().Fill().Pattern() != 0 || source.CellFormat().Line().Kind() != 0)))
		{
			pointsWritten = true;
			for (int i = 0; i < target.Points().Count; i++)
			{
				WriteNode(source, target.Points()[i]);
			}

			if (_workbook.ChartKind() == TokenKind3.Doughnut || _workbook.ChartKind() == TokenKind3.Pie)
			{
				WriteNode(source, target.DefaultPoint());
			}
		}

		// When labels are not automatic, marker variants fall back to their plain kinds; other
		// kinds are unchanged.
		if (target.ShapeFormat().LabelKind() != LabelKind.Automatic)
		{
			switch (target.MarkerKind())
			{
				case TokenKind5.LineMarkers:
					target.SetMarkerKind(TokenKind5.Line);
					break;
				case TokenKind5.ScatterMarkers:
					target.SetMarkerKind(TokenKind5.Scatter);
					break;
			}
		}

		target.SetHasText(source.HasText());
		target.SetUnderlined(source.IsUnderlined());

		if (source.CommentsOrNull() != null)
		{
			WriteStyledCell(source.Comments(), target.DataLabels(), source.ValueToken());
			if (!pointsWritten)
			{
				for (int i = 0; i < target.Points().Count; i++)
				{
					WriteStyledCell(source.Comments(), target.Points()[i].DataLabels(), source.ValueToken());
				}
			}
		}

		if (source.PrimaryStyleOrNull() != null)
		{
			WriteCellStyle(source.PrimaryStyle(), target.PrimaryStyle());
		}

		if (source.SecondaryStyleOrNull() != null)
		{
			WriteCellStyle(source.SecondaryStyle(), target.SecondaryStyle());
		}

		target.SetWrapped(source.IsWrapped());
		target.SetSealed(source.IsSealed());
		// Each flag is copied as it is, but its associated font or fill is copied only when the
		// flag is true.
		if (source.IsSealed())
		{
			WriteFontInfo(source.TertiaryFont(), target.TertiaryFont());
		}

		target.SetBound(source.IsBound());
		if (source.IsBound())
		{
			WriteFontInfo(source.PrimaryFont(), target.PrimaryFont());
		}

		target.SetPrinted(source.IsPrinted());
		if (source.IsPrinted())
		{
			WriteFontInfo(source.FontCopy(), target.FontCopy());
		}

		target.SetTertiary(source.IsTertiary());
		if (source.IsTertiary())
		{
			WriteFillInfo(source.Decoration(), target.Decoration());
			WriteFillInfo(source.Underline(), target.Underline());
		}

		// These are explicit int casts; if the source values are floating point, they truncate
		// toward zero.
		target.SetFontSize((int)source.FontSize());
		target.SetRotation((int)source.Rotation());
		target.SetWeight((int)source.Weight());
		target.SetPriority(source.Priority());
		target.SetSpacing((int)source.Spacing());

		// Row span is copied only when the source reports no span.
		if (!source.HasSpan())
		{
			target.SetRowSpan((float)source.RowSpan());
		}

		// Auto-fit sets only the scale mode; margin and scale are copied only when auto-fit is
		// off.
		if (source.IsAutoFit())
		{
			target.SetScaleMode(ScaleMode.Auto);
		}
		else
		{
			target.SetMargin(UnitConverter2.Convert(source.Margin()));
			target.SetScale(source.Scale());
		}

		target.SetLinked(source.IsLinked());
		if (source.IsLinked())
		{
			WriteFontInfo(source.SecondaryFont(), target.SecondaryFont());
		}

		target.SetIndex(source.Index());
		target.SetFindIndex(source.FindIndex());

		// The filtered flag is not copied when the palette is in use.
		if (!_usePalette)
		{
			target.SetFiltered(source.IsFiltered());
		}

		target.SetShrunk(source.IsShrunk());
	}

	#endregion
}
