/*
 * Turns an image's sample data into System.Drawing images. DecodeStream sends data whose length
 * fits a raw per-pixel layout to DecodeRawImage; otherwise it reads a one-bit mask stream and
 * paints a fill color where a pixel and the next two bits are set. BuildBitmap unpacks samples of
 * any bit width row by row, applies a mask range taken from the resources, and writes 32bpp ARGB
 * pixels into locked bitmap memory. BuildIndexedBitmap expands one bit per pixel into two colors
 * picked from the decode array, falls back to a 1bpp indexed bitmap if the direct write throws,
 * and sets isDecoded.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class PdfImageXObject {
    private Image DecodeStream(Stream stream) {
        var iw = (int)GetWidth();
        var ih = (int)GetHeight();
        // For a 10x10 image, lengths 300, 400, 301 and 401 all go to DecodeRawImage, which covers
        // three or four bytes per pixel plus one spare trailing byte.
        if (stream.Length == iw * ih * 3 || stream.Length == iw * ih * 4
            || stream.Length == iw * ih * 3 + 1 || stream.Length == iw * ih * 4 + 1) {
            return this.DecodeRawImage(stream);
        }
        // One byte per pixel is accepted only when the color space name equals the name from
        // PdfNamedAction.b with key 0.
        if (stream.Length == iw * ih && GetColorSpaceName() == PdfNamedAction.b("", 0)) {
            return this.DecodeRawImage(stream);
        }
        // Without a mask that is a ContentStream there is nothing left to decode, so null is
        // returned.
        if (GetMask() == null || !(GetMask() is ContentStream)) {
            return null;
        }
        var mask = new PdfImageXObject(this.ResourceOwner, GetMask());
        if (mask.GetBitsPerComponent() != 1 || mask.GetColorSpaceName() != PdfNamedAction.b("", 0)) {
            return null;
        }
        // When the mask's filter name matches that same name, the mask renders itself in fallback
        // mode and its image is returned in place of the painted one.
        if (mask.GetFilterName() == PdfNamedAction.b("", 0)) {
            mask.UseFallback = true;
            return mask.RenderImage();
        }
        // The fill defaults to opaque black and takes the first three palette entries only when
        // bitDepth is 3 and the palette has exactly six entries.
        var color = Color.FromArgb(255, 0, 0, 0);
        if (GetColorSpaceName() == PdfNamedAction.b("", 0) && this.bitDepth == 3
            && this.paletteData != null && this.paletteData.Length == 6) {
            color = Color.FromArgb(255, (int)this.paletteData[0], (int)this.paletteData[1], (int)this.paletteData[2]);
        }
        // DecodeData runs before GetDataStream, and Position is reset so the read starts at the
        // first byte wherever the stream was left.
        mask.DecodeData();
        var maskStream = mask.GetDataStream();
        maskStream.Position = 0L;
        var length = (int)maskStream.Length;
        var buf = new byte[length];
        maskStream.Read(buf, 0, length);
        // Each byte becomes eight entries, most significant bit first: 0xA0 becomes
        // 1,0,1,0,0,0,0,0.
        var bits = new byte[length * 8];
        for (var o = 0; o < length; o++) {
            var value = buf[o];
            for (var i = 7; i >= 0; i--) {
                bits[o * 8 + i] = (byte)(value & 1);
                value >>= 1;
            }
        }
        var width = (int)mask.GetWidth();
        var height = (int)mask.GetHeight();
        // rowLength comes from the total bit count divided by height, so row padding is counted: 3
        // bytes per row over 4 rows gives 96 bits and a rowLength of 24, even for a width of 20.
        var rowLength = bits.Length / height;
        var bmp = new RasterBitmap(width, height);
        for (var n = 0; n < height; n++) {
            for (var i = 0; i < width; i++) {
                var pos = n * rowLength + i;
                // Near the end of the buffer the two-bit look-ahead would run past it, so those
                // pixels are not set.
                if (pos + 2 >= bits.Length) {
                    continue;
                }
                // A pixel is filled only when it and the next two bits are all 1; any other pixel
                // becomes fully transparent white.
                if (bits[pos] == 1 && bits[pos + 1] == 1 && bits[pos + 2] == 1) {
                    bmp.SetPixel(i, n, color);
                }
                else {
                    bmp.SetPixel(i, n, Color.FromArgb(0, 255, 255, 255));
                }
            }
        }
        var image = Image.FromStream(bmp.ToStream());
        bmp.Dispose();
        return image;
    }

    private unsafe Image BuildBitmap(int width, int height, int bitsPerComponent, byte[] data, byte[] colorData, int colorSpaceType) {
        var bitmap = new Bitmap(width, height);
        var cache = new Dictionary<int, Color>();
        var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        var array = (byte*)(void*)bits.Scan0;
        var hasMask = false;
        PdfArray maskRange = null;
        // hasMask is set whenever the key exists, but a value that is not a PdfArray leaves
        // maskRange null, so no masking happens.
        if (this.resources.ContainsKey(PdfNamedAction.b("", 3))) {
            hasMask = true;
            maskRange = this.resources.GetValue(PdfNamedAction.b("", 3)) as PdfArray;
        }

        PDFColorSpace colorSpace = null;
        // Types 0 to 3 share the color space looked up by the name from key 3; type 4 builds an
        // AlternateColorSpace from the base space and function; any other value leaves colorSpace
        // null.
        switch (colorSpaceType) {
            case 0:
            case 1:
            case 2:
            case 3: {
                colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 3));
                break;
            }
            case 4: {
                colorSpace = new AlternateColorSpace(this.baseColorSpace, this.colorFunction);
                break;
            }
        }

        var index = 0;
        // buffer and bitCount reset on each row, so every row starts on a byte boundary.
        for (var h = 0; h < height; h++) {
            var buffer = 0;
            var bitCount = 0;
            for (var i = 0; i < width; i++) {
                // At most one byte is loaded per pixel. With 4 bits and byte 0xAB: buffer is 0xAB
                // and bitCount 8, sample is 0xA, the XOR leaves 0x0B and bitCount drops to 4. The
                // next pixel then takes sample 0xB with no new byte.
                if (bitCount < bitsPerComponent) {
                    buffer = (buffer << 8) | data[index++];
                    bitCount += 8;
                }
                var sample = buffer >> (bitCount - bitsPerComponent);
                buffer ^= sample << (bitCount - bitsPerComponent);
                bitCount -= bitsPerComponent;
                var color = Color.Empty;
                var masked = false;
                if (hasMask && maskRange != null) {
                    // With a two-entry range, a sample inside [min, max] inclusive is masked. Its
                    // color stays Color.Empty, whose bytes are all zero, so the pixel is fully
                    // transparent.
                    if (maskRange.Count == 2
                        && sample >= (maskRange.Get(0) as NumericPrimitive).Priority()
                        && sample <= (maskRange.Get(1) as NumericPrimitive).Priority()) {
                        masked = true;
                    }
                    else if (index <= maskRange.Count / 2
                        && sample >= (maskRange.Get((index - 1) * 2) as NumericPrimitive).Priority()
                        && sample <= (maskRange.Get((index - 1) * 2 + 1) as NumericPrimitive).Priority()) {
                        masked = true;
                    }
                }
                if (!masked) {
                    color = GetColorFromSample(colorData, colorSpace, sample, cache);
                }
                // The row offset uses Stride, the locked row length in bytes. Within a row each
                // pixel takes 4 bytes, stored in memory as B, G, R, A.
                byte* ptr = array + h * bits.Stride + i * 4;
                *(ptr + 2) = color.R;
                *(ptr + 1) = color.G;
                *(ptr + 0) = color.B;
                *(ptr + 3) = color.A;
            }
        }

        bitmap.UnlockBits(bits);
        return bitmap;
    }

    private unsafe Image BuildIndexedBitmap(PdfDictionary imageDict, int width, int height, byte[] data) {
        // For a 100x10 image, data shorter than 125 bytes (one bit per pixel) returns null unless
        // GetFilterName() returns an empty string.
        if (data.Length < width * height / 8 && GetFilterName() != "") {
            return null;
        }
        // A filter name that matches the name from key 11 also gives null.
        if (GetFilterName() == PdfNamedAction.b("", 11)) {
            return null;
        }

        // By default 0 bits are black and 1 bits white; the decode array below can change both.
        var background = Color.Black;
        var foreground = Color.White;
        PdfArray decode = null;
        if (imageDict.GetValue(PdfNamedAction.b("", 11)) != null && imageDict.GetValue(PdfNamedAction.b("", 11)) is PdfArray) {
            decode = imageDict.GetValue(PdfNamedAction.b("", 11)) as PdfArray;
        }
        if (imageDict.GetValue(PdfNamedAction.b("", 11)) != null && imageDict.GetValue(PdfNamedAction.b("", 11)) is PdfArray) {
            decode = imageDict.GetValue(PdfNamedAction.b("", 11)) as PdfArray;
        }

        // A nested [1, 0] makes 0 bits transparent white and 1 bits either the numeric entry read
        // as ARGB or black. A nested [0, 1] gives the reverse. A plain first number of 1 gives a
        // white background with black 1 bits.
        if (decode != null && decode.Count > 0) {
            var range = decode.Get(0) as PdfArray;
            if (range != null) {
                if (range.Count > 0 && range.Get(0) is NumericPrimitive) {
                    var low = (range.Get(0) as NumericPrimitive).IntValue;
                    var high = (range.Get(1) as NumericPrimitive).IntValue;
                    if (low == 1 && high == 0) {
                        background = Color.FromArgb(0, 255, 255, 255);
                        if (imageDict.GetValue(PdfNamedAction.b("", 11)) != null && imageDict.GetValue(PdfNamedAction.b("", 11)) is NumericPrimitive) {
                            foreground = Color.FromArgb((imageDict.GetValue(PdfNamedAction.b("", 11)) as NumericPrimitive).IntValue);
                        }
                        else {
                            foreground = Color.Black;
                        }
                    }
                    else if (low == 0 && high == 1) {
                        if (imageDict.GetValue(PdfNamedAction.b("", 11)) != null && imageDict.GetValue(PdfNamedAction.b("", 11)) is NumericPrimitive) {
                            background = Color.FromArgb((imageDict.GetValue(PdfNamedAction.b("", 11)) as NumericPrimitive).IntValue);
                        }
                        else {
                            background = Color.Black;
                        }
                        foreground = Color.FromArgb(0, 255, 255, 255);
                    }
                }
            }
            else if (decode.Get(0) is NumericPrimitive && (decode.Get(0) as NumericPrimitive).IntValue == 1) {
                background = Color.White;
                foreground = Color.Black;
            }
        }

        Bitmap result = null;
        var bitmap = new Bitmap(width, height);
        var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try {
            var index = 0;
            var ptr = (byte*)(void*)bits.Scan0;
            // These arrays hold R, G, B, A, and the index swap below writes them as B, G, R, A.
            var backgroundBytes = new byte[] { background.R, background.G, background.B, background.A };
            var foregroundBytes = new byte[] { foreground.R, foreground.G, foreground.B, foreground.A };
            for (var row = 0; row < height; row++) {
                // Columns usually advance 8 per byte. Step becomes 4 when the last filter matches
                // key 11 and bits per component is 2; each byte still writes up to eight pixels
                // from its column.
                var step = 8;
                if (this.FilterNames.Length >= 1
                    && this.FilterNames[this.FilterNames.Length - 1] == PdfNamedAction.b("", 11)
                    && GetBitsPerComponent() == 2) {
                    step = 4;
                }
                for (var col = 0; col < width; col += step) {
                    // Once the data runs out, the remaining pixels in the row are left unwritten.
                    if (index > data.Length - 1) {
                        continue;
                    }
                    var value = data[index++];
                    for (var shift = 0; shift < 8; shift++) {
                        if (col + shift >= width) {
                            continue;
                        }
                        // shift 0 reads bit 7, so the leftmost pixel comes from the most
                        // significant bit.
                        var pixel = ((value >> 7 - shift) & 1) == 0 ? backgroundBytes : foregroundBytes;
                        var target = ptr + row * bits.Stride + (col + shift) * 4;
                        *(target + 2) = pixel[0];
                        *(target + 1) = pixel[1];
                        *(target + 0) = pixel[2];
                        *(target + 3) = pixel[3];
                    }
                }
            }
            result = bitmap;
            bitmap.UnlockBits(bits);
        }
        catch (Exception) {
            bitmap.UnlockBits(bits);
            bitmap.Dispose();
            result = new Bitmap((int)GetWidth(), (int)GetHeight(), PixelFormat.Format1bppIndexed);
            var bitmapdata = result.LockBits(new Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try {
                var capacity = (long)bitmapdata.Stride * bitmapdata.Height;
                var count = (int)Math.Max(0L, Math.Min((long)data.Length, capacity));
                Marshal.Copy(data, 0, bitmapdata.Scan0, count);
            }
            finally {
                result.UnlockBits(bitmapdata);
            }
            // Image.Palette returns a copy, so entry 0 (background) and entry 1 (foreground) are
            // set on it and then assigned back.
            var colorpalette = result.Palette;
            colorpalette.Entries[0] = background;
            colorpalette.Entries[1] = foreground;
            result.Palette = colorpalette;
        }

        // isDecoded is set on both the direct path and the fallback path.
        this.isDecoded = true;
        return result;
    }
}
