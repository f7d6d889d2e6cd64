/*
 * Turns a stream of binary records into builder, property and format objects by reading each
 * record's 16-bit id and either passing it to a reader or skipping its length-prefixed body. The
 * readers share the partial class's state: `recordId` holds the last id read, `recordLength` the
 * last length, and `recordData` the body loaded by `ReadNextRecord`, so byte offsets are only
 * valid after that call. Nested blocks open with id 4147 and close with 4148 (or 4164 inside 2129
 * wrappers), and a depth counter decides when a loop returns. When a loop meets an id it does not
 * own, it seeks back two bytes so the caller reads that id again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class BiffSheetReader
{
	/// <summary>
	/// Parses one node into a new `CellBuilder`. It returns either when its 4147/4164 block closes
	/// to depth zero or at the first id outside its set, leaving that id unread. When called with
	/// id 2154 the first record is skipped, so `properties` is never used and may be null.
	/// </summary>
	private CellBuilder ParseNode(CellProperties properties, bool topLevel)
	{
		if (recordId == 2135)
		{
			ReadFlagsRecord(properties);
		}
		else
		{
			recordLength = recordStream.ReadUInt16(adxe);
			recordStream.SeekRelative(recordLength);
		}
		// Record 2129 wraps an inner record: a length, four skipped bytes, then the inner id. Six
		// bytes of the wrapper body are already consumed when the inner id is dispatched, so
		// skipping `wrapperLength - 6` lands on the next outer record.
		int wrapperLength = 0;
		CellBuilder builder = new CellBuilder(formatContext, workbookContext);
		builder.SetTopLevel(topLevel);
		int depth = 0;
		while (true)
		{
			recordId = recordStream.ReadUInt16(adxe);
			switch (recordId)
			{
				case 2129:
					wrapperLength = recordStream.ReadUInt16(adxe);
					recordStream.SeekRelative(4);
					recordId = recordStream.ReadUInt16(adxe);
					switch (recordId)
					{
						case 10:
						case 574:
							throw new IOException(RecordTableEnumerator.GetString("", 16));
						case 4103:
							ReadBorders(builder.GetBindingTracker());
							break;
						case 4106:
							ApplyFormat(builder.GetAnimator());
							break;
						case 4109:
							builder.SetText(ReadString());
							break;
						case 4133:
							ParseColumnInfo(builder);
							break;
						case 4134:
							// `recordLength` is read after `ReadRecordIndex` runs, and the inner
							// data counts as 8 + `recordLength` bytes of the wrapper. For example,
							// with a wrapper length of 30 and `recordLength` 10, the code skips 12
							// padding bytes.
							builder.SetIndex(ReadRecordIndex());
							builder.LinkedEntry = FindEntryByKey(builder.GetIndex());
							if (recordLength + 8 < wrapperLength)
							{
								recordStream.SeekRelative(wrapperLength - 8 - recordLength);
							}
							break;
						case 4135:
							ReadFormatAlignment(builder.GetLink());
							// Links of type 4 on attached builders are kept in `auxRecords`, which
							// is created on first use.
							if (builder.GetLink().LinkType == 4 && !builder.IsDetached())
							{
								if (auxRecords == null)
								{
									auxRecords = new ArrayList();
								}
								auxRecords.Add(builder.GetLink());
							}
							break;
						case 4146:
							ReadSheetFlags(builder);
							break;
						case 4147:
							recordStream.SeekRelative(wrapperLength - 6);
							depth++;
							break;
						case 4164:
							recordStream.SeekRelative(wrapperLength - 6);
							depth--;
							if (depth == 0)
							{
								return builder;
							}
							break;
						case 4175:
							ReadLayoutOffsets(builder, true);
							break;
						case 4177:
							ReadBlockText(builder);
							break;
						case 4198:
							WriteCollection(builder.GetAnimator());
							break;
						default:
							recordStream.SeekRelative(wrapperLength - 6);
							break;
					}
					break;
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					recordLength = recordStream.ReadUInt16(adxe);
					recordStream.SeekRelative(recordLength);
					break;
				case 2155:
					ReadStringValue(builder.GetExtension());
					break;
				default:
					// Any other id ends the node. Rewinding the id lets the caller dispatch it.
					recordStream.SeekRelative(-2);
					return builder;
			}
		}
	}

	/// <summary>
	/// Reads one record body and passes it to the animator's format data to parse and apply. If the
	/// next id is a 2129 wrapper, it loads the wrapper's inner id into `recordId` and rewinds ten
	/// bytes (2 for the id, 6 skipped, 2 for the inner id) so the stream sits back at the wrapper's
	/// start.
	/// </summary>
	private void WriteCollection(Animator animator)
	{
		ArrayList records = new ArrayList();
		ReadNextRecord();
		records.Add(recordData);
		recordId = recordStream.ReadUInt16(adxe);
		if (recordId == 2129)
		{
			recordStream.SeekRelative(6);
			recordId = recordStream.ReadUInt16(adxe);
			recordStream.SeekRelative(-10);
		}
		animator.GetFormatData().Apply(animator.GetFormatData().Parse(records), false);
	}

	/// <summary>
	/// The record is consumed even when there is no protection object, so the stream stays aligned.
	/// Byte 0 chooses the kind (2 Fixed, 3 Custom, anything else Auto). Bytes 2 and 4 hold 16-bit
	/// flags and position. Only Custom reads a double from offset 6.
	/// </summary>
	private void ReadNumericValue(Animator animator)
	{
		ReadNextRecord();
		DocumentProtection protection = animator.GetFormatData().GetProtection();
		if (protection == null)
		{
			return;
		}
		CellFormat6 format = new CellFormat6();
		switch (recordData[0])
		{
			case 2:
				format.SetKind(FormulaKind.Fixed);
				break;
			case 3:
				format.SetKind(FormulaKind.Custom);
				break;
			default:
				format.SetKind(FormulaKind.Auto);
				break;
		}
		format.Flags = BitConverter.ToUInt16(recordData, 2);
		format.SetPosition(BitConverter.ToUInt16(recordData, 4));
		if (format.GetKind() == FormulaKind.Custom)
		{
			format.SetValue(BitConverter.ToDouble(recordData, 6));
		}
		protection.SetPasswordEncryptor(format);
	}

	/// <summary>
	/// Collects a 4198 record plus every following 4198 or 60 record into one list, so they are
	/// parsed together. It rewinds over the first id that does not match.
	/// </summary>
	private void WriteRecordList(Animator animator)
	{
		ArrayList records = new ArrayList();
		do
		{
			ReadNextRecord();
			records.Add(recordData);
			recordId = recordStream.ReadUInt16(adxe);
		}
		while (recordId == 4198 || recordId == 60);
		recordStream.SeekRelative(-2);
		animator.GetFormatData().Apply(animator.GetFormatData().Parse(records), false);
	}

	/// <summary>
	/// Bit 1 of byte 14 sets manual layout. Byte 4 values other than 1, 2, 5, 8 and 9 leave the
	/// target unchanged.
	/// </summary>
	private void ReadFlagsRecord(CellProperties properties)
	{
		ReadNextRecord();
		properties.SetManualLayout((recordData[14] & 2) != 0);
		switch (recordData[4])
		{
			case 1:
				properties.SetTarget(ParentRecord.Inner);
				break;
			case 2:
				properties.SetTarget(ParentRecord.Outer);
				break;
			case 5:
				properties.SetTarget(ParentRecord.Chart);
				break;
			case 8:
				properties.SetTarget(ParentRecord.Legend);
				break;
			case 9:
				properties.SetTarget(ParentRecord.PlotArea);
				break;
		}
	}

	/// <summary>
	/// Applies nothing unless `Kind` is 0. The shared flag (bit 0 of byte 8) is read only when
	/// `Priority` is 1.
	/// </summary>
	private void ReadSizeRecord(CellProperties properties)
	{
		ReadNextRecord();
		if ((int)properties.Kind() != 0)
		{
			return;
		}
		properties.GetCoordinate().Scale(BitConverter.ToUInt16(recordData, 4));
		if (properties.Priority() != 1)
		{
			return;
		}
		properties.SetShared((recordData[8] & 1) != 0);
	}

	/// <summary>
	/// Alignment and background use bytes 0 to 2, and values above 3 leave the setting unchanged.
	/// Bit 1 of byte 24 forces the stacked anchor over the value in byte 3.
	/// </summary>
	private Color ReadColor(CellProperties properties, out bool isAuto)
	{
		ReadNextRecord();
		switch (recordData[0])
		{
			case 0:
				properties.SetHorizontalAlignment(BorderStyle7.Default);
				break;
			case 1:
				properties.SetHorizontalAlignment(BorderStyle7.Near);
				break;
			case 2:
				properties.SetHorizontalAlignment(BorderStyle7.Center);
				break;
			case 3:
				properties.SetHorizontalAlignment(BorderStyle7.Far);
				break;
		}
		switch (recordData[1])
		{
			case 0:
				properties.SetVerticalAlignment(BorderStyle7.Default);
				break;
			case 1:
				properties.SetVerticalAlignment(BorderStyle7.Near);
				break;
			case 2:
				properties.SetVerticalAlignment(BorderStyle7.Center);
				break;
			case 3:
				properties.SetVerticalAlignment(BorderStyle7.Far);
				break;
		}
		switch (recordData[2])
		{
			case 0:
				properties.SetBackgroundMode(CompareKind.Automatic);
				break;
			case 1:
				properties.SetBackgroundMode(CompareKind.Transparent);
				break;
			case 2:
				properties.SetBackgroundMode(CompareKind.Opaque);
				break;
			case 3:
				properties.SetBackgroundMode(CompareKind.Custom);
				break;
		}
		if ((recordData[24] & 2) != 0)
		{
			properties.GetCoordinate().Anchor(AnchorTarget.Stacked);
		}
		else
		{
			switch (recordData[3])
			{
				case 1:
					properties.GetCoordinate().Anchor(AnchorTarget.Downward);
					break;
				case 2:
					properties.GetCoordinate().Anchor(AnchorTarget.Upward);
					break;
			}
		}
		// When bit 5 of byte 24 is clear, byte 28 is kept as read if it is at most 90 or equals
		// 255. Otherwise it maps to 90 minus the value, so 135 becomes -45.
		if ((recordData[24] & 32) == 0)
		{
			if (recordData[28] <= 90 || recordData[28] == 255)
			{
				properties.GetCoordinate().SetLatitudeChecked(recordData[28]);
			}
			else
			{
				properties.GetCoordinate().SetLatitudeChecked(90 - recordData[28]);
			}
		}
		if ((recordData[25] & 64) != 0)
		{
			properties.GetCoordinate().Style(BorderStyle6.LeftToRight);
		}
		else if ((recordData[25] & 128) != 0)
		{
			properties.GetCoordinate().Style(BorderStyle6.RightToLeft);
		}
		// Bit 0 of byte 24 marks the color automatic, and the method then returns `Color.Empty`.
		// Otherwise the RGB value is read from offset 4.
		isAuto = (recordData[24] & 1) != 0;
		if (isAuto)
		{
			return Color.Empty;
		}
		return ReadRgbColor(recordData, 4);
	}

	private void ReadTextRecord(CellProperties properties)
	{
		ReadNextRecord();
		Coordinate2 coordinate = properties.GetCoordinate();
		coordinate.LabelPending(false);
		// If the 16-bit key has no non-empty name, the raw key is stored instead of a label.
		int key = BitConverter.ToUInt16(recordData, 0);
		string name = FindNameByKey(key);
		if (string.IsNullOrEmpty(name))
		{
			coordinate.SetSecondsRaw(key);
			return;
		}
		coordinate.Label(name);
	}

	/// <summary>
	/// Looks up the style chosen by the 16-bit index at offset 18 and marks it visible or not, with
	/// bit 0 of byte 16 as the dirty flag. It then feeds child records to that format until its
	/// block closes, and calls `RouteToken` just before returning.
	/// </summary>
	private void ParseStructure(bool visible)
	{
		ReadNextRecord();
		int styleIndex = BitConverter.ToUInt16(recordData, 18);
		ChartFormat format = workbookContext.Styles().GetByIndex(styleIndex);
		format.SetVisible(visible);
		format.SetDirty((recordData[16] & 1) != 0);
		int depth = 0;
		while (true)
		{
			recordId = recordStream.ReadUInt16(adxe);
			switch (recordId)
			{
				// Ids 10 and 574 inside the block stop parsing with an `IOException`.
				case 10:
				case 574:
					throw new IOException(RecordTableEnumerator.GetString("", 15));
				case 2154:
					activeObject = ParseNode(null, true);
					break;
				case 4102:
					ParseRecord(format);
					break;
				case 4117:
					ReadCellRecord();
					break;
				case 4119:
					WriteMarginRecord(format);
					break;
				case 4120:
					WriteStyleFlags(format);
					break;
				case 4121:
					WriteDimensionRecord(format);
					break;
				case 4122:
					WriteCodedFlags(format);
					break;
				case 4123:
					WriteColumnInfo(format);
					break;
				case 4124:
					ReadFormulaRecord(format);
					break;
				case 4130:
					SkipRecordHeader(format);
					break;
				case 4132:
					ReadSharedBlocks();
					break;
				case 4147:
					depth++;
					EndSectionC();
					break;
				case 4148:
					EndSectionD();
					depth--;
					if (depth == 0)
					{
						RouteToken(format);
						return;
					}
					break;
				case 4154:
					WriteSheetProperties(format);
					break;
				case 4157:
					ReadFormatRecord(format);
					break;
				case 4158:
					WriteBoolCell(format);
					break;
				case 4159:
					WriteFlagRecord(format);
					break;
				case 4160:
					WriteBlankCell(format);
					break;
				case 4193:
					WriteNumberCell(format);
					break;
				// The raw body is kept as `ExtraData`, and automatic scaling is switched off for
				// this format.
				case 4199:
					ReadNextRecord();
					format.ExtraData = recordData;
					format.SetAutoScale(false);
					break;
				default:
					recordLength = recordStream.ReadUInt16(adxe);
					recordStream.SeekRelative(recordLength);
					break;
			}
		}
	}

	/// <summary>
	/// Fills the format's position line and area from the records of a 4157 block. When the block
	/// closes, a directly following 4157 record is consumed and parsing carries on with the same
	/// position object. Any other id is rewound for the caller.
	/// </summary>
	private void ReadFormatRecord(ChartFormat format)
	{
		ReadNextRecord();
		format.SetFlippedInternal(true);
		BookRecord position = format.GetPosition();
		int depth = 0;
		while (true)
		{
			recordId = recordStream.ReadUInt16(adxe);
			switch (recordId)
			{
				case 10:
				case 574:
					throw new IOException(RecordTableEnumerator.GetString("", 15));
				case 4103:
					ReadBorders(position.GetLine());
					break;
				case 4106:
					ApplyFormat(position.GetArea());
					break;
				case 4147:
					depth++;
					EndSectionC();
					break;
				case 4148:
					EndSectionD();
					depth--;
					if (depth == 0)
					{
						recordId = recordStream.ReadUInt16(adxe);
						if (recordId != 4157)
						{
							recordStream.SeekRelative(-2);
							return;
						}
						ReadNextRecord();
					}
					break;
				case 4198:
					WriteRecordList(position.GetArea());
					break;
				default:
					recordLength = recordStream.ReadUInt16(adxe);
					recordStream.SeekRelative(recordLength);
					break;
			}
		}
	}
}
