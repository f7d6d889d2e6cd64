/*
 * Decodes an image's stream bytes by applying each filter name from DecodeArray() in order, with
 * every stage replacing the working MemoryStream so the next filter reads the previous stage's
 * output. Filter names, long and short, are mapped to switch cases through a name-to-kind table
 * built on first use and cached in the static OperatorTable.agwe. Flate and CCITT stages also set
 * the adrb and adrc flags, and the JBIG2 and JPX stages turn their output into a Bitmap and
 * re-encode it as PNG or BMP. The remaining helpers read numeric entries from the resources
 * dictionary, returning 0 when the entry is absent, and flip three-byte pixel values against 255.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class ImageDecoder2
{
    public System.IO.Stream DecodeStreamData()
    {
        string filter = "";
        byte[] imagedata = new byte[ImageData().Length];
        imagedata = ImageData().ToArray();
        // The working stream starts over a copy of ImageData(); each case reassigns msresult, so
        // the filters form a pipeline in array order.
        System.IO.MemoryStream msresult = new System.IO.MemoryStream(imagedata);
        // With no filter list, or an empty one, the copied bytes come back unchanged, rewound to
        // position 0.
        if (DecodeArray() != null && DecodeArray().Length > 0)
        {
            for (int index = 0; index < DecodeArray().Length; index++)
            {
                // Each stage starts reading from the beginning, because the previous stage may
                // have left the position anywhere.
                msresult.Position = 0;
                filter = DecodeArray()[index];
                if (string.IsNullOrEmpty(filter))
                    continue;
                // Built only once and kept in a static field, so every later call and instance
                // reuses the same table.
                if (OperatorTable.agwe == null)
                {
                    Dictionary<string, int> filterKinds = new Dictionary<string, int>(16);
                    filterKinds.Add("DCTDecode", 0);
                    filterKinds.Add("DCT", 1);
                    filterKinds.Add("FlateDecode", 2);
                    filterKinds.Add("Fl", 3);
                    filterKinds.Add("CCITTFAXDecode", 4);
                    filterKinds.Add("CCF", 5);
                    filterKinds.Add("RunLengthDecode", 6);
                    filterKinds.Add("RL", 7);
                    filterKinds.Add("ASCIIHexDecode", 8);
                    filterKinds.Add("AHx", 9);
                    filterKinds.Add("LZWDecode", 10);
                    filterKinds.Add("LZW", 11);
                    filterKinds.Add("ASCII85Decode", 12);
                    filterKinds.Add("A85", 13);
                    filterKinds.Add("JBIG2Decode", 14);
                    filterKinds.Add("JPXDecode", 15);
                    OperatorTable.agwe = filterKinds;
                }
                int filterKind;
                // An empty name or one missing from the table skips that stage and leaves the data
                // as it is.
                if (!OperatorTable.agwe.TryGetValue(filter, out filterKind))
                    continue;
                switch (filterKind)
                {
                    case 0:
                    case 1:
                        {
                            // When the ImageName() test passes and both Width() and Opacity() are
                            // below 10000, the bytes are run through StreamDecrypter into a new
                            // stream; otherwise this stage usually leaves the bytes unchanged.
                            if ((ImageName() == "" || ImageName() == "" || ImageName() == "") && Width() < 10000f && Opacity() < 10000f)
                            {
                                StreamDecrypter dctD = new StreamDecrypter(msresult);
                                System.IO.MemoryStream msDct = new System.IO.MemoryStream();
                                dctD.aarw(msDct);
                                msDct.Position = 0;
                                msresult = msDct;
                            }
                            else if (ImageName() == "" && Width() < 10000f && Opacity() < 10000f)
                            {
                                msresult = ConvertImageBytes(LoadColorSpace(ImageName()), (int)Width(), (int)Opacity(), imagedata);
                            }
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            // Any exception in this stage is swallowed, and msresult keeps the
                            // previous stage's stream, because it is only replaced after
                            // decompression finishes.
                            try
                            {
                                adrb = true;
                                // These defaults (predictor 1, one color, one column, 8 bits) are
                                // used when no parameter dictionary is found.
                                int predictor = 1;
                                int colors = 1;
                                int columns = 1;
                                int bitsPerComponent = 8;
                                msresult.Position = 0;
                                PdfObject parmsObj = null;
                                if (resources.ContainsName(""))
                                    bitsPerComponent = (resources.bsm("") as PdfNumber).lxk();
                                if (resources.ContainsName(""))
                                {
                                    // Once a parameter entry exists, bits per component goes back
                                    // to 8 and can only be changed by the parameter dictionary.
                                    bitsPerComponent = 8;
                                    parmsObj = resources.bsm("");
                                    // A reference is followed one level and kept only if it points
                                    // at a dictionary.
                                    if (parmsObj is PdfReference && (parmsObj as PdfReference).nan() is PdfDictionary)
                                        parmsObj = (parmsObj as PdfReference).nan() as PdfDictionary;
                                    PdfDictionary parms = null;
                                    if (parmsObj is PdfString)
                                    {
                                        parms = LanvoDex.General.Render.Decode.CCITTFaxDecode.aioc(parmsObj as PdfString);
                                    }
                                    else if (parmsObj is PdfArray)
                                    {
                                        PdfArray parmsArray = parmsObj as PdfArray;
                                        // For an array of parameters, the last element that is or
                                        // refers to a dictionary wins.
                                        for (int p = 0; p < parmsArray.krq(); p++)
                                        {
                                            if (parmsArray.krp(p) is PdfDictionary)
                                                parms = parmsArray.krp(p) as PdfDictionary;
                                            else if (parmsArray.krp(p) is PdfReference)
                                                parms = (parmsArray.krp(p) as PdfReference).nan() as PdfDictionary;
                                        }
                                    }
                                    else
                                    {
                                        parms = parmsObj as PdfDictionary;
                                    }
                                    if (parms != null)
                                    {
                                        if (parms.ContainsName(""))
                                            predictor = (parms.bsm("") as PdfNumber).lxk();
                                        if (parms.ContainsName(""))
                                            colors = (parms.bsm("") as PdfNumber).lxk();
                                        if (parms.ContainsName(""))
                                            columns = (parms.bsm("") as PdfNumber).lxk();
                                        if (parms.ContainsName(""))
                                            bitsPerComponent = (parms.bsm("") as PdfNumber).lxk();
                                    }
                                }
                                // The predictor, colors, columns and bits values are passed
                                // through so the decoder can undo row prediction after inflating.
                                DeflateDecoder inflater = new DeflateDecoder(msresult, predictor, colors, columns, bitsPerComponent);
                                inflater.crf();
                                inflater.cre(DeflateDecoder.ErrorBehaviorEnum.ReturnSuccessBytes);
                                System.IO.MemoryStream decompStream = new System.IO.MemoryStream();
                                byte[] readBuffer = new byte[4096];
                                int read = 0;
                                // Copies the decoded output in 4096-byte chunks until Read returns
                                // 0.
                                while ((read = inflater.Read(readBuffer, 0, 4096)) > 0)
                                {
                                    decompStream.Write(readBuffer, 0, read);
                                }
                                decompStream.Position = 0;
                                msresult = decompStream;
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case 4:
                    case 5:
                        {
                            adrc = true;
                            msresult.Position = 0;
                            byte[] data = msresult.ToArray();
                            // The CCITT decoder gets the whole buffer plus the resources
                            // dictionary, from which it reads its own parameters.
                            byte[] imgData = LanvoDex.General.Render.Decode.CCITTFaxDecode.aioc(resources, data);
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(imgData);
                            ms.Position = 0;
                            msresult = ms;
                            break;
                        }
                    case 6:
                    case 7:
                        {
                            msresult.Position = 0;
                            // Run-length decoding works on the full byte array and wraps the
                            // result in a new rewound stream.
                            byte[] dataa = LanvoDex.General.Render.Decode.RunLengthDecode.Decode(msresult.ToArray(), null);
                            System.IO.MemoryStream ms1 = new System.IO.MemoryStream(dataa);
                            ms1.Position = 0;
                            msresult = ms1;
                            break;
                        }
                    case 8:
                    case 9:
                        {
                            LanvoDex.General.Render.Decode.ASCIIHexDecode ahx = new LanvoDex.General.Render.Decode.ASCIIHexDecode();
                            // The hex decoder works on a copy of the whole buffer from ToArray,
                            // which does not depend on the stream position.
                            byte[] datas = ahx.aina(msresult.ToArray(), null);
                            System.IO.MemoryStream mss = new System.IO.MemoryStream(datas);
                            mss.Position = 0;
                            msresult = mss;
                            break;
                        }
                    case 10:
                    case 11:
                        {
                            // The cast throws InvalidCastException if the decoder returns any
                            // stream type other than MemoryStream. imagedata is also replaced, so
                            // a later conversion of raw bytes uses the LZW output.
                            msresult = (System.IO.MemoryStream)new LzwStreamDecoder().wyc(msresult);
                            imagedata = msresult.ToArray();
                            break;
                        }
                    case 12:
                    case 13:
                        {
                            // Needs a MemoryStream back for the same reason as the LZW case.
                            msresult = (System.IO.MemoryStream)new StreamFilterDecoder().adoa(msresult);
                            break;
                        }
                    case 14:
                        {
                            System.IO.MemoryStream msJBG = msresult;
                            ContentStream jbig = new ContentStream();
                            System.IO.MemoryStream globals = new System.IO.MemoryStream();
                            byte[] JBGBuf = null;
                            // Parameters may be a dictionary or an array, and for an array only
                            // its first element is used.
                            if (resources.ContainsName(""))
                            {
                                PdfDictionary parms = resources.bsm("") as PdfDictionary;
                                if (parms == null)
                                {
                                    PdfArray parmsArray = resources.bsm("") as PdfArray;
                                    parms = parmsArray.krp(0) as PdfDictionary;
                                }
                                if (parms.ContainsName(""))
                                    globals = ReadStreamContent(parms);
                                if (globals.Length > 0)
                                {
                                    // Shrinking Capacity to Length makes GetBuffer return exactly
                                    // the written bytes and not the unused tail of the internal
                                    // buffer.
                                    globals.Capacity = (int)globals.Length;
                                    jbig.acrl(globals.GetBuffer());
                                }
                            }
                            // Globals, if any, are loaded before the page data, and then page 0 is
                            // decoded to a packed bit buffer.
                            jbig.acrf(msJBG.ToArray());
                            BitmapBuffer page = jbig.acrj(0);
                            JBGBuf = page.xso(true);
                            // Width() gives the bitmap width and Opacity() its height, in 1 bit
                            // per pixel.
                            System.Drawing.Bitmap imgData_Bitmap = new System.Drawing.Bitmap((int)Width(), (int)Opacity(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                            System.Drawing.Imaging.BitmapData bmd = imgData_Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Width(), (int)Opacity()), System.Drawing.Imaging.ImageLockMode.ReadWrite, imgData_Bitmap.PixelFormat);
                            // For Format1bppIndexed, PixelSize is 1, so pixelCnt is 0 and the row
                            // size is width/8 rounded up. For example, width 100 gives 100/8 = 12
                            // with remainder 4, so total is 13 bytes.
                            int PixelSize = System.Drawing.Image.GetPixelFormatSize(imgData_Bitmap.PixelFormat);
                            int pixelCnt = PixelSize / 8;
                            int total = pixelCnt * (int)Width();
                            if (pixelCnt == 3)
                            {
                                total = pixelCnt * (int)Width();
                            }
                            else if (pixelCnt == 0)
                            {
                                total = (int)Width() * PixelSize / 8;
                                if ((int)Width() * PixelSize % 8 != 0)
                                    total++;
                            }
                            else if (pixelCnt == 1)
                            {
                                total = imgData_Bitmap.Width;
                            }
                            int position = 0;
                            System.IntPtr Scan0 = bmd.Scan0;
                            Int64 bmd_scan0 = Scan0.ToInt64();
                            int num = 0;
                            // Source rows are packed at total bytes each, while destination rows
                            // advance by Stride, which is padded to 4 bytes (16 for width 100).
                            // Copying stops early if the buffer runs out, and the remaining rows
                            // keep the bitmap's initial content.
                            while (num < bmd.Height && position + total <= JBGBuf.Length)
                            {
                                System.Runtime.InteropServices.Marshal.Copy(JBGBuf, position, new System.IntPtr(bmd_scan0), total);
                                position += total;
                                bmd_scan0 += bmd.Stride;
                                num++;
                            }
                            imgData_Bitmap.UnlockBits(bmd);
                            System.Drawing.Image img = imgData_Bitmap;
                            System.IO.MemoryStream msBmp = new System.IO.MemoryStream();

                            // Re-encoded as PNG so that later consumers receive a standard image
                            // format and not raw 1-bit rows.
                            img.Save(msBmp, System.Drawing.Imaging.ImageFormat.Png);
                            msBmp.Position = 0;
                            msresult = msBmp;
                            break;
                        }
                    case 15:
                        {
                            // The textonly flag passed to the JPEG 2000 decoder depends only on
                            // the ImageName() test.
                            bool textonly = false;
                            if (ImageName() == "")
                                textonly = true;
                            // Reads from the position that was reset at the top of the loop, so
                            // the whole stream is copied.
                            byte[] image = new byte[msresult.Length];
                            msresult.Read(image, 0, image.Length);
                            System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)LanvoDex.General.Render.Decode.Jpeg2000.J2kImage.FromStream(new System.IO.MemoryStream(image), textonly);
                            System.IO.MemoryStream msJPG = null;
                            if (ImageName() == "")
                                msJPG = ConvertBitmap(LoadColorSpace(ImageName()), bitmap.Width, bitmap.Height, bitmap);
                            // When no conversion result was produced, the decoded bitmap is saved
                            // as BMP instead.
                            if (msJPG == null)
                            {
                                msJPG = new System.IO.MemoryStream();
                                bitmap.Save(msJPG, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                            msJPG.Position = 0;
                            msresult = msJPG;
                            break;
                        }
                }
            }
        }
        // Rewound so the caller reads the final stage's output from its first byte.
        msresult.Position = 0;
        return msresult;
    }

    /// <summary>
    /// Replaces each full three-byte group with 255 minus each value, so (0, 128, 255) becomes
    /// (255, 127, 0). Bytes left over after the last full group stay 0 in the result, which has the
    /// same length as the input.
    /// </summary>
    private byte[] InvertRgbBytes(byte[] data)
    {
        byte[] res = new byte[data.Length];
        int bytesPerPixel = 3;

        double c, m, y, cc, mm, yy;
        int j = 0;
        int resIndex = 0;
        // The loop condition stops before a partial group, so for a 7-byte input only two groups
        // are processed.
        while (j + bytesPerPixel - 1 < data.Length)
        {
            c = data[j] & 0xFF;
            m = data[j + 1] & 0xFF;
            y = data[j + 2] & 0xFF;

            cc = 255d - c;
            mm = 255d - m;
            yy = 255d - y;

            res[resIndex++] = (byte)cc;
            res[resIndex++] = (byte)mm;
            res[resIndex++] = (byte)yy;

            j += bytesPerPixel;
        }
        return res;
    }

    /// <summary>
    /// Returns 0 when resources is null or the entry is absent. A reference is followed once before
    /// the number is read.
    /// </summary>
    private float ReadFloatEntry()
    {
        float value = 0f;
        if (resources != null && resources.ContainsName(""))
        {
            PdfObject entry = resources.bsm("");
            PdfReference reference = entry as PdfReference;
            if (reference != null)
            {
                PdfObject target = reference.nan();
                value = (target as PdfNumber).lxl();
            }
            else
            {
                // A direct value is cast to PdfNumber, so a non-number entry makes the as-cast
                // null and the call throws.
                value = (resources.bsm("") as PdfNumber).lxl();
            }
        }
        return value;
    }

    /// <summary>
    /// Returns 0 when the entry is absent. Unlike ReadFloatEntry, it does not follow references and
    /// expects a direct number.
    /// </summary>
    private int ReadBitsPerComponent()
    {
        int bits = 0;
        if (resources != null && resources.ContainsName(""))
        {
            bits = (resources.bsm("") as PdfNumber).lxk();
        }
        return bits;
    }
}
