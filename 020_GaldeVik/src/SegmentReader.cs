/*
 * Reads the document's current row of integers and, if it fits the given encoder, turns it into a
 * single barcode item. Any rejection yields an empty list from ParseAll instead of null.
 */
using System;
using System.Collections.Generic;

internal class SegmentReader
{
    internal static PathBuilderList ParseAll(Document2 A_0, BarcodeEncoderBase A_1) {
        PathBuilderList list = new PathBuilderList();
        PathBuilderList list2 = SegmentReader.ParseRow(A_0, A_1);
        if (list2 != null && list2.Count > 0)
        {
            list.AddRange(list2);
        }
        return list;
    }

    private static PathBuilderList ParseRow(Document2 A_0, BarcodeEncoderBase A_1) {
        PathBuilderList list = new PathBuilderList();
        int j = A_0.GetCurrentRowIndex();
        IntSequence row = A_0.GetRow(j);
        // Variable-length encoders need at least Size() values. All others need exactly Size()
        // values.
        if (A_1.GetRegion() == EncodingMode.VariableLength)
        {
            if (row.Count < A_1.Size())
            {
                return null;
            }
        }
        else if (row.Count != A_1.Size())
        {
            return null;
        }
        int k = row.GetTotal();
        // CanPlace receives the first value, the last value and the row's total.
        if (!A_1.CanPlace(row.Get(0), row.Get(row.Count - 1), k))
        {
            return null;
        }
        string text = "";
        try
        {
            text = A_1.FormatSamples(row);
        }
        catch
        {
            text = null;
        }
        if (text == null || text.Trim() == "")
        {
            return null;
        }
        // Encoder validity is checked only when validation mode is not Raw.
        if ((A_0 as ShapeElement).Projection.GetValidationMode() != ValidationMode.Raw)
        {
            if (!A_1.IsValid())
            {
                return null;
            }
        }
        BarcodeItem item = new BarcodeItem(text.ToCharArray(), 2, row.Count - 3, '\0', '\0', A_1.GetRegion());
        item.Scale(100f);
        list.Add(item);
        return list;
    }
}
