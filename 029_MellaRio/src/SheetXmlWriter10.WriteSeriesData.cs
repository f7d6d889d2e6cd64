using System;
using System.Collections;

#pragma warning disable 1591
internal partial class SheetXmlWriter10
{
	private void WriteSeriesData()
	{
		writer.WriteStartElement("v:group");
		// the group shape id (GetShapeId) is held by no file
#if MELLARIO_UNSETTLED_CHARTSHAPEID
		string text = GetShapeId(sheet);
		if (text != null)
		{
			writer.WriteAttributeString("", "         id", null, text);
		}
#endif
		if (sheet.pul() != null || sheet.pum() != null)
		{
			WriteLayoutBounds();
		}
		if (hasFlag)
		{
			string text2 = sheet.pul().Caption;
			if (text2 != null)
			{
				writer.WriteAttributeString("", "        alt", null, text2);
				if (SpreadsheetHelpers.IsBlankCategory(currentChar))
				{
					writer.WriteAttributeString("", "", null, GetTitleText());
					writer.WriteAttributeString("", "", null, GetNameText());
					writer.WriteAttributeString("", "", null, GetCaptionText());
				}
				writer.WriteAttributeString("", "      coordinate", null, "0,0");
				writer.WriteAttributeString("", "     coordinateorigin", null, "0,0");
				writer.WriteAttributeString("", "      coordinateorigin3D", null, "0,0");
				writer.WriteAttributeString("", "      coordinatesize3D", null, "0,0");
			}
		}
		writer.WriteAttributeString("", "     style", null, (string)attributeValues[RootKey]);
		WriteShapeProperties();
		WriteItems();
		WriteSummary();
		if (IsTextKind(currentChar))
		{
			IEnumerator enumerator = sheet.pug().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ChartOptions options = (ChartOptions)enumerator.Current;
					if (options.Hidden())
					{
						WriteBoolElement(true, options.LeftBorder());
						WriteBoolElement(false, options.RightBorder());
					}
					if (options.IsEditable())
					{
						WriteBlankElement(options.PrimaryLabel());
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		writer.WriteEndElement();
	}

	private void WriteLayoutBounds()
	{
		if (sheet.pul() == null)
		{
			return;
		}
		double num = ConvertWidthToPoints(sheet.pul().GetLeft());
		double num2 = ConvertWidthToUnits(sheet.pul().GetBottom());
		double num3 = 0.0;
		if (offsets[1] != null)
		{
			num3 += Math.Abs(offsets[1][0]) * 2.0;
			num -= num3;
		}
		if (offsets[3] != null)
		{
			num3 += Math.Abs(offsets[3][0]) * 2.0;
		}
		if (num < 0.0)
		{
			num = 0.0;
		}
		writer.WriteAttributeString("", "     viewport", null, string.Concat(SpreadsheetHelpers.FormatTwoDecimals(SpreadsheetHelpers.InchesToCentimeters(num)), ""));
		num2 += num3;
		if (num2 > bottomLimit)
		{
			num2 = bottomLimit;
		}
		writer.WriteAttributeString("", "         viewcoordinate", null, string.Concat(SpreadsheetHelpers.FormatTwoDecimals(SpreadsheetHelpers.InchesToCentimeters(num2)), ""));
		num = ConvertHeightToPoints(sheet.pul().GetTop());
		num2 = ConvertHeightToUnits(sheet.pul().GetRight());
		num3 = 0.0;
		if (offsets[2] != null)
		{
			num3 += Math.Abs(offsets[2][1]) * 2.0;
			num -= num3;
		}
		if (offsets[0] != null)
		{
			num3 += Math.Abs(offsets[0][1]) * 2.0;
		}
		if (num < 0.0)
		{
			num = 0.0;
		}
		writer.WriteAttributeString("", "              viewscale", null, string.Concat(SpreadsheetHelpers.FormatTwoDecimals(SpreadsheetHelpers.InchesToCentimeters(num)), ""));
		num2 += num3;
		if (num2 > heightFactor)
		{
			num2 = heightFactor;
		}
		writer.WriteAttributeString("", "      viewscale", null, string.Concat(SpreadsheetHelpers.FormatTwoDecimals(SpreadsheetHelpers.InchesToCentimeters(num2)), ""));
	}

	private void WriteShapeProperties()
	{
		switch (currentChar)
		{
		case FunctionId.Picture:
		case FunctionId.LinkedPicture:
		case FunctionId.Image:
		case FunctionId.Icon:
		case FunctionId.Ole:
		case FunctionId.Camera:
		case FunctionId.Chart:
		case FunctionId.Form:
			WriteTitle();
			WriteFooter();
			return;
		}
		WriteFormatNode(sheet.pun(), "dr");
		WriteFormatNode(sheet.puo(), "dr");
		WriteFormatNode(sheet.pur(), "dr");
		WriteFormatNode(sheet.puq(), "dr");
		WriteFormatNode(sheet.pup(), "dr");
	}

	private void WriteTitle()
	{
		if (sheet.puh().Count < 1)
		{
			return;
		}
		if (!sheet.pun().IsFilled())
		{
			return;
		}
		writer.WriteStartElement("v:imagedata");
		writer.WriteAttributeString("", "     title", null, string.Empty);
		writer.WriteAttributeString("", "         style", null, string.Empty);
		writer.WriteAttributeString("", "         style", null, (string)attributeValues[definedNameKey]);
		// the picture fill source (CellEntry aroi, GetImageSource) is held by no file
#if MELLARIO_UNSETTLED_CHARTIMAGESOURCE
		if (sheet.puh().Count > 0)
		{
			string text = sheet.puh().aicp(0).aroi();
			if (text != null && text != "")
			{
				writer.WriteStartElement("v:imagedata");
				writer.WriteAttributeString("", "a", null, GetImageSource(text));
				writer.WriteAttributeString("", "         style", null, (string)attributeValues[definedNameKey]);
				writer.WriteEndElement();
			}
		}
#endif
		writer.WriteEndElement();
	}

	private void WriteFooter()
	{
		writer.WriteStartElement("v:stroke");
		writer.WriteAttributeString("", "       joinstyle", null, "");
		writer.WriteAttributeString("", "         style", null, "");
		writer.WriteAttributeString("", "         style", null, (string)attributeValues[footerKey]);
		writer.WriteEndElement();
	}

	private void WriteFormatNode(ChartElementFormat format, string name)
	{
		if (!format.IsFilled())
		{
			return;
		}
		writer.WriteStartElement("");
		writer.WriteAttributeString("", "         id", null, name);
		if (format.Kind() == RowHeightMode.Solid)
		{
			writer.WriteAttributeString("", "", null, "");
			writer.WriteAttributeString("", "         style", null, (string)attributeValues[footerKey]);
		}
		else if (format.Kind() == RowHeightMode.Picture)
		{
			writer.WriteAttributeString("", "", null, "");
			writer.WriteAttributeString("", "         style", null, (string)attributeValues[definedNameKey]);
			// the picture fill source (CellEntry aroi, GetImageSource) is held by no file
#if MELLARIO_UNSETTLED_CHARTIMAGESOURCE
			if (sheet.puh().Count > 0)
			{
				string text = sheet.puh().aicp(0).aroi();
				if (text != null && text != "")
				{
					writer.WriteStartElement("");
					writer.WriteAttributeString("", "", null, GetImageSource(text));
					writer.WriteAttributeString("", "         style", null, (string)attributeValues[definedNameKey]);
					writer.WriteEndElement();
				}
			}
#endif
		}
		else if (format.Kind() == RowHeightMode.Gradient)
		{
			writer.WriteAttributeString("", "", null, "");
			writer.WriteAttributeString("", "         style", null, (string)attributeValues[labelKey]);
		}
		if (name != null)
		{
			if (name == "")
			{
				WriteHeaderFooterItem(format.TextFormat(), firstKey);
			}
			else if (name == "")
			{
				WriteHeaderFooterItem(format.TextFormat(), rowKey);
			}
			else if (name == "")
			{
				WriteHeaderFooterItem(format.TextFormat(), fifthKey);
			}
			else if (name == "")
			{
				WriteHeaderFooterItem(format.TextFormat(), columnKey);
			}
			else if (name == "")
			{
				WriteHeaderFooterItem(format.TextFormat(), formulaKey);
			}
		}
		if (format.LineOrCreate().aoll() != FillPatternMode.None)
		{
			WriteTaggedValue(format.LineOrCreate(), "");
		}
		if (format.SecondLine().aoll() != FillPatternMode.None)
		{
			WriteTaggedValue(format.SecondLine(), "");
		}
		writer.WriteEndElement();
	}
}
#pragma warning restore 1591
