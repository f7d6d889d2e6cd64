/// <summary>
/// Reads the attributes of the reader's current token into run items, row formats, cell formats and
/// cell info. Each method walks the attributes with MoveToNextAttribute and compares each name
/// against decoded constants; the cell and run readers first offer every attribute to shared
/// RtfDocumentReader helpers that fill labels, margins or borders. Row and cell formats are built
/// in fresh objects and are assigned to their owner only when at least one attribute was set, so
/// otherwise the owner's format is left untouched. Margins and borders gathered during the cell
/// walk are copied into the cell format afterwards by ApplyBordersAndPaddings.
/// </summary>
internal class ElementFormatReader
{
	private ElementFormatReader()
	{
	}

	internal static void WriteRunText(RtfDocumentReader reader, Bookmark2 item)
	{
		int key = 8;
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.MoveToNextAttribute())
		{
			// A true result means the helper consumed the attribute into the label, so it is not
			// matched again below.
			if (RtfDocumentReader.ReadTextAttribute(cursor, item.Label))
			{
				continue;
			}
			string name = cursor.AttributeName;
			// Attributes without a name are skipped instead of being compared.
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				item.Kind = ValueConverter2.ParseKind(cursor.Value);
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				item.Width = DocumentFormatHelper.ParseMeasurementToTwips(cursor.Value);
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				item.Text = cursor.Value;
			}
		}
	}

	internal static void WriteRowFormat(RtfDocumentReader reader, CellStyle style)
	{
		int key = 1;
		NodeCursor cursor = reader.CurrentToken;
		WelriTec.Formatting.RowFormat rowFormat = new WelriTec.Formatting.RowFormat();
		while (cursor.MoveToNextAttribute())
		{
			string name = cursor.AttributeName;
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				// Twips are divided by 20 to give points, so 240 twips becomes a 12-point row
				// height marked as a minimum.
				rowFormat.Height = DocumentFormatHelper.ParseMeasurementToTwips(cursor.Value) / 20f;
				rowFormat.HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				// Same conversion as above, but the row height is marked as fixed.
				rowFormat.Height = DocumentFormatHelper.ParseMeasurementToTwips(cursor.Value) / 20f;
				rowFormat.HeightType = WelriTec.Documents.TableRowHeightType.Exactly;
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				// Attribute 4360 is set to false only when the value matches the decoded constant;
				// any other value leaves it unset.
				if (cursor.Value == WelriTec.BookmarkStart.DecodeString("", key))
				{
					rowFormat.SetAttr(4360, (object)false);
				}
			}
		}
		// An empty row format is not assigned, so a token with no recognised attributes leaves the
		// style's row format as it was.
		if (rowFormat.Count > 0)
		{
			style.RowFormat = rowFormat;
		}
	}

	internal static void WriteCellFormat(RtfDocumentReader reader, TableCell3 cell)
	{
		int key = 18;
		NodeCursor cursor = reader.CurrentToken;
		WelriTec.Formatting.CellFormat cellFormat = new WelriTec.Formatting.CellFormat();
		while (cursor.MoveToNextAttribute())
		{
			// The label, margin and border helpers run in this order, and the first one that
			// accepts an attribute ends its handling.
			if (RtfDocumentReader.ReadTextAttribute(cursor, cell.Label))
			{
				continue;
			}
			if (RtfDocumentReader.ReadMarginValues(cursor, cell.Margins))
			{
				continue;
			}
			if (RtfDocumentReader.ReadBorderAttributes(cursor, cell.Borders))
			{
				continue;
			}
			string name = cursor.AttributeName;
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				WelriTec.Fields.Shape.TextOrientation orientation = ValueConverter2.ParseTextOrientation(cursor.Value);
				// A result equal to the enum's default is not stored, so the default orientation
				// leaves attribute 3050 unset.
				if (orientation != default(WelriTec.Fields.Shape.TextOrientation))
				{
					cellFormat.SetAttr(3050, (object)ValueConverter2.ParseTextOrientation(cursor.Value));
				}
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				if (cursor.Value == WelriTec.BookmarkStart.DecodeString("", key))
				{
					// This branch writes the same attribute 3050 as the orientation branch above,
					// but only when the value matches the decoded constant.
					cellFormat.SetAttr(3050, (object)WelriTec.Fields.Shape.TextOrientation.Upward);
				}
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				cellFormat.SetAttr(3060, (object)ValueConverter2.ParseVerticalAlignment(cursor.Value));
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				// The shading already held in attribute 3170 is passed to EnsureShadingInfo
				// together with the new value.
				cellFormat.SetAttr(3170, DocumentFormatHelper.EnsureShadingInfo(cursor.Value, (AttributeValue)cellFormat.GetAttr(3170)));
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				// Stores true only when the value equals the decoded constant, and false for any
				// other value.
				cellFormat.SetAttr(3180, (object)(cursor.Value == WelriTec.BookmarkStart.DecodeString("", key)));
			}
		}
		// Borders and paddings are merged before the Count check is made.
		ApplyBordersAndPaddings(cellFormat, cell);
		if (cellFormat.Count > 0)
		{
			cell.Format = cellFormat;
		}
	}

	/// <summary>
	/// Each side is handled on its own: a non-null border is converted and copied, and a non-zero
	/// margin clears SamePaddingsAsTable and sets that padding, while a zero margin leaves both
	/// alone.
	/// </summary>
	private static void ApplyBordersAndPaddings(WelriTec.Formatting.CellFormat format, TableCell3 cell)
	{
		LayoutSettings2 borders = cell.Borders;
		FormattingSettings margins = cell.Margins;
		if (borders.Top != null)
		{
			ApplyBorder(format.Borders.Top, BorderConverter.Convert(borders.Top));
		}
		if (margins.Top != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Top = (float)margins.Top;
		}
		if (borders.Bottom != null)
		{
			ApplyBorder(format.Borders.Bottom, BorderConverter.Convert(borders.Bottom));
		}
		if (margins.Bottom != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Bottom = (float)margins.Bottom;
		}
		if (borders.Left != null)
		{
			ApplyBorder(format.Borders.Left, BorderConverter.Convert(borders.Left));
		}
		if (margins.Left != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Left = (float)margins.Left;
		}
		if (borders.Right != null)
		{
			ApplyBorder(format.Borders.Right, BorderConverter.Convert(borders.Right));
		}
		if (margins.Right != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Right = (float)margins.Right;
		}
	}

	private static void ApplyBorder(WelriTec.Formatting.Border border, Border2 data)
	{
		border.BorderType = data.LineStyle;
		// The line width is taken in points from GetLineWidthPoints, and StyleLabel is copied into
		// ShadeTheme.
		border.LineWidth = (float)data.GetLineWidthPoints();
		border.Space = (float)data.DistanceFromText;
		border.Color = data.LineColor;
		border.Shadow = data.Shadow;
		border.ShadeTheme = data.StyleLabel;
	}

	internal static void WriteTextValue(RtfDocumentReader reader, CellInfo info)
	{
		int key = 12;
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.MoveToNextAttribute())
		{
			string name = cursor.AttributeName;
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				info.Width = DocumentFormatHelper.ParseMeasurementToTwips(cursor.Value);
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				info.Text = cursor.Value;
			}
		}
	}
}
