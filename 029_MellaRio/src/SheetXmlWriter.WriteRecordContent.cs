/*
 * Writes one chart record as nested XML elements. WriteRecordContent opens the outer element, may
 * clear the layout flags held by chartModel.pul(), and writes the anchor. It then sends each group
 * from chartModel.pug() to one kind-specific writer and folds every group into a ChartAxisFlags.
 * After the loop it writes axis pairs, optional error bars and a closing extension link. Each
 * per-kind writer works the same way: it opens its own element and writes a node for each
 * chartModel.puh() entry whose CurrentRecord() is that group object. It then calls WriteLegend and
 * closes the element, so the nesting stays balanced.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
	private void WriteRecordContent(XmlTextWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 5), null);
		// When GetBottom() and GetRight() add up to zero, every layout flag is cleared before
		// anything is read. This makes isAutoLayout below false and makes the anchor's collapsed
		// argument false as well.
		if (chartModel.pul().GetBottom() + chartModel.pul().GetRight() == 0)
		{
			chartModel.ptd(false, false);
			chartModel.pul().SetIsHorizontalAuto(false);
			chartModel.pul().SetIsVerticalAuto(false);
			chartModel.pul().SetIsFixedCore(false);
			chartModel.pul().SetNeedsRefresh(false);
			chartModel.pul().SetIsCollapsed(false);
		}
		// 24 is the mask 8|16, so auto layout is refused only when ptq() has both bits set. For
		// example, ptq() of 8 gives 8&24=8 and may pass, while 24 or 31 gives 24 and fails. All
		// three pul() auto flags must also be true.
		bool isAutoLayout = (chartModel.ptq() & 24) != 24
			&& chartModel.pul().GetIsHorizontalAuto()
			&& chartModel.pul().GetIsVerticalAuto()
			&& chartModel.pul().GetIsFixedCore();
		WriteShapeAnchor(xmlWriter, chartModel.pul(), RecordTableEnumerator.b("", 5), false, isAutoLayout, chartModel.pul().GetIsCollapsed());
		// Flags build up across all groups, so the axis output after the loop depends on every
		// group, not on the last one.
		ChartAxisFlags flags = new ChartAxisFlags();
		GroupItemCollection groups = chartModel.pug();
		for (int index = 0; index < groups.Count; index++)
		{
			ChartOptions item = groups.krn(index);
			FunctionId kind = item.Kind();
			// Only the first matching test writes the group, so the order of these tests decides
			// the writer for any kind that satisfies more than one. A kind that matches none
			// writes nothing but still reaches flags.Apply.
			if (ShapeCollection2.IsConnector(kind) || ShapeCollection2.IsPictureLike(kind))
			{
				WriteTextCell(xmlWriter, item);
			}
			else if (ShapeCollection2.IsLegacyDrawing(kind))
			{
				WriteBoundedRange(xmlWriter, item);
			}
			else if (kind == FunctionId.StockHighLowClose || kind == FunctionId.StockVolumeHighLowClose || kind == FunctionId.StockOpenHighLowClose || kind == FunctionId.StockVolumeOpenHighLowClose)
			{
				WriteSignedValue(xmlWriter, item);
			}
			else if (kind == FunctionId.PieBar || kind == FunctionId.PieOfPie)
			{
				WriteFormulaCell(xmlWriter, item);
			}
			else if (ShapeCollection2.IsWordArt(kind))
			{
				WriteFlaggedValues(xmlWriter, item);
			}
			else if (ShapeCollection2.IsFormControl(kind))
			{
				WriteNamedValues(xmlWriter, item);
			}
			else if (ShapeCollection2.IsCommentShape(kind))
			{
				WriteNumberCell(xmlWriter, item);
			}
			else if (EnumTextConverter2.IsBasicToken(kind))
			{
				WriteStringList(xmlWriter, item);
			}
			else if (ShapeCollection2.IsAutoShapeType(kind))
			{
				WriteAttributeGroup(xmlWriter, item);
			}
			else if (ShapeCollection2.IsTextBox(kind))
			{
				WriteGroupedItems(xmlWriter, item);
			}
			else if (ShapeCollection2.IsGroupType(kind))
			{
				WriteSequenceItems(xmlWriter, item);
			}
			flags.Apply(item);
		}
		// Nothing after this point reaches the axis writers unless IsAngled is set.
		if (flags.IsAngled)
		{
			if (flags.IsItalic)
			{
				// Each pair is written twice with its two axes swapped. IsItalic writes both as
				// axis pairs. IsLocked writes a cell pair first and then an axis pair with false.
				// With neither flag set, nothing is written for pun()/puo().
				WriteAxisPair(xmlWriter, chartModel.pun(), chartModel.puo(), flags.IsUnderlined, flags.IsWrapped, true);
				WriteAxisPair(xmlWriter, chartModel.puo(), chartModel.pun(), flags.IsUnderlined, flags.IsWrapped, true);
			}
			else if (flags.IsLocked)
			{
				WriteCellPair(xmlWriter, chartModel.pun(), chartModel.puo(), flags.IsUnderlined, flags.IsWrapped);
				WriteAxisPair(xmlWriter, chartModel.puo(), chartModel.pun(), flags.IsUnderlined, flags.IsWrapped, false);
			}
			// The second pair, puq()/pup(), follows the same scheme but uses IsStrikethrough and
			// IsShrunk, and IsBold picks the form.
			if (flags.IsHidden)
			{
				if (flags.IsBold)
				{
					WriteAxisPair(xmlWriter, chartModel.puq(), chartModel.pup(), flags.IsStrikethrough, flags.IsShrunk, true);
					WriteAxisPair(xmlWriter, chartModel.pup(), chartModel.puq(), flags.IsStrikethrough, flags.IsShrunk, true);
				}
				else
				{
					WriteCellPair(xmlWriter, chartModel.puq(), chartModel.pup(), flags.IsStrikethrough, flags.IsShrunk);
					WriteAxisPair(xmlWriter, chartModel.pup(), chartModel.puq(), flags.IsStrikethrough, flags.IsShrunk, false);
				}
			}
			if (flags.IsVertical)
			{
				WriteWorkbookPart(xmlWriter);
			}
		}
		// Error bars come after all axes and before the closing extension link, which takes
		// pul().GetTransition().
		if (chartModel.pva())
		{
			WriteErrorBars(xmlWriter);
		}
		WriteExtensionLink(xmlWriter, chartModel.pul().GetTransition());
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Nodes are matched by object identity, and the index passed to WriteNode is the entry's
	/// position in the whole puh() list, not a count of matches. An entry whose CurrentRecord() is
	/// an equal but distinct object is skipped.
	/// </summary>
	private void WriteGroupedItems(XmlTextWriter xmlWriter, ChartOptions options)
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), null);
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		// Each optional block opens and closes its own child element, so the balance of the outer
		// element does not depend on which options are set.
		if (options.IsEditable())
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), null);
			WriteExtensionLink(xmlWriter, options.ErrorBars());
			xmlWriter.WriteEndElement();
		}
		if (options.Hidden())
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), null);
			// A zoom of exactly 150 is not written. Any other value, such as 75, is written in
			// invariant-culture text.
			if (options.ZoomPercent() != 150)
			{
				WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(options.ZoomPercent()));
			}
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), null);
			WorkbookPartHost border = options.LeftBorder();
			WriteExtensionLink(xmlWriter, border.BorderPart);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), null);
			border = options.RightBorder();
			WriteExtensionLink(xmlWriter, border.BorderPart);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the same matched nodes as WriteGroupedItems, followed by up to three optional value
	/// elements and then the legend.
	/// </summary>
	private void WriteAttributeGroup(XmlTextWriter xmlWriter, ChartOptions options)
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		// A scale of exactly 100 is not written. For example, 120 is written as "120".
		if (options.ScalePercent() != 100)
		{
			WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 10), EnumTextConverter2.ToInvariantString(options.ScalePercent()));
		}
		if (options.SizeWithWindow())
		{
			WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		}
		// A third value is written only when LineFormat() is exactly GradientDirection.Width.
		if (options.LineFormat() == GradientDirection.Width)
		{
			WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}

	private void WriteSequenceItems(XmlTextWriter xmlWriter, ChartOptions options)
	{
		if (options.Kind() == FunctionId.Surface3D || options.Kind() == FunctionId.SurfaceNoColor3D)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		}
		else
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		}
		// SurfaceNoColor3D satisfies both this test and the one above, so it takes the first
		// element branch and also gets this extra value.
		if (options.Kind() == FunctionId.SurfaceContourNoColor || options.Kind() == FunctionId.SurfaceNoColor3D)
		{
			WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}

	private void WriteNamedValues(XmlTextWriter xmlWriter, ChartOptions options)
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 9), null);
		// WriteNamedValues, WriteStringList and WriteFlaggedValues share one layout and differ in
		// how the kind text is produced. Here it comes from DescribeResultCode.
		string kindText = EnumTextConverter2.DescribeResultCode(options.Kind());
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 9), kindText);
		// The second value element records Printable() before any nodes are written.
		string printText = options.Printable() ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9);
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 9), printText);
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}

	private void WriteStringList(XmlTextWriter xmlWriter, ChartOptions options)
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 6), null);
		// Kind text comes from GetTokenName. The rest matches WriteNamedValues.
		string kindText = EnumTextConverter2.GetTokenName(options.Kind());
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 6), kindText);
		string printText = options.Printable() ? RecordTableEnumerator.b("", 6) : RecordTableEnumerator.b("", 6);
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 6), printText);
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}

	private void WriteFlaggedValues(XmlTextWriter xmlWriter, ChartOptions options)
	{
		bool isFormType = ShapeCollection2.IsFormType(options.Kind());
		if (isFormType)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 17), null);
		}
		else
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 17), null);
		}
		string kindText = EnumTextConverter2.GetKindName(options.Kind());
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 17), kindText);
		string printText = options.Printable() ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17);
		WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 17), printText);
		RecordList5 records = chartModel.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (object.ReferenceEquals(entry.CurrentRecord(), options))
			{
				WriteNode(xmlWriter, entry, index);
			}
		}
		// When Transparent() is set, DataLabels() goes into its own child element, written after
		// the matched nodes.
		if (options.Transparent())
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 17), null);
			WriteExtensionLink(xmlWriter, options.DataLabels());
			xmlWriter.WriteEndElement();
		}
		// pvf() is read from chartModel, not from options, so every form-type group in one record
		// writes the same value. A value of exactly 150 is not written.
		if (isFormType && chartModel.pvf() != 150)
		{
			WriteValueElement(xmlWriter, RecordTableEnumerator.b("", 17), EnumTextConverter2.ToInvariantString(chartModel.pvf()));
		}
		WriteLegend(xmlWriter, options);
		xmlWriter.WriteEndElement();
	}
}
