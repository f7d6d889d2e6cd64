/*
 * Collects a document's barcode items, rewrites each item's characters as decimal codes, marks
 * ITF-14 by text length and renders items. Under the standard projection each non-blank item is
 * rendered; otherwise only items whose last character matches the computed check digit are
 * rendered. The count returned includes skipped items.
 */
using System;
using System.Text;

internal class QuariRiaput {
    internal static int CollectCodes(Document2 document) {
        PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetPayloadParser());
        if (items.Count > 0) {
            foreach (BarcodeItem item in items) {
                System.Text.StringBuilder codes = ToCharCodes(item.Text());
                item.SetChars(codes.ToString().ToCharArray());
                if (item.Text() == null) {
                    continue;
                }
                if (item.Text().Trim() == "") {
                    continue;
                }
                // ITF-14 needs 13 characters under the standard projection and 14 otherwise.
                if (((ShapeElement)document).Projection.GetKind() == ProjectionKind.Standard) {
                    if (item.Text().Length == 13) {
                        item.Category = EncodingMode.Itf14;
                    }
                }
                else if (item.Text().Length == 14) {
                    item.Category = EncodingMode.Itf14;
                }
                // Short-circuit: ApplyCheckDigit, which trims the text, runs only off the standard
                // projection.
                if (((ShapeElement)document).Projection.GetKind() == ProjectionKind.Standard || ApplyCheckDigit(item)) {
                    document.Render(item);
                }
            }
        }
        return items.Count;
    }

    /// <summary>
    /// For "12345670" the body is "1234567" and the expected digit "0"; a match sets the title to
    /// it and cuts the text to the body, otherwise the item is left unchanged.
    /// </summary>
    private static bool ApplyCheckDigit(BarcodeItem item) {
        string text = item.Text();
        string lastDigit = text.Substring(text.Length - 1, 1);
        string checkDigit = null;
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase encoder = new EncoderFactory().CreateEncoder(item.Category, body);
        if (encoder != null) {
            string computed = encoder.ComputeCheckDigit();
            if (computed != null) {
                checkDigit = computed;
            }
        }
        if (checkDigit == null) {
            return false;
        }
        if (checkDigit != lastDigit) {
            return false;
        }
        item.Title(checkDigit);
        item.Text(body);
        return true;
    }


    /// <summary>
    /// "A1" gives 65 then 49, so "6549"; only codes below 10 are zero-padded, so widths vary.
    /// </summary>
    private static System.Text.StringBuilder ToCharCodes(string text) {
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        foreach (char ch in text) {
            int code = ch;
            if (code < 10) {
                result.Append('0');
            }
            result.Append(code);
        }
        return result;
    }
}
