/*
 * Reads barcode text from images given as a file name, a stream or a bitmap, through static entry
 * points that all drive a BarcodeReader the same way. Each call builds a new reader and advances
 * it with MoveNext. Scan collects CurrentText for every match, while ScanOne takes only the first.
 * Overloads that take a BarCodeType first convert it with ToEncodingMode, which throws for any
 * type it does not list; the rest build the reader without a type. The IncludeCheckSum variants
 * append CurrentData to each text.
 */
using System;
using GaldeVik.WebUI;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
namespace GaldeVik
{
    public sealed class BarcodeScanner
    {
        /// <summary>
        /// Maps the public type to the reader's mode case by case. Unlike the generator's mapping,
        /// an unlisted type throws an Exception instead of falling back to a default, so a bad type
        /// stops the scan before any reader is built.
        /// </summary>
        private static EncodingMode ToEncodingMode(BarCodeType barcodeType)
        {
            switch (barcodeType)
            {
                case BarCodeType.Codabar:
                    return EncodingMode.Codabar;

                case BarCodeType.Code11:
                    return EncodingMode.Code11;

                case BarCodeType.Code25:
                    return EncodingMode.Code25;

                case BarCodeType.Interleaved25:
                    return EncodingMode.Interleaved25;

                case BarCodeType.Code39:
                    return EncodingMode.Code39;

                case BarCodeType.Code39Extended:
                    return EncodingMode.Code39Extended;

                case BarCodeType.Code93:
                    return EncodingMode.Code93;

                case BarCodeType.Code93Extended:
                    return EncodingMode.Code93Extended;

                case BarCodeType.Code128:
                    return EncodingMode.Code128;

                case BarCodeType.EAN8:
                    return EncodingMode.EAN8;

                case BarCodeType.EAN13:
                    return EncodingMode.EAN13;

                case BarCodeType.EAN128:
                    return EncodingMode.EAN128;

                case BarCodeType.EAN14:
                    return EncodingMode.EAN14;

                case BarCodeType.QRCode:
                    return EncodingMode.QRCode;
            }

            int num = 13;
            throw new Exception(BarCodeHtmlHelper.DecodeString("", num));
        }

        /// <summary>
        /// The type is converted before the reader is constructed, so an unmapped type throws
        /// before the file is handed to a reader. Results keep the order in which the reader yields
        /// them, and no match gives an empty array rather than null.
        /// </summary>
        public static string[] Scan(string fileName, BarCodeType barcodeType)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(fileName, ToEncodingMode(barcodeType));
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }

        public static string[] Scan(Bitmap image, BarCodeType barcodeType)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(image, ToEncodingMode(barcodeType));
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }

        /// <summary>
        /// The reader is built from the file name alone, with no BarCodeType conversion, so this
        /// overload never reaches the ToEncodingMode exception.
        /// </summary>
        public static string[] Scan(string fileName)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(fileName);
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }

        /// <summary>
        /// When IncludeCheckSum is true, each entry is CurrentText followed directly by CurrentData
        /// with no separator; for example, text "123" and data "4" give "1234". When it is false,
        /// an empty string is appended, giving the same entries as Scan(fileName).
        /// </summary>
        public static string[] Scan(string fileName, bool IncludeCheckSum)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(fileName);
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText() + (IncludeCheckSum ? reader.CurrentData() : string.Empty));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Advances the reader only once and returns the first match's text, or an empty string
        /// when the reader finds nothing. Callers therefore cannot tell "no barcode" apart from a
        /// barcode whose text is empty.
        /// </summary>
        public static string ScanOne(string fileName)
        {
            var reader = new BarcodeReader(fileName);
            if (reader.MoveNext())
            {
                return reader.CurrentText();
            }
            return string.Empty;
        }

        public static string ScanOne(string fileName, bool IncludeCheckSum)
        {
            var reader = new BarcodeReader(fileName);
            if (reader.MoveNext())
            {
                return reader.CurrentText() + (IncludeCheckSum ? reader.CurrentData() : string.Empty);
            }
            return string.Empty;
        }

        /// <summary>
        /// The stream overloads mirror the file-name ones. The stream is passed to the reader as
        /// is, and this method neither rewinds nor closes it.
        /// </summary>
        public static string[] Scan(Stream stream)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(stream);
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }

        /// <summary>
        /// Appends CurrentData the same way as the file-name overload with IncludeCheckSum, entry
        /// by entry and with no separator.
        /// </summary>
        public static string[] Scan(Stream stream, bool IncludeCheckSum)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(stream);
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText() + (IncludeCheckSum ? reader.CurrentData() : string.Empty));
            }
            return list.ToArray();
        }

        public static string ScanOne(Stream stream)
        {
            var reader = new BarcodeReader(stream);
            if (reader.MoveNext())
            {
                return reader.CurrentText();
            }
            return string.Empty;
        }

        public static string ScanOne(Stream stream, bool IncludeCheckSum)
        {
            var reader = new BarcodeReader(stream);
            if (reader.MoveNext())
            {
                return reader.CurrentText() + (IncludeCheckSum ? reader.CurrentData() : string.Empty);
            }
            return string.Empty;
        }

        public static string[] Scan(Bitmap bitmap)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(bitmap);
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }

        /// <summary>
        /// The loop body returns on its first pass, so this behaves like the other ScanOne
        /// overloads: it gives the first text, or an empty string when nothing is found.
        /// </summary>
        public static string ScanOne(Bitmap bitmap)
        {
            var reader = new BarcodeReader(bitmap);
            while (reader.MoveNext())
            {
                return reader.CurrentText();
            }
            return string.Empty;
        }

        /// <summary>
        /// Passes rect to the reader together with the converted mode; the type is converted first,
        /// so an unmapped type throws before the bitmap is read.
        /// </summary>
        public static string[] Scan(Bitmap bitmap, System.Drawing.Rectangle rect, BarCodeType barcodeType)
        {
            var list = new List<string>();
            var reader = new BarcodeReader(bitmap, rect, ToEncodingMode(barcodeType));
            while (reader.MoveNext())
            {
                list.Add(reader.CurrentText());
            }
            return list.ToArray();
        }
    }
}
