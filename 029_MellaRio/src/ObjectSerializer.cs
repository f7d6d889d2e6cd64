using System;

internal class ObjectSerializer : BiffRecord
{
	internal ObjectSerializer()
	{
		recordId = 64;
	}

	internal void SerializeRecord(SharedFormula A_0)
	{
		// Size is precomputed exactly: 4 flag bytes, range block, UTF-16 texts, then two
		// length-prefixed byte blocks.
		int num = 20;
		num += A_0.Ranges.Count * 16 + 4;
		if (A_0.Note != null)
		{
			num += A_0.Note.Length * 2;
		}
		if (A_0.Description != null)
		{
			num += A_0.Description.Length * 2;
		}
		if (A_0.Alias != null)
		{
			num += A_0.Alias.Length * 2;
		}
		if (A_0.Label != null)
		{
			num += A_0.Label.Length * 2;
		}
		byte[] array = A_0.TextBytes;
		if (array != null)
		{
			// A byte block costs its length plus two 4-byte words; a null block still reserves 8
			// bytes.
			num += array.Length + 4 + 4;
		}
		else
		{
			num += 8;
		}
		byte[] array2 = A_0.FormulaBytes;
		if (array2 != null)
		{
			num += array2.Length + 4 + 4;
		}
		else
		{
			num += 8;
		}
		data = new byte[num];
		uint num2 = 0u;
		uint num3 = 0u;
		switch (A_0.ValueKind)
		{
		case HorizontalAlign.Drf_Default:
			num3 = 0u;
			break;
		case HorizontalAlign.Drf_PCountNewDoc:
			num3 = 1u;
			break;
		case HorizontalAlign.Drf_PCountExistingPage:
			num3 = 2u;
			break;
		case HorizontalAlign.Drf_RefID:
			num3 = 3u;
			break;
		case HorizontalAlign.Drf_PageType:
			num3 = 4u;
			break;
		case HorizontalAlign.Drf_WildcardFilename:
			num3 = 5u;
			break;
		case HorizontalAlign.Drf_FoldedText:
			num3 = 6u;
			break;
		case HorizontalAlign.Drf_InlineGraphic:
			num3 = 7u;
			break;
		}
		// Value kind fills bits 0-2 (values 0-7).
		num2 |= num3;
		num3 = 0u;
		// Result mode sets bit 4 or 5; an unmatched mode leaves both clear.
		switch (A_0.ResultMode)
		{
		case AccessMode.Drf_All:
			num3 = 32u;
			break;
		case AccessMode.Drf_Footnote:
			num3 = 0u;
			break;
		case AccessMode.Drf_Endnote:
			num3 = 16u;
			break;
		}
		num2 |= num3;
		if (A_0.IsShared)
		{
			num2 |= 256u;
		}
		// Bit 9 is set when recalculation is not needed, so the flag is inverted.
		if (!A_0.NeedsRecalculation)
		{
			num2 |= 512u;
		}
		num3 = 0u;
		switch (A_0.Style)
		{
		case CellStyle13.Pgc_Default:
			num3 = 0u;
			break;
		case CellStyle13.Pgc_Table:
			num3 = 1u;
			break;
		case CellStyle13.Pgc_Section:
			num3 = 2u;
			break;
		default:
			num3 = 0u;
			break;
		}
		// Style occupies bits 10-11; e.g. section gives 2 << 10 = 2048.
		num2 |= num3 << 10;
		if (A_0.IsEnabled)
		{
			num2 |= 262144u;
		}
		if (A_0.IsReadOnly)
		{
			num2 |= 524288u;
		}
		num3 = 0u;
		switch (A_0.Mode)
		{
		case PhaseKind.Drf_Micro:
			num3 = 0u;
			break;
		case PhaseKind.Drf_Page:
			num3 = 2u;
			break;
		case PhaseKind.Drf_Column:
			num3 = 4u;
			break;
		case PhaseKind.Drf_ColumnByPage:
			num3 = 6u;
			break;
		case PhaseKind.Drf_FacingPages:
			num3 = 5u;
			break;
		case PhaseKind.Drf_WrapAfter:
			num3 = 7u;
			break;
		case PhaseKind.Drf_FixedWidth:
			num3 = 0u;
			break;
		case PhaseKind.Drf_WidthByPage:
			num3 = 1u;
			break;
		case PhaseKind.Drf_FixedHeight:
			num3 = 3u;
			break;
		}
		// Mode fills bits 20-22; e.g. column by page gives 6 << 20.
		num2 |= num3 << 20;
		Array.Copy(BitConverter.GetBytes(num2), 0, data, 0, 4);
		BinaryCodec.WriteRegions(A_0.Ranges, data, 4);
		// Text writing starts after 4 flag bytes, 16 bytes per range and another 8 bytes; this
		// must match the size sum above.
		int num4 = A_0.Ranges.Count * 16 + 4 + 4;
		BinaryCodec.WriteString(data, ref num4, A_0.Note);
		BinaryCodec.WriteString(data, ref num4, A_0.Description);
		BinaryCodec.WriteString(data, ref num4, A_0.Alias);
		BinaryCodec.WriteString(data, ref num4, A_0.Label);
		if (array != null)
		{
			Array.Copy(BitConverter.GetBytes(array.Length), 0, data, num4, 4);
			num4 += 4;
			Array.Copy(array, 0, data, num4, array.Length);
			// Skips the block plus 4 more bytes, keeping the offset aligned with the 8 bytes
			// reserved per block.
			num4 += array.Length + 4;
		}
		else
		{
			num4 += 8;
		}
		if (array2 != null)
		{
			Array.Copy(BitConverter.GetBytes(array2.Length), 0, data, num4, 4);
			num4 += 4;
			Array.Copy(array2, 0, data, num4, array2.Length);
		}
	}
}
