/*
 * Exposes barcode recognition to native callers as wide strings, reading an image or page file and
 * returning an "OK : 0" or "ERR: <code>" header followed by CRLF-separated lines. ExternalDecode
 * resolves a file inside the folder that DecoderPath picks, so DecoderPath must run first or
 * Path.Combine gets a null folder and throws. Decode checks the file exists, DecodeImage renders
 * the page, optionally crops it, and hands it to BarcodeScanner, and every exception becomes a
 * BarcodeException reply. The result is kept in LastDecodeResult and copied to result.txt in the
 * same folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing;
using Spire;
using GaldeVik;

namespace TalvaZa
{
    public static class Recognizer
    {
        private static string tempFolder;

        private enum ResponseCodes
        {
            Ok = 0,
            FileNotFound = 1,
            DimensionsBeyondImageRange = 2,
            NoBarcodesFound = 3,
            BarcodeException = 4
        }

        /// <summary>
        /// The code prints as its enum name, not its number, for example "ERR: FileNotFound".
        /// </summary>
        private static string Fail(ResponseCodes code, string message)
        {
            return string.Format("ERR: {0}\r\n{1}", code, message);
        }

        private static string OK(string content)
        {
            return "OK : 0\r\n" + content;
        }
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string DecoderPath()
        {
            // The folder name is chosen once per process, so later calls return the same path.
            if (tempFolder == null)
            {
                tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            }
            return tempFolder;
        }

        private enum SuportedFileExtns
        {
            bmp,
            png,
            tif,
            jpg,
            pdf, 
            last
        }

        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string SupportedExtns()
        {
            string str = "";
            // The last member is a sentinel, so only the five real extensions are listed, giving
            // "bmp\r\npng\r\ntif\r\njpg\r\npdf".
            for (int i = 0; i < (int)SuportedFileExtns.last; i++)
            {
                string extn = ((SuportedFileExtns)i).ToString();
                str += i > 0 ? "\r\n" + extn : extn;
            }
            return str;
        }

        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string SupportedBarcodeTypes()
        {
            string str = "";
            bool firstTime = true;
            for (int i = 0; i <= 24; i++)
            {
                string typeName = ((BarCodeType)i).ToString();
                // An enum value with no defined name formats as its digits, so such values are
                // skipped and only named types appear, as lines like "3=Name".
                if (!typeName.Equals(i.ToString()))
                {
                    string pair = string.Format("{0}={1}", i, typeName);
                    str += firstTime ? pair : "\r\n" + pair;
                    firstTime = false;
                }
            }

            return str;
        }

        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string ExternalDecode(int barcodeTypes, int fileId, int extnId, int top, int left, int width, int height, int pageNo)
        {
            // With fileId 7 and extnId 1 the path is "<folder>\7.png"; an extnId outside the enum
            // formats as its digits and becomes the extension.
            var path = Path.Combine(tempFolder, string.Format("{0}.{1}", fileId, (SuportedFileExtns)extnId));
            // The (top, left) parameters are passed in Decode's (left, top) order.
            LastDecodeResult = Decode(barcodeTypes, path, left, top, width, height, pageNo, 0, false);
            File.WriteAllText(Path.Combine(tempFolder, "result.txt"), LastDecodeResult);
            return LastDecodeResult;
        }

        private static string LastDecodeResult;

        private static void log(string msg)
        {
        }


        public static string Decode(int barcodeTypes, string filename, int left, int top, int width, int height, int barcodTypes = 0, int pageNumber = 0, bool outputResultFile = false)
        {
            string result = "";
            if (File.Exists(filename))
            {
                try
                {
                    var rect = new Rectangle(left, top, width, height);
                    // Page 0 is always decoded here, so pageNumber only affects the name of the
                    // result file.
                    var res = DecodeImage(filename, 0, rect);
                    // A region that falls outside the image also yields null, so it is reported as
                    // NoBarcodesFound.
                    if (res == null || res.Length == 0)
                    {
                        result = Fail(ResponseCodes.NoBarcodesFound, "No barcodes recognized in '" + filename + "'");
                    }
                    else
                    {
                        result = OK(string.Join("\r\n", res));
                    }
                }
                catch (Exception e)
                {
                    result = "File:" + filename + " raised exception " + e.Message;
                    log(result);
                    result = Fail(ResponseCodes.BarcodeException, result);
                }
            }
            else
            {
                result = "File <'" + filename + "'> does not exist";
                result = Fail(ResponseCodes.FileNotFound, result);
            }
            if (outputResultFile)
            {
                OutputResult(filename, pageNumber, result);
            }

            return result;
        }


        private static string[] DecodeImage(string filename, int pageNo, Rectangle region)
        {
            string[] barcodetext = null;
            // Only width and height are made positive, so a region given with negative sizes still
            // starts at its stated left and top.
            region.Width = Math.Abs(region.Width);
            region.Height = Math.Abs(region.Height);
            string extn = Path.GetExtension(filename);
            var image = Image.FromFile(filename);

            // A page index past the last frame skips scanning and returns null.
            if (image.GetFrameCount(FrameDimension.Page) > pageNo)
            {
                if (image.Width < (region.Left + region.Width) || image.Height < (region.Top + region.Height))
                {
                    return null;
                }
                image.SelectActiveFrame(FrameDimension.Page, pageNo);

                using (var ms = new MemoryStream())
                {
                    // Saving the active frame as BMP and reloading it yields a single-frame
                    // Bitmap, which Clone and the scanner can work on.
                    image.Save(ms, ImageFormat.Bmp);
                    using (var bitmap = (Bitmap)Image.FromStream(ms))
                    {

                        // A zero width means no region, so the whole page is scanned.
                        if (region.Width == 0)
                        {
                            barcodetext = BarcodeScanner.Scan(bitmap);
                        }
                        else
                        {
                            // The crop is also converted to 1 bit per pixel before scanning.
                            using (var cropped = bitmap.Clone(region, PixelFormat.Format1bppIndexed))
                            {
                                barcodetext = BarcodeScanner.Scan(cropped);
                            }
                        }
                    }
                }
            }

            return barcodetext;
        }

        private static void OutputResult(string filename, int pageNumber, string barcodestr)
        {
            // The page number is appended after the full name, so "a.png" with page 0 gives
            // "a.png-0.bc".
            File.WriteAllText(filename + String.Format("-{0}.bc", pageNumber), barcodestr);
        }

    }
}
