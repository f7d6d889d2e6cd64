/*
 * Serializes chart-group settings from a ChartOptions object into XML through an XmlTextWriter,
 * one method per group variant. Each method opens one element, writes a mode value picked by
 * Printable(), and then writes every record in the shared chartModel that belongs to this options
 * object. After that come optional values, some written only when they are not zero or not 150,
 * and each method closes its own element. Every element and value name is looked up with
 * RecordTableEnumerator.b using the method's local key. Start and end calls must stay paired for
 * the XML to stay well formed.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter {
		/// <summary>
		/// Writes a group element with the mode, the matching records, a rotation written only when
		/// it is non-zero, and a depth percent that is always written.
		/// </summary>
		private void WriteNumberCell(System.Xml.XmlTextWriter writer, ChartOptions options) {
			int key = 0;
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			string mode = options.Printable() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), mode);
			RecordList5 records = chartModel.GetRecords();
			for (int i = 0; i < records.Count; i++) {
				CellEntry entry = records.GetRecord(i);
				// ReferenceEquals matches on object identity, so a record whose CurrentRecord is
				// an equal but separate options object is skipped. The index i is the record's
				// position in the full list, so matches at positions 0 and 3 are passed as 0 and
				// 3.
				if (ReferenceEquals(entry.CurrentRecord(), options)) {
					WriteNode(writer, entry, i);
				}
			}
			if (options.Rotation() != 0) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.Rotation()));
			}
			WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.DepthPercent()));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a group element whose kind value depends on whether Kind() is Doughnut, then the
		/// mode, the matching records and the optional values.
		/// </summary>
		private void WriteFormulaCell(System.Xml.XmlTextWriter writer, ChartOptions options) {
			int key = 13;
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			string kind = options.Kind() == FunctionId.Doughnut ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), kind);
			string mode = options.Printable() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), mode);
			RecordList5 records = chartModel.GetRecords();
			for (int i = 0; i < records.Count; i++) {
				CellEntry entry = records.GetRecord(i);
				if (ReferenceEquals(entry.CurrentRecord(), options)) {
					WriteNode(writer, entry, i);
				}
			}
			// Zoom is left out when it equals 150; a zoom of 100 is written as "100".
			if (options.ZoomPercent() != 150) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.ZoomPercent()));
			}
			// When auto-scale is off, the fill format and the scale factor are always written
			// together as a pair.
			if (!options.UseAutoScale()) {
				string fill = EnumTextConverter2.DescribeCategory(options.FillFormat());
				WriteValueElement(writer, RecordTableEnumerator.b("", key), fill);
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.ScaleFactor()));
			}
			WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.HoleSizePercent()));
			ElementRecord label = options.SecondaryLabel();
			// SecondaryLabel is only tested for null here; the content written inside the element
			// comes from Markers().
			if (label != null) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteExtensionLink(writer, options.Markers());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteSignedValue(System.Xml.XmlTextWriter writer, ChartOptions options) {
			int key = 18;
			// Stock and Bubble kinds share one element name, and every other kind uses the second
			// name.
			if (options.Kind() == FunctionId.Stock || options.Kind() == FunctionId.Bubble) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			} else {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			}
			string mode = options.Printable() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), mode);
			RecordList5 records = chartModel.GetRecords();
			for (int i = 0; i < records.Count; i++) {
				CellEntry entry = records.GetRecord(i);
				if (ReferenceEquals(entry.CurrentRecord(), options)) {
					WriteNode(writer, entry, i);
				}
			}
			if (options.Rotation() != 0) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.Rotation()));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a group element whose name depends on whether the kind is Radar, followed by the
		/// format name, the mode and the matching records, then optional child blocks, a fixed
		/// value and the legend.
		/// </summary>
		private void WriteBoundedRange(System.Xml.XmlTextWriter writer, ChartOptions options) {
			int key = 14;
			if (options.Kind() != FunctionId.Radar) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			} else {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			}
			string format = EnumTextConverter2.GetFormatName(options.Kind());
			WriteValueElement(writer, RecordTableEnumerator.b("", key), format);
			string mode = options.Printable() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), mode);
			RecordList5 records = chartModel.GetRecords();
			for (int i = 0; i < records.Count; i++) {
				CellEntry entry = records.GetRecord(i);
				if (ReferenceEquals(entry.CurrentRecord(), options)) {
					WriteNode(writer, entry, i);
				}
			}
			// Each flag adds one wrapper element around a single extension link.
			if (options.Transparent()) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteExtensionLink(writer, options.DataLabels());
				writer.WriteEndElement();
			}
			if (options.IsEditable()) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteExtensionLink(writer, options.ErrorBars());
				writer.WriteEndElement();
			}
			// Builds a nested block that holds an optional zoom value and then two child elements,
			// one for the left border part and one for the right. It assumes LeftBorder() and
			// RightBorder() return non-null values.
			if (options.Hidden()) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				if (options.ZoomPercent() != 150) {
					WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.ZoomPercent()));
				}
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WorkbookPartHost border = options.LeftBorder();
				WriteExtensionLink(writer, border.BorderPart);
				writer.WriteEndElement();
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				border = options.RightBorder();
				WriteExtensionLink(writer, border.BorderPart);
				writer.WriteEndElement();
				// Closes the outer element opened for the Hidden block; the two border children
				// were closed before it.
				writer.WriteEndElement();
			}
			// This value is written for every kind, after all the optional blocks.
			WriteValueElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			// For Radar, the model-wide zoom is written in addition to any zoom taken from the
			// options.
			if (options.Kind() == FunctionId.Radar && chartModel.GetZoomPercent() != 150) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(chartModel.GetZoomPercent()));
			}
			WriteLegend(writer, options);
			writer.WriteEndElement();
		}

		private void WriteTextCell(System.Xml.XmlTextWriter writer, ChartOptions options) {
			int key = 3;
			// isForm picks the element name and also decides whether the model zoom and the token
			// are written further down.
			bool isForm = ShapeCollection2.IsFormType(options.Kind());
			if (!isForm) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			} else {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			}
			string first, second;
			// ResolveNamePair produces two values that are written in order, first and then
			// second.
			EnumTextConverter2.ResolveNamePair(options.Kind(), out first, out second);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), first);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), second);
			string mode = options.Printable() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			WriteValueElement(writer, RecordTableEnumerator.b("", key), mode);
			RecordList5 records = chartModel.GetRecords();
			for (int i = 0; i < records.Count; i++) {
				CellEntry entry = records.GetRecord(i);
				if (ReferenceEquals(entry.CurrentRecord(), options)) {
					WriteNode(writer, entry, i);
				}
			}
			// Overlap is written only when it is non-zero.
			if (options.Overlap() != 0) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.Overlap()));
			}
			if (options.ZoomPercent() != 150) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(options.ZoomPercent()));
			}
			// For form types, both the options zoom and the model zoom can appear when each
			// differs from 150.
			if (isForm && chartModel.GetZoomPercent() != 150) {
				WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(chartModel.GetZoomPercent()));
			}
			if (isForm) {
				string token = EnumTextConverter2.GetTokenText(options.Kind());
				// A null token means nothing is written for it.
				if (token != null) {
					WriteValueElement(writer, RecordTableEnumerator.b("", key), token);
				}
			}
			ElementRecord label = options.SecondaryLabel();
			// The markers element needs both AutoSize() to be true and a non-null secondary label.
			if (options.AutoSize() && label != null) {
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteExtensionLink(writer, options.Markers());
				writer.WriteEndElement();
			}
			// The legend is written last, just before the group element is closed.
			WriteLegend(writer, options);
			writer.WriteEndElement();
		}
}
