/*
 * Fills a 20-byte anchor payload, tagged 4175. Byte 0 is 5 or 2 depending on the absolute flag,
 * and the four-byte slots at 4, 8, 12 and 16 hold position and extent. Each Write method fills
 * those slots from a different source object, either raw or converted. Conversions treat a
 * coordinate as a count of 1/4000ths of the environment's ChartShape width or height in pixels.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


internal class ShapeAnchorRecord : PacketBase {
	internal ShapeAnchorRecord(bool isAbsolute) {
		Tag(4175);
		Size(20);
		data = new byte[20];
		if (isAbsolute) {
			data[0] = 5;
		} else {
			data[0] = 2;
		}
		data[2] = 2;
	}
	internal void WriteDefaults() {
		// Only the low bytes of the slots at 12 and 16 are written, so they read as 44 and 23 as
		// long as their upper bytes are still zero.
		data[12] = 44;
		data[16] = 23;
	}
	internal void WritePosition(ViewNode node) {
		// Invalidate is called before the values are read whenever bottom plus right sums to zero.
		// GetLeft fills only bytes 4 and 5, leaving bytes 6 and 7 as they were.
		if (node.GetBottom() + node.GetRight() == 0) {
			node.GetEnvironment().Invalidate(false, false);
		}
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(node.GetLeft()), 0, (System.Array)data, 4, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(node.GetTop()), 0, (System.Array)data, 8, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(node.GetBottom()), 0, (System.Array)data, 12, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(node.GetRight()), 0, (System.Array)data, 16, 4);
	}
	internal int[] WriteScaledOffset(BinaryPart part) {
		int[] offsets = new int[2];
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(part.GetLeft()), 0, (System.Array)data, 4, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(part.GetTop()), 0, (System.Array)data, 8, 4);
		// For a part that is not fixed, bottom 2000 with a width of 800 pixels and StartIndex 100
		// gives 2000/4000*800-100 = 300. Byte 2 then becomes 1. A fixed part returns {0, 0} and
		// leaves bytes 2 and 12 to 19 untouched.
		if (!part.GetIsFixedCore()) {
			offsets[0] = (int)(part.GetBottom() / 4000f * part.GetEnvironment().ChartShape().GetWidthPixels() - part.StartIndex);
			offsets[1] = (int)(part.GetRight() / 4000f * part.GetEnvironment().ChartShape().GetHeightPixels() - part.EndIndex);
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(offsets[0]), 0, (System.Array)data, 12, 4);
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(offsets[1]), 0, (System.Array)data, 16, 4);
			data[2] = 1;
		}
		return offsets;
	}
	internal void WriteObjectAnchor(TextBlock2 block) {
		if (block.GetStyleSheet() == ErrorCode3.XLBorder && (block.GetIsPinnedCore() || block.GetIsExpandedCore())) {
			block.GetEnvironment().Invalidate(false, false);
			int left = block.GetLeft() - block.GetPaddingLeft();
			int top = block.GetTop() - block.GetPaddingTop();
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(left), 0, (System.Array)data, 4, 4);
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(top), 0, (System.Array)data, 8, 4);
		} else if (block.GetStyleSheet() == ErrorCode3.XLBottom && (block.GetIsPinnedCore() || block.GetIsExpandedCore()) && block.format != null) {
			block.GetEnvironment().Invalidate(false, false);
			int left = block.GetLeft() - block.GetPaddingLeft();
			int top = block.GetTop() - block.GetPaddingTop();
			ChartElementFormat format = block.format;
			float x = left * format.Workbook().ChartShape().GetWidthPixels() / 4000f;
			float y = top * format.Workbook().ChartShape().GetHeightPixels() / 4000f;
			float width = format.Workbook().Margins.GetBottom() * format.Workbook().ChartShape().GetWidthPixels() / 4000f;
			float height = format.Workbook().Margins.GetRight() * format.Workbook().ChartShape().GetHeightPixels() / 4000f;
			int relativeX = (int)(x * 1000f / width + 0.5);
			int relativeY = (int)(y * 1000f / height + 0.5);
			int anchorX = 0;
			int anchorY = 0;
			// Normal and Mirrored negate Y, and Mirrored also negates X. The rotated modes swap
			// the two axes. Any other mode leaves both anchors at 0.
			switch (format.Mode()) {
			case ImageFormat3.Normal:
				anchorX = relativeX;
				anchorY = -relativeY;
				break;
			case ImageFormat3.Mirrored:
				anchorX = -relativeX;
				anchorY = -relativeY;
				break;
			case ImageFormat3.Rotated:
				anchorX = relativeY;
				anchorY = relativeX;
				break;
			case ImageFormat3.RotatedMirrored:
				anchorX = -relativeY;
				anchorY = relativeX;
				break;
			}
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(anchorX), 0, (System.Array)data, 4, 4);
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(anchorY), 0, (System.Array)data, 8, 4);
		} else {
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(block.GetLeftRaw()), 0, (System.Array)data, 4, 4);
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(block.GetTopRaw()), 0, (System.Array)data, 8, 4);
		}
		// A zero bottom writes the constants 25 and 23 into the low bytes of the extent slots and
		// stops. Otherwise both extents are scaled from 1/4000ths into pixels and truncated.
		if (block.GetBottom() == 0) {
			data[12] = 25;
			data[16] = 23;
			return;
		}
		double scaledWidth = block.GetBottom() * block.GetEnvironment().ChartShape().GetWidthPixels() / 4000.0;
		double scaledHeight = block.GetRight() * block.GetEnvironment().ChartShape().GetHeightPixels() / 4000.0;
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((int)scaledWidth), 0, (System.Array)data, 12, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((int)scaledHeight), 0, (System.Array)data, 16, 4);
	}
	internal void WriteBoundsSimple(CellFormat3 format) {
		// Copies the four raw values with no scaling, into the same slot layout that WriteExtent
		// uses.
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(format.GetLeftRaw()), 0, (System.Array)data, 4, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(format.GetTopRaw()), 0, (System.Array)data, 8, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(format.GetBottom()), 0, (System.Array)data, 12, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(format.GetRight()), 0, (System.Array)data, 16, 4);
	}
	internal void WriteExtent(ChartLabel label) {
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(label.GetLeftRaw()), 0, (System.Array)data, 4, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(label.GetTopRaw()), 0, (System.Array)data, 8, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(label.GetBottom()), 0, (System.Array)data, 12, 4);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(label.GetRight()), 0, (System.Array)data, 16, 4);
	}
}
