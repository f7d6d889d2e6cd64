/*
 * Reads binary records from recordStream and turns their bytes into setter calls on cell, region
 * and chart-format objects. ParseRecord reads a leading record and then loops over 16-bit record
 * ids. Known ids go to helper readers, and unknown ids are skipped by their length. Ids 4147 and
 * 4148 raise and lower a depth counter, and the loop ends when it returns to zero. Each helper
 * first calls ReadNextRecord and then decodes flag bits, integers or byte codes at fixed offsets
 * of the shared recordData buffer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal partial class BiffSheetReader {
	/// <summary>
	/// Builds a CellRecord2 for target, fills it from the records that follow, and leaves the
	/// stream just past the 4148 that closes the outermost 4147.
	/// </summary>
	private void ParseRecord(object target) {
		ReadNextRecord();
		bool isPoint = false;
		CellRecord2 record = new CellRecord2(target);
		// Bit 0 of byte 6 of the leading record sets mwf.
		if ((recordData[6] & 1) != 0) {
			record.mwf = true;
		}
		if (target is SheetCell) {
			SheetCell cell = (SheetCell)target;
			ushort pointIndex = BitConverter.ToUInt16(this.recordData, 0);
			// For 65534, reading is handed to ReadRecords and the loop is never entered.
			if (pointIndex == 65534) {
				this.ReadRecords();
				return;
			}
			// 65535 applies the record to the cell itself. Any other value selects an entry
			// through ilz.
			if (pointIndex == 65535) {
				cell.AssignCellStyle(record);
				cell.Index((int)BitConverter.ToUInt16(this.recordData, 4));
			} else {
				Region2 point = cell.Validation().ilz((int)pointIndex);
				point.yta(record);
				// Replacing target sends later 4108 records to the Region2 branch instead of the
				// SheetCell branch.
				target = point;
				isPoint = true;
			}
		} else if (target is ChartFormat) {
			((ChartFormat)target).SetTextBody(record);
		}
		// Example: the ids 4147, 4147, 4148, 4148 move depth through 1, 2, 1 and 0, and the method
		// returns on the last one.
		int depth = 0;
		bool hasLineFormat = false;
		bool hasAreaFormat = false;
		while (true) {
			recordId = recordStream.ReadUInt16(adxe);
			ushort id = recordId;
			switch (id) {
			case 10:
			case 574:
				// Ids 10 and 574 abort the parse with an IOException.
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			case 2212:
				CopyPayload(record);
				break;
			case 4103:
				this.ReadFormatAlignment(record.mwt());
				hasLineFormat = true;
				break;
			case 4105:
				this.ApplyBorderFormat(record.mwx());
				break;
			case 4106:
				this.ApplyFormat(record.mws());
				hasAreaFormat = true;
				break;
			case 4107:
				this.ReadWidth(record.mwz());
				break;
			case 4108:
				if (target is SheetCell) {
					this.ReadBorders(((SheetCell)target).Comments());
				} else if (target is Region2) {
					this.ReadBorders(((Region2)target).yts());
				} else if (target is ChartFormat) {
					ReadNextRecord();
					adxt = recordData[0];
				} else {
					this.ReadBorders((AttributeSet)null);
				}
				break;
			case 4147:
				depth++;
				EndSectionC();
				break;
			case 4148:
				// For a point entry that got neither a 4103 nor a 4106, aoiw(true) and
				// muq(LockState.None) are applied before the section closes.
				if (isPoint && !hasAreaFormat && !hasLineFormat) {
					record.mwt().aoiw(true);
					record.mws().muq(LockState.None);
				}
				EndSectionD();
				depth--;
				if (depth == 0) {
					return;
				}
				break;
			case 4156:
				ReadNumericValue(record.mws());
				break;
			case 4189:
				ReadLockFlags(record);
				break;
			case 4191:
				this.ReadHorizontalAlignment(record);
				break;
			case 4198:
				WriteRecordList(record.mws());
				break;
			default:
				// Unhandled ids are skipped by reading their 16-bit length and seeking past that
				// many bytes, so the next ReadUInt16 lands on an id.
				recordLength = recordStream.ReadUInt16(adxe);
				recordStream.SeekRelative((int)recordLength);
				break;
			}
		}
	}
	private void CopyPayload(CellRecord2 record) {
		ReadNextRecord();
		// The size is the Int32 at offset 20 plus 8, computed as a long so the addition cannot
		// overflow. For example, 100 gives 108. The payload starts at offset 16, so a recordLength
		// below 16 is rejected.
		long size = (long)System.BitConverter.ToInt32(this.recordData, 20) + 8;
		if (size < 8 || size > int.MaxValue || this.recordLength < 16) {
			throw new IOException("Invalid record size.");
		}
		int a = (int)size;
		record.mvy = new byte[a];
		// When the payload holds fewer than a bytes, only the available bytes are copied, and the
		// rest of mvy keeps its default zeros.
		if (a <= (int)this.recordLength - 16) {
			Array.Copy(this.recordData, 16, record.mvy, 0, a);
			return;
		}
		Array.Copy(this.recordData, 16, record.mvy, 0, (int)this.recordLength - 16);
	}
	private void ReadLockFlags(CellRecord2 record) {
		ReadNextRecord();
		// Bits 0, 1 and 2 of byte 0 each drive one setter.
		record.mwv(!((this.recordData[0] & 1) == 0));
		record.mwp(!((this.recordData[0] & 2) == 0));
		record.mxf(!((this.recordData[0] & 4) == 0));
	}
	private void ReadHorizontalAlignment(CellRecord2 record) {
		ReadNextRecord();
		// Byte 0 chooses between two groups and byte 1 chooses the variant within it. Any other
		// value leaves the record unchanged.
		byte riser = this.recordData[0];
		if (riser == 0) {
			switch (this.recordData[1]) {
			case 0:
				record.mwm(HorizontalAlignment3.Box);
				break;
			case 1:
				record.mwm(HorizontalAlignment3.Pyramid);
				break;
			case 2:
				record.mwm(HorizontalAlignment3.PyramidToMax);
				break;
			}
		} else if (riser == 1) {
			switch (this.recordData[1]) {
			case 0:
				record.mwm(HorizontalAlignment3.Cylinder);
				break;
			case 1:
				record.mwm(HorizontalAlignment3.Cone);
				break;
			case 2:
				record.mwm(HorizontalAlignment3.ConeToMax);
				break;
			}
		}
	}
	private void ReadBorders(AttributeSet attributes) {
		// With no attribute set, the stream is advanced 4 bytes instead of calling ReadNextRecord.
		if (attributes == null) {
			recordStream.SeekRelative(4);
			return;
		}
		ReadNextRecord();
		// Bits 0, 1, 4 and 5 each turn an edge on. No bit here ever turns an edge off.
		if ((this.recordData[0] & 1) != 0) {
			attributes.abku(BorderEdge2.Value, true);
		}
		if ((this.recordData[0] & 2) != 0) {
			attributes.abku(BorderEdge2.Percentage, true);
		}
		if ((this.recordData[0] & 16) != 0) {
			attributes.abku(BorderEdge2.Category, true);
		}
		if ((this.recordData[0] & 32) != 0) {
			attributes.abku(BorderEdge2.BubbleSize, true);
		}
	}
	private void ReadColumnCount(SheetCell cell) {
		ReadNextRecord();
		this.columnCount = (int)System.BitConverter.ToUInt16(this.recordData, 6);
	}
	private string ReadString() {
		ReadNextRecord();
		// Byte 2 is the character count. If byte 3 is nonzero, the text is UTF-16 at 2 bytes per
		// character, so a count of 5 reads 10 bytes from offset 4. Otherwise it is ASCII at one
		// byte per character.
		byte b = this.recordData[2];
		if (b == 0) {
			return "";
		}
		if (this.recordData[3] != 0) {
			return System.Text.Encoding.Unicode.GetString(this.recordData, 4, 2 * (int)b);
		}
		return System.Text.Encoding.ASCII.GetString(this.recordData, 4, (int)b);
	}
	private void ReadFormulaCell(SheetCell cell) {
		ReadNextRecord();
		// num is the token length at offset 6 and num2 is the value at offset 4. The copy starts
		// at offset 6, so the array includes the two length bytes and array[2] is the first token
		// byte.
		int num = (int)System.BitConverter.ToUInt16(this.recordData, 6);
		int num2 = (int)System.BitConverter.ToUInt16(this.recordData, 4);
		if (num == 0) {
			return;
		}
		byte[] array = new byte[num + 2];
		Array.Copy(this.recordData, 6, array, 0, num + 2);
		IRecordProperties properties = CellFactory.amnr(this.formatContext, this.parseOptions);
		// Reference kinds stay as they are only at exactly 7 bytes for a cell or 11 for an area.
		// Any other length makes them Formula.
		switch (array[2]) {
		case 57:
		case 89:
		case 121:
			properties.SetValueType(ValueKind4.NameReference);
			break;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			properties.SetValueType(ValueKind4.CellReference);
			if (num != 7) {
				properties.SetValueType(ValueKind4.Formula);
			}
			break;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			properties.SetValueType(ValueKind4.AreaReference);
			if (num != 11) {
				properties.SetValueType(ValueKind4.Formula);
			}
			break;
		default:
			properties.SetValueType(ValueKind4.Formula);
			break;
		}
		properties.SetTokenBytes(array);
		// Byte 0 chooses where the token data is stored. Only case 1 also keeps num2 in arkh, and
		// other values store nothing.
		switch (this.recordData[0]) {
		case 0:
			cell.AssignValue((object)array);
			break;
		case 1:
			cell.SetFormulaObject(properties);
			cell.arkh = num2;
			break;
		case 2:
			cell.SetDisplayFormulaObject(properties);
			break;
		case 3:
			cell.SetArrayFormulaObject(properties);
			break;
		}
	}
	private void ReadSheetFlags(LayerState state) {
		ReadNextRecord();
		state.SetVisible(!((this.recordData[0] & 4) == 0));
		// Bit 2 of byte 0 sets visibility and bit 0 of byte 2 sets the queued flag.
		state.SetQueuedFlag(!((this.recordData[2] & 1) == 0));
	}
	private void ReadCellFormat(CellProperties properties) {
		ReadNextRecord();
		// Byte 8 with bit 3 set and bit 2 clear, together with pattern code 5 in byte 4, calls
		// rzh(false).
		if ((this.recordData[8] & 8) != 0 && (this.recordData[8] & 4) == 0 && this.recordData[4] == 5) {
			properties.rzh(false);
		}
		if (!properties.IsMerged()) {
			return;
		}
		StyleSource2 a = properties.Border();
		// When bit 0 of byte 8 is set, the method returns before any style is applied.
		bool b = !((this.recordData[8] & 1) == 0);
		if (b) {
			return;
		}
		// Solid is set first, so unknown pattern codes still end up solid. Code 5 calls
		// aojl(false) instead of setting a kind.
		a.aoie(CellStyleKind.Solid);
		switch (this.recordData[4]) {
		case 0:
			a.aoie(CellStyleKind.Solid);
			break;
		case 1:
			a.aoie(CellStyleKind.Dash);
			break;
		case 2:
			a.aoie(CellStyleKind.Dot);
			break;
		case 3:
			a.aoie(CellStyleKind.DashDot);
			break;
		case 4:
			a.aoie(CellStyleKind.DashDotDot);
			break;
		case 5:
			a.aojl(false);
			break;
		case 6:
			a.aoie(CellStyleKind.DarkGray);
			break;
		case 7:
			a.aoie(CellStyleKind.MediumGray);
			break;
		case 8:
			a.aoie(CellStyleKind.LightGray);
			break;
		}
		switch (this.recordData[6]) {
		case 0:
			a.aoie(LineThickness.Narrow);
			break;
		case 1:
			a.aoie(LineThickness.Medium);
			break;
		case 2:
			a.aoie(LineThickness.Wide);
			break;
		case 255:
			a.aoie(LineThickness.Hairline);
			break;
		}
		// Byte 10 below 64 triggers a color read from offset 0.
		if (this.recordData[10] < 64) {
			a.aoin(ReadRgbColor(this.recordData, 0));
		}
	}
	private void ReadFormatAlignment(StyleSource2 line) {
		ReadNextRecord();
		// This uses the same layout as ReadCellFormat. When bit 0 of byte 8 is set, the method
		// only calls aoiw and returns.
		bool b = !((this.recordData[8] & 1) == 0);
		if (b) {
			line.aoiw(b);
			return;
		}
		line.aoie(CellStyleKind.Solid);
		switch (this.recordData[6]) {
		case 0:
			line.aoie(LineThickness.Narrow);
			break;
		case 1:
			line.aoie(LineThickness.Medium);
			break;
		case 2:
			line.aoie(LineThickness.Wide);
			break;
		case 255:
			line.aoie(LineThickness.Hairline);
			break;
		}
		int num = (int)this.recordData[10];
		if (num < 64) {
			// The byte 10 value is resolved through formatContext.rdp().peq.
			line.aoie(this.formatContext.rdp().peq(num));
		}
		switch (this.recordData[4]) {
		case 0:
			line.aoie(CellStyleKind.Solid);
			break;
		case 1:
			line.aoie(CellStyleKind.Dash);
			break;
		case 2:
			line.aoie(CellStyleKind.Dot);
			break;
		case 3:
			line.aoie(CellStyleKind.DashDot);
			break;
		case 4:
			line.aoie(CellStyleKind.DashDotDot);
			break;
		case 5:
			line.aojl(false);
			break;
		case 6:
			line.aoie(CellStyleKind.DarkGray);
			break;
		case 7:
			line.aoie(CellStyleKind.MediumGray);
			break;
		case 8:
			line.aoie(CellStyleKind.LightGray);
			break;
		}
	}
	private void ReadWidth(IndecydaRel source) {
		ReadNextRecord();
		// The UInt16 at offset 0 is passed to mxk.
		source.mxk((int)System.BitConverter.ToUInt16(this.recordData, 0));
	}
}
