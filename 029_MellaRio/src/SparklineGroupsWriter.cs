using System.Xml;

internal class SparklineGroupsWriter : WorksheetXmlWriter5 {
	internal MellaRio.ExcelVersion DefaultVersion = MellaRio.ExcelVersion.Version2010;
	public override MellaRio.ExcelVersion Version { get {
		return DefaultVersion;
	} }
	#region Constructors

	public SparklineGroupsWriter(MellaRio.Core.Spreadsheet.XlsWorkbook workbook) :
		base(workbook) {
	}
	#endregion Constructors


	#region Methods

	protected override void WriteWorksheetBase(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		WriteSparklineGroups(writer, sheet);
	}


	public void WriteSparklineGroups(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		if (writer == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}

		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}

		if (sheet.SparklineGroups.Count == 0) {
			return;
		}

		if (sheet.SparklineGroups.Count == 1) {
			MellaRio.SparklineGroup first = sheet.SparklineGroups[0] as MellaRio.SparklineGroup;
			if (first.Count == 0 || first.Count == 1 && (first[0] as MellaRio.SparklineCollection).Count == 0) {
				return;
			}
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

		foreach (MellaRio.SparklineGroup group in sheet.SparklineGroups) {
			WriteSparklineGroup(writer, sheet, group);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}


	private void WriteSparklineGroup(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.SparklineGroup root) {
		if (writer == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}

		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}

		if (root == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}

		if (root.Count == 0) {
			return;
		}

		if (root.Count == 1 && (root[0] as MellaRio.SparklineCollection).Count == 0) {
			return;
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		MellaRio.OColor value;
		if (root.VerticalAxisMaximum != null &&
			root.VerticalAxisMaximum.AxisType() == MellaRio.SpartlineVerticalAxisType.Custom) {
			var number2 = root.VerticalAxisMaximum.GetValue();
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number2.ToString());
		}
		if (root.VerticalAxisMinimum != null &&
			root.VerticalAxisMinimum.AxisType() == MellaRio.SpartlineVerticalAxisType.Custom) {
			var number1 = root.VerticalAxisMinimum.GetValue();
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number1.ToString());
		}
		if (root.SparklineType == MellaRio.SparklineType.Line)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), System.Xml.XmlConvert.ToString(root.LineWeight));
		switch (root.SparklineType) {
			case MellaRio.SparklineType.Stacked:
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				break;
			case MellaRio.SparklineType.Column:
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				break;
		}
		if (root.IsHorizontalDateAxis && root.HorizontalDateAxisRange != null)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		switch (root.EmptyCellsType) {
			case MellaRio.SparklineEmptyCells.Gaps:
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				break;
			case MellaRio.SparklineEmptyCells.Line:
				if (root.SparklineType != MellaRio.SparklineType.Line)
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				else
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				break;
		}
		if (root.ShowMarkers && root.SparklineType == MellaRio.SparklineType.Line)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowHighPoint)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowLowPoint)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowFirstPoint)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowLastPoint)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowNegativePoint)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.ShowHorizontalAxis)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		if (root.IsDisplayHidden)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

		MellaRio.SpartlineVerticalAxisType maximumType;
		if (root.VerticalAxisMaximum != null) {
			maximumType = root.VerticalAxisMaximum.AxisType();
			switch (maximumType) {
				case MellaRio.SpartlineVerticalAxisType.Automatic:
					break;
				case MellaRio.SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
					break;
				case MellaRio.SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
					break;
			}
		}

		MellaRio.SpartlineVerticalAxisType minimumType;
		if (root.VerticalAxisMinimum != null) {
			minimumType = root.VerticalAxisMinimum.AxisType();
			switch (minimumType) {
				case MellaRio.SpartlineVerticalAxisType.Automatic:
					break;
				case MellaRio.SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
					break;
				case MellaRio.SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
					break;
			}
		}
		if (root.PlotRightToLeft)
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.SparklineColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.NegativePointColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.HorizontalAxisColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		if (root.SparklineType == MellaRio.SparklineType.Line) {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			value = new MellaRio.OColor(root.MarkersColor);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
			writer.WriteEndElement();
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.FirstPointColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.LastPointColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.HighPointColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		value = new MellaRio.OColor(root.LastPointColor);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), value.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
		writer.WriteEndElement();

		if (root.HorizontalDateAxisRange != null) {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			writer.WriteString(root.HorizontalDateAxisRange.RangeAddress.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ""));
			writer.WriteEndElement();

		}

		foreach (MellaRio.SparklineCollection collection in root) {
			WriteSparklines(writer, sheet, collection);
		}
		writer.WriteEndElement();


	}

	private void WriteSparklines(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.SparklineCollection root) {
		if (writer == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		if (root == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		if (root.Count == 0) {
			return;
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		{
			foreach (MellaRio.Sparkline sparkline in root) {
				WriteSparkline(writer, sheet, sparkline);
			}
		}
		writer.WriteEndElement();

	}


	private void WriteSparkline(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.Sparkline root) {
		if (writer == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}

		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}

		if (root != null) {
		} else {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}


		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		writer.WriteString(root.DataRange.RangeGlobalAddress);
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		writer.WriteString(root.RefRange.RangeAddressLocal);
		writer.WriteEndElement();
		writer.WriteEndElement();

	}

#if MELLARIO_UNSETTLED_WRITENAMESPACES // the namespaces hook (SparklineSheetWriter.WriteNamespaces) WorksheetXmlWriter5 lacks; nothing calls it
	protected override void __n5feceb66ffc86f38d952786c(XmlWriter writer) {
		switch (Version) {
			case MellaRio.ExcelVersion.Version2013:
			case MellaRio.ExcelVersion.Version2016:
				WorksheetXmlWriter5.__n5feceb66ffc86f38d952786c(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
				return;
		}

		WorksheetXmlWriter5.__n5feceb66ffc86f38d952786c(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
	}
#endif
	#endregion Methods

}
