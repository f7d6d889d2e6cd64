/*
 * Splits a document into barcode segments, rewrites each segment's text in binary form, and
 * renders it; the returned count includes skipped segments.
 */
using System.Drawing.Drawing2D;
using System.Text;
using System.Web;

internal class ItemProcessor : DocumentProcessor {
    internal static int ProcessDocument(Document2 A_0) {
        BarcodeItem b = null;
        PathBuilderList items = BarcodeEncoder.BuildSegments(A_0, false, ServiceLocator.GetPayloadParser());
        foreach (BarcodeItem a in items) {
            b = a;
            b.Category = EncodingMode.Binary;
            StringBuilder sb = DocumentProcessor.FormatBinary(b.Text());
            b.SetChars(sb.ToString().ToCharArray());

            // On a flat projection, a segment whose check digit does not verify is skipped; other
            // projections render every segment.
            if (((A_0 as ShapeElement).Projection.GetKind() == ProjectionMode.Flat) && !SplitCheckDigit(b)) continue;

            A_0.Render(b);
        }
        return items.Count;
    }

    static bool SplitCheckDigit(BarcodeItem A_0) {
        string bx = A_0.Text();
        // The last character is the claimed check digit, so "12345" gives "5" and data "1234".
        string e = bx.Substring(bx.Length - 1, 1);
        string d = null;
        string a = bx.Substring(0, bx.Length - 1);

        CheckDigitBase checker = new EncoderFactory().CreateEncoder(A_0.Category, a);
        if (checker != null) {
            string by = checker.ComputeCheckDigit();
            if (by == null) return false;

            d = by;
            if (e == d) {
                // On a match, the check digit moves to the title and the text keeps only the data.
                A_0.Title(d);
                A_0.Text(a);
                return true;
            }
        }
        return false;
    }
}
