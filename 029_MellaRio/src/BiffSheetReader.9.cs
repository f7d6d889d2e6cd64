/*
 * Decodes fixed-layout binary records into formatting objects, skips nested record blocks, and
 * narrows a ChartFormat's shape type using its attached CellRecord2. ApplyFormat and
 * ApplyBorderFormat each load the next record into the shared recordData buffer and read a flags
 * byte, a pattern byte and colour fields from it. ReadRecords walks the shared recordStream,
 * counting begin and end records until a nested block closes. The Write* methods run after a
 * ChartFormat has its CellRecord2, and each replaces the shape type with a more specific variant
 * when that record's settings call for it.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class BiffSheetReader
{
	private void ApplyFormat(Animator format)
	{
		// ReadNextRecord refills recordData; the reads below use bytes 0-3 and 4-7 as colours,
		// byte 8 as the pattern, byte 10 as flags and words at 12 and 14 as palette indexes.
		ReadNextRecord();
		bool isAutomatic = (recordData[10] & 1) != 0;
		// Bit 1 is applied before the automatic check, so it is set even when the method returns
		// early for an automatic record.
		format.muq((recordData[10] & 2) != 0);
		if (isAutomatic)
		{
			format.muq(LockState.Automatic);
			return;
		}
		// Values 0 and 1 set the state directly, values 2 to 18 set a pattern on the fill, and any
		// other value leaves the format unchanged.
		switch (recordData[8])
		{
		case 0:
			format.muq(LockState.None);
			break;
		case 1:
			format.muq(LockState.Solid);
			break;
		case 2:
			format.mut().ayep(CommentText.Gray50);
			break;
		case 3:
			format.mut().ayep(CommentText.Gray75);
			break;
		case 4:
			format.mut().ayep(CommentText.Gray25);
			break;
		case 5:
			format.mut().ayep(CommentText.HorizontalStripe);
			break;
		case 6:
			format.mut().ayep(CommentText.VerticalStripe);
			break;
		case 7:
			format.mut().ayep(CommentText.ReverseDiagonalStripe);
			break;
		case 8:
			format.mut().ayep(CommentText.DiagonalStripe);
			break;
		case 9:
			format.mut().ayep(CommentText.DiagonalCrosshatch);
			break;
		case 10:
			format.mut().ayep(CommentText.ThickDiagonalCrosshatch);
			break;
		case 11:
			format.mut().ayep(CommentText.ThinHorizontalStripe);
			break;
		case 12:
			format.mut().ayep(CommentText.ThinVerticalStripe);
			break;
		case 13:
			format.mut().ayep(CommentText.ThinReverseDiagonalStripe);
			break;
		case 14:
			format.mut().ayep(CommentText.ThinDiagonalStripe);
			break;
		case 15:
			format.mut().ayep(CommentText.ThinHorizontalCrosshatch);
			break;
		case 16:
			format.mut().ayep(CommentText.ThinDiagonalCrosshatch);
			break;
		case 17:
			format.mut().ayep(CommentText.Gray12);
			break;
		case 18:
			format.mut().ayep(CommentText.Gray6);
			break;
		}
		// Colours are written only when both the format state and the fill kind are Solid;
		// otherwise the method ends once the pattern is set.
		if (format.mur() != LockState.Solid)
		{
			return;
		}
		if (format.mut().ayeo() != ColorKind.Solid)
		{
			return;
		}
		int foreRgb = BitConverter.ToInt32(recordData, 0);
		int foreIndex = BitConverter.ToUInt16(recordData, 12);
		// A zero RGB word with an index below 64 selects the palette index; for example RGB 0 and
		// index 10 give Indexed 10, while RGB 0 and index 64 fall through to an opaque black RGB
		// colour.
		if (foreRgb == 0 && foreIndex < 64)
		{
			format.mut().ayep().arjj.SetMode(ColorMode.Indexed, BitConverter.ToUInt16(recordData, 12));
		}
		else
		{
			format.mut().ayep().arjj.SetMode(ColorMode.Rgb, ReadRgbColor(recordData, 0).ToArgb());
		}
		// The background colour follows the same rule, using bytes 4-7 and the index word at 14.
		int backRgb = BitConverter.ToInt32(recordData, 4);
		int backIndex = BitConverter.ToUInt16(recordData, 14);
		if (backRgb == 0 && backIndex < 64)
		{
			format.mut().ayep().arjk.SetMode(ColorMode.Indexed, BitConverter.ToUInt16(recordData, 14));
		}
		else
		{
			format.mut().ayep().arjk.SetMode(ColorMode.Rgb, ReadRgbColor(recordData, 4).ToArgb());
		}
	}

	private void ApplyBorderFormat(ShapeFormat format)
	{
		ReadNextRecord();
		bool isAutomatic = (recordData[10] & 1) != 0;
		// An automatic record leaves the border format untouched, including its scale and colours.
		if (isAutomatic)
		{
			return;
		}
		// Values 0 to 9 select a marker kind; any other value keeps the current kind.
		switch (recordData[8])
		{
		case 0:
			format.SetKind(AlignmentKind5.None);
			break;
		case 1:
			format.SetKind(AlignmentKind5.Square);
			break;
		case 2:
			format.SetKind(AlignmentKind5.Diamond);
			break;
		case 3:
			format.SetKind(AlignmentKind5.Triangle);
			break;
		case 4:
			format.SetKind(AlignmentKind5.X);
			break;
		case 5:
			format.SetKind(AlignmentKind5.Star);
			break;
		case 6:
			format.SetKind(AlignmentKind5.Dot);
			break;
		case 7:
			format.SetKind(AlignmentKind5.Dash);
			break;
		case 8:
			format.SetKind(AlignmentKind5.Circle);
			break;
		case 9:
			format.SetKind(AlignmentKind5.Plus);
			break;
		}
		// The word at 16 is divided by 20 with integer division, so 100 gives 5 and 19 gives 0.
		format.SetScaleLevel(BitConverter.ToUInt16(recordData, 16) / 20);
		// With bit 0x10 clear, the line colour comes from the index at 14, or from RGB bytes 4-6
		// when that index is 255; with the bit set, the line type becomes None.
		if ((recordData[10] & 0x10) == 0)
		{
			int backIndex = BitConverter.ToUInt16(recordData, 14);
			if (backIndex != 255)
			{
				format.SetLineColor(Palette.GetIndexedColor(backIndex));
			}
			else
			{
				format.SetLineColor(Color.FromArgb(recordData[4], recordData[5], recordData[6]));
			}
		}
		else
		{
			format.SetLineType(LockState.None);
		}
		// Bit 0x20 turns the fill off and skips the fill colour entirely.
		if ((recordData[10] & 0x20) != 0)
		{
			format.SetFillType(LockState.None);
			return;
		}
		int foreIndex = BitConverter.ToUInt16(recordData, 12);
		// Index 79 is forced to black, 255 means RGB bytes 0-2, and any other value is looked up
		// in the palette.
		if (foreIndex == 79)
		{
			format.SetFillColor(Color.Black);
		}
		else if (foreIndex != 255)
		{
			format.SetFillColor(Palette.GetIndexedColor(foreIndex));
		}
		else
		{
			format.SetFillColor(Color.FromArgb(recordData[0], recordData[1], recordData[2]));
		}
	}

	/// <summary>
	/// These helpers advance the stream by fixed byte counts: A, C and D skip 2 bytes and B skips
	/// 18.
	/// </summary>
	private void EndSectionA()
	{
		recordStream.SeekRelative(2);
	}

	private void EndSectionB()
	{
		recordStream.SeekRelative(18);
	}

	private void EndSectionC()
	{
		recordStream.SeekRelative(2);
	}

	private void EndSectionD()
	{
		recordStream.SeekRelative(2);
	}

	private ChartFormat GetRecordAt(int index)
	{
		// Missing entries are appended until the index exists; for example, with 3 styles and
		// index 5, three new ChartFormat objects are added and index 5 is returned.
		if (index >= workbookContext.Styles().Count)
		{
			int count = index - workbookContext.Styles().Count + 1;
			for (int i = 0; i < count; i++)
			{
				ChartFormat result = new ChartFormat(workbookContext.Styles());
				workbookContext.Styles().kow(result);
			}
		}
		return workbookContext.Styles()[index];
	}

	private string FindNameByKey(int key)
	{
		// The first entry with a matching Index wins, and an empty string is returned when none
		// matches.
		foreach (StringRecord6 item in formatContext.rfd())
		{
			if (item.Index == key)
			{
				return item.Text;
			}
		}
		return "";
	}

	private void ReadRecords()
	{
		// Depth counts open blocks, so the loop returns only when the end record matching the
		// first begin record is read.
		int depth = 0;
		while (true)
		{
			recordId = recordStream.ReadUInt16(adxe);
			ushort id = recordId;
			// Ids 10 and 574 abort the scan with an IOException.
			if (id == 10 || id == 574)
			{
				throw new IOException("BeginEndXLRecordsNumberIncorrect");
			}
			switch (id)
			{
			case 4147:
				// Begin (4147) and end (4148) records skip 2 bytes through the EndSection helpers
				// instead of reading a length word, and only they change depth.
				EndSectionC();
				depth++;
				break;
			case 4148:
				EndSectionD();
				depth--;
				if (depth == 0)
				{
					return;
				}
				break;
			default:
				// Every other record is skipped by reading its 16-bit length and seeking past that
				// many bytes.
				recordLength = recordStream.ReadUInt16(adxe);
				recordStream.SeekRelative(recordLength);
				break;
			}
		}
	}

	private Alignment3 MapAlignment(int value)
	{
		// Only 1 and 2 map to fills; 0 and every other value map to NoFill.
		switch (value)
		{
		case 0:
			return Alignment3.NoFill;
		case 1:
			return Alignment3.Solid;
		case 2:
			return Alignment3.Gray50;
		default:
			return Alignment3.NoFill;
		}
	}

	private Color ReadRgbColor(byte[] data, int offset)
	{
		return Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
	}

	private Color ReadPaletteColor(byte[] data, int offset)
	{
		// The index is read as a signed 16-bit value, so words of 0x8000 and above reach the
		// palette lookup as negative numbers.
		int index = BitConverter.ToInt16(data, offset);
		return formatContext.rdp().GetIndexedColor(index);
	}

	private void WriteCellFormat(ChartFormat format)
	{
		// With no CellRecord2 the shape type is left as it is.
		CellRecord2 record = format.GetTextBodyRef();
		if (record == null)
		{
			return;
		}
		// Only the seven 3D bar and column types are changed, and only when mwi is true; the mwr()
		// shape picks a pyramid, cylinder or cone variant, and any other shape keeps the type.
		switch (format.GetShapeType())
		{
		case TokenKind3.Bar3DClustered:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
				format.SetShapeTypeRaw(TokenKind3.PyramidBarClustered);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderBarClustered);
				break;
			case HorizontalAlignment3.Cone:
				format.SetShapeTypeRaw(TokenKind3.ConeBarClustered);
				break;
			}
			break;
		case TokenKind3.Bar3DStacked:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
				format.SetShapeTypeRaw(TokenKind3.PyramidBarStacked);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderBarStacked);
				break;
			case HorizontalAlignment3.Cone:
				format.SetShapeTypeRaw(TokenKind3.ConeBarStacked);
				break;
			}
			break;
		case TokenKind3.Bar3DStacked100:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			// The 100% stacked cases also accept the ToMax shapes, which the other cases ignore.
			case HorizontalAlignment3.Pyramid:
			case HorizontalAlignment3.PyramidToMax:
				format.SetShapeTypeRaw(TokenKind3.PyramidBarStacked100);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderBarStacked100);
				break;
			case HorizontalAlignment3.Cone:
			case HorizontalAlignment3.ConeToMax:
				format.SetShapeTypeRaw(TokenKind3.ConeBarStacked100);
				break;
			}
			break;
		case TokenKind3.Column3D:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
				format.SetShapeTypeRaw(TokenKind3.Pyramid3D);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.Cylinder3D);
				break;
			case HorizontalAlignment3.Cone:
				format.SetShapeTypeRaw(TokenKind3.Cone3D);
				break;
			}
			break;
		case TokenKind3.Column3DClustered:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
				format.SetShapeTypeRaw(TokenKind3.PyramidClustered);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderClustered);
				break;
			case HorizontalAlignment3.Cone:
				format.SetShapeTypeRaw(TokenKind3.ConeClustered);
				break;
			}
			break;
		case TokenKind3.Column3DStacked:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
				format.SetShapeTypeRaw(TokenKind3.PyramidStacked);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderStacked);
				break;
			case HorizontalAlignment3.Cone:
				format.SetShapeTypeRaw(TokenKind3.ConeStacked);
				break;
			}
			break;
		case TokenKind3.Column3DStacked100:
			if (!record.mwi)
			{
				return;
			}
			switch (record.mwr())
			{
			case HorizontalAlignment3.Pyramid:
			case HorizontalAlignment3.PyramidToMax:
				format.SetShapeTypeRaw(TokenKind3.PyramidStacked100);
				break;
			case HorizontalAlignment3.Cylinder:
				format.SetShapeTypeRaw(TokenKind3.CylinderStacked100);
				break;
			case HorizontalAlignment3.Cone:
			case HorizontalAlignment3.ConeToMax:
				format.SetShapeTypeRaw(TokenKind3.ConeStacked100);
				break;
			}
			break;
		}
	}

	private void WriteFillFormat(ChartFormat format)
	{
		CellRecord2 record = format.GetTextBodyRef();
		if (record == null)
		{
			return;
		}
		// Line types with markers drop to the matching plain line type only when mwy() is set and
		// the mwx() kind is None.
		if (record.mwy() == null)
		{
			return;
		}
		if (record.mwx().Kind() != AlignmentKind5.None)
		{
			return;
		}
		switch (format.GetShapeType())
		{
		case TokenKind3.LineMarkers:
			format.SetShapeTypeRaw(TokenKind3.Line);
			break;
		case TokenKind3.LineMarkersStacked:
			format.SetShapeTypeRaw(TokenKind3.LineStacked);
			break;
		case TokenKind3.LineMarkersStacked100:
			format.SetShapeTypeRaw(TokenKind3.LineStacked100);
			break;
		}
	}

	private void WriteNumberFormat(ChartFormat format)
	{
		CellRecord2 record = format.GetTextBodyRef();
		if (record == null)
		{
			return;
		}
		if (record.mww() == null)
		{
			return;
		}
		// A non-zero mxk() turns Pie, Pie3D and Doughnut into their exploded variants; other types
		// are left alone.
		if (record.mwz().mxk() == 0)
		{
			return;
		}
		TokenKind3 type = format.GetShapeType();
		if (type == TokenKind3.Pie)
		{
			format.SetShapeTypeRaw(TokenKind3.PieExploded);
			return;
		}
		switch (type)
		{
		case TokenKind3.Pie3D:
			format.SetShapeTypeRaw(TokenKind3.Pie3DExploded);
			break;
		case TokenKind3.Doughnut:
			format.SetShapeTypeRaw(TokenKind3.DoughnutExploded);
			break;
		}
	}

	private void WriteFontFlags(ChartFormat format)
	{
		CellRecord2 record = format.GetTextBodyRef();
		if (record == null)
		{
			return;
		}
		// When mxc() is true the type becomes Bubble3D, whatever it was before.
		if (record.mxc())
		{
			format.SetShapeTypeRaw(TokenKind3.Bubble3D);
		}
	}

	private void WriteShadowFormat(ChartFormat format)
	{
		CellRecord2 record = format.GetTextBodyRef();
		if (record == null)
		{
			return;
		}
		// The type becomes Radar only when mwy() is set and the mwx() kind is None.
		bool hasMarkers = record.mwy() == null || record.mwx().Kind() != AlignmentKind5.None;
		if (!hasMarkers)
		{
			format.SetShapeTypeRaw(TokenKind3.Radar);
		}
	}

	/// <summary>
	/// The record is not null-checked here, so callers must pass a non-null CellRecord2.
	/// </summary>
	private void WriteStyleRecord(ChartFormat format, CellRecord2 record)
	{
		bool hasMarkers = record.mwy() == null || record.mwx().Kind() != AlignmentKind5.None;
		bool hasLine = record.mwu() == null || record.mwt().aojk();
		bool smoothed = record.mxa();
		// Without a line the result is ScatterMarkers, whatever the marker and smoothing settings;
		// for example, a non-null mwu() whose aojk() is false always gives ScatterMarkers.
		if (!hasLine)
		{
			format.SetShapeTypeRaw(TokenKind3.ScatterMarkers);
			return;
		}
		// With a line, the markers and smoothing flags pick one of four variants; for example,
		// markers present and mxa() true give ScatterSmoothedLineMarkers.
		if (hasMarkers)
		{
			format.SetShapeTypeRaw(smoothed ? TokenKind3.ScatterSmoothedLineMarkers : TokenKind3.ScatterLineMarkers);
		}
		else
		{
			format.SetShapeTypeRaw(smoothed ? TokenKind3.ScatterSmoothedLine : TokenKind3.ScatterLine);
		}
	}
}
