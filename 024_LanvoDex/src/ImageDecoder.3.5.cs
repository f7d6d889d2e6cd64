/*
 * Turns a PDF image stream into a System.Drawing Image by trying one decoder after another until
 * one returns a result. LoadImage first tries DecodeMask for one-component or transparent images,
 * then DecodeStream, then format-specific readers inside a try block. It then post-processes the
 * result by downscaling, applying a mask from the image object, or swapping a palette, and falls
 * back to raw decoding when nothing worked. DecodeStream handles stream lengths that match raw
 * three- or four-byte pixels, and builds a colour-keyed canvas from a one-component image object.
 * The input stream is rewound before each reader, because earlier attempts may have consumed it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
    {
    private Image LoadImage(Stream A_0)
      {
      Image image = null;
      // The mask route runs only for a single colour component with no image object, or when
      // HasTransparency() is true. It gets the whole stream as a byte array, with ImageDpi() and
      // Scale() passed as the dimensions.
      if ((ColorComponents() == 1 && GetImageObject() == null) || HasTransparency())
        {
        byte[] data = new byte[A_0.Length];
        A_0.Read(data, 0, data.Length);
        Image maskedImage = DecodeMask(ancz, (int)ImageDpi(), (int)Scale(), data);
        if (maskedImage != null)
          {
          return maskedImage;
          }
        }
      // Rewinding is required here, because the mask attempt above may have read the stream to its
      // end.
      A_0.Position = 0;
      image = DecodeStream(A_0);
      if (image != null)
        {
        return image;
        }
      try
        {
        // Four-component images whose resource key contains the given name bypass GDI+ and are
        // decoded by RawImageDecoder, which takes its dimensions from GetFloatEntry() and
        // ReadNumber().
        if (ColorComponents() == 4 && ResolveResourceKey().IndexOf(
          LanvoDex.Actions.PdfNamedAction.b("", 2)) >= 0)
          {
          RawImageDecoder rawDecoder = new RawImageDecoder(A_0,
            (int)GetFloatEntry(), (int)ReadNumber());
          image = rawDecoder.ToImage();
          }
        else if (FilterNames().Length > 0)
          {
          // Only the last filter in the chain decides whether GDI+ may parse the bytes directly;
          // Image.FromStream runs with validation enabled.
          string lastFilter = FilterNames()[FilterNames().Length - 1];
          if (!lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2))
            && !lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
            image = Image.FromStream(A_0, true);
            }
          }
        // Outside HighQuality mode, large decoded images are shrunk. For example, 4000×4000 pixels
        // at 4 bytes per pixel gives 64,000,000, which exceeds 52,428,800, so a thumbnail is built
        // at ComputeScaleFactor's ratio of both sides.
        if (ImageQuality() != LanvoDex.General.Render.ImageQualityMode.HighQuality
          && image != null)
          {
          double bytesPerPixel = GetBytesPerPixel(image.PixelFormat);
          if (image.Width * image.Height * bytesPerPixel > 52428800)
            {
            double scale = ComputeScaleFactor(image, bytesPerPixel);
            image = image.GetThumbnailImage((int)(image.Width * scale),
              (int)(image.Height * scale), null, IntPtr.Zero);
            }
          }
        // When the image object is a PdfStream, a second ImageDecoder decodes it as a mask, and
        // the decode array is read from that stream. It is then applied to image through
        // BitmapFactory.ApplyMask.
        if (GetImageObject() != null && GetImageObject() is PdfStream)
          {
          ImageDecoder maskDecoder = new ImageDecoder(ancv, GetImageObject());
          byte[] decode = BitmapFactory.ReadDecodeArray(
            (GetImageObject() as PdfStream).GetItem(
            LanvoDex.Actions.PdfNamedAction.b("", 2)));
          string[] maskFilters = maskDecoder.FilterNames();
          // The mask is decoded one of three ways. ReadImage is used unless the mask has exactly
          // one filter containing the name. Resampling to the image's size is used when the mask's
          // ImageDpi()/Scale() differ from the image's width and height. DecodeGrayImage is used
          // otherwise.
          if (maskFilters.Length != 1 || maskFilters[0].IndexOf(
            LanvoDex.Actions.PdfNamedAction.b("", 2)) < 0)
            {
            return BitmapFactory.ApplyMask(image as Bitmap,
              maskDecoder.ReadImage(maskDecoder.DecodeImage(), true), decode);
            }
          if (image.Width != maskDecoder.ImageDpi() || image.Height != maskDecoder.Scale())
            {
            return BitmapFactory.ApplyMask(image as Bitmap,
              maskDecoder.DecodeImage(CreateColorSpace(ResolveResourceKey()),
              maskDecoder.DecodeImage(), image.Width, image.Height, true), decode);
            }
          return BitmapFactory.ApplyMask(image as Bitmap,
            maskDecoder.DecodeGrayImage(maskDecoder.DecodeImage(), true), decode);
          }
        // For one-component bitmaps whose dictionary has the given entry, and with andr false, a
        // decode array starting with 1 flips the first two palette entries. Entry 0 becomes white
        // and entry 1 black.
        if (ColorComponents() == 1
          && ancz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2))
          && image != null && image is Bitmap && !andr)
          {
          PdfArray decodeArray = ancz.GetItem(
            LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
          if (decodeArray != null && decodeArray.Count() > 0
            && (decodeArray.GetItem(0) as PdfNumber).IntValue() == 1)
            {
            // The palette is changed on a copy and then assigned back, because edits to
            // Image.Palette entries take effect only on reassignment.
            ColorPalette palette = image.Palette;
            palette.Entries[0] = Color.White;
            palette.Entries[1] = Color.Black;
            image.Palette = palette;
            }
          }
        }
      catch (Exception)
        {
        }
      // This fallback applies only when nothing has decoded yet and the resource key equals the
      // given name. A filter name of "" is handled like the two named filters.
      if (ResolveResourceKey() == LanvoDex.Actions.PdfNamedAction.b("", 2) && image == null)
        {
        string filterName = FilterName();
        if (filterName != null)
          {
          if (filterName == LanvoDex.Actions.PdfNamedAction.b("", 2)
            || filterName == LanvoDex.Actions.PdfNamedAction.b("", 2)
            || filterName == "")
            {
            A_0.Position = 0;
            image = BitmapFactory.CreateImage(ReadImage(A_0, false).ToStream());
            }
          else if (filterName == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
            // This branch loads optional global data and the page data into an ExecutionContext,
            // then renders page 0 into a 1-bit indexed bitmap.
            MemoryStream imageStream = ImageStream();
            ExecutionContext context = new ExecutionContext();
            MemoryStream globals = new MemoryStream();
            if (ancz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
              {
              PdfDictionary parameters = ancz.GetItem(
                LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
              // The parameters may be a dictionary or an array. In the array case, the first
              // element is used as the dictionary, and the globals stream may itself be filtered.
              if (parameters == null)
                {
                string globalsFilter = "";
                PdfArray parameterArray = ancz.GetItem(
                  LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
                parameters = parameterArray.GetItem(0) as PdfDictionary;
                if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                  {
                  PdfDictionary globalsDictionary = (parameters.GetItem(
                    LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).Resolve()
                    as PdfDictionary;
                  if (globalsDictionary != null && globalsDictionary.ContainsKey(
                    LanvoDex.Actions.PdfNamedAction.b("", 2)))
                    {
                    globalsFilter = (globalsDictionary.GetItem(
                      LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfName).GetValue().ToString();
                    }
                  globals = ((parameters.GetItem(
                    LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).Resolve()
                    as PdfStream).GetData();
                  if (globalsFilter == LanvoDex.Actions.PdfNamedAction.b("", 2))
                    {
                    // The first two bytes are skipped before inflating, since DeflateStream reads
                    // raw deflate data without the two-byte zlib header. Data is inflated in
                    // 4096-byte chunks into a new stream.
                    globals.Position = 0;
                    globals.ReadByte();
                    globals.ReadByte();
                    DeflateStream inflater = new DeflateStream(globals,
                      CompressionMode.Decompress, true);
                    byte[] buffer = new byte[4096];
                    MemoryStream inflated = new MemoryStream();
                    int count;
                    while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                      {
                      inflated.Write(buffer, 0, count);
                      }
                    globals = inflated;
                    }
                  }
                }
              else if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                globals = ((parameters.GetItem(
                  LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).Resolve()
                  as PdfStream).GetData();
                }
              if (globals.Length > 0)
                {
                // Capacity is cut to Length, so that GetBuffer returns exactly the data bytes and
                // no trailing slack.
                globals.Capacity = (int)globals.Length;
                context.LoadGlobals(globals.GetBuffer());
                }
              }
            context.LoadData(imageStream.GetBuffer());
            CodecFrame frame = context.GetPage(0);
            byte[] pixels = frame.GetPixelData(true);
            Bitmap bitmap = new Bitmap((int)ImageDpi(), (int)Scale(),
              PixelFormat.Format1bppIndexed);
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0,
              (int)ImageDpi(), (int)Scale()), ImageLockMode.ReadWrite,
              bitmap.PixelFormat);
            // For a 1-bit format, bytesPerPixel is 0, so the row length comes from bits rounded
            // up. A width of 10 gives 10×1/8 = 1, and the remainder is non-zero, so rowLength
            // becomes 2 bytes.
            int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
            int bytesPerPixel = bitsPerPixel / 8;
            int rowLength = bytesPerPixel * (int)ImageDpi();
            if (bytesPerPixel == 3)
              {
              rowLength = bytesPerPixel * (int)ImageDpi();
              }
            else if (bytesPerPixel == 0)
              {
              rowLength = (int)ImageDpi() * bitsPerPixel / 8;
              if ((int)ImageDpi() * bitsPerPixel % 8 != 0)
                {
                rowLength++;
                }
              }
            else if (bytesPerPixel == 1)
              {
              rowLength = bitmap.Width;
              }
            int offset = 0;
            long scanLine = bitmapData.Scan0.ToInt64();
            // Each row copies at most rowLength bytes, at most Stride bytes, and at most what
            // remains of pixels. The source advances by rowLength and the destination by Stride,
            // because bitmap rows are padded. The loop stops early when the pixel data runs out.
            for (int row = 0; row < Scale(); row++)
              {
              int copyLength = Math.Min(Math.Min(rowLength, bitmapData.Stride),
                pixels.Length - offset);
              if (copyLength <= 0)
                {
                break;
                }
              Marshal.Copy(pixels, offset, new IntPtr(scanLine), copyLength);
              offset += rowLength;
              scanLine += bitmapData.Stride;
              }
            bitmap.UnlockBits(bitmapData);
            // The rendered bitmap is re-encoded as JPEG and stored through ImageStream(...),
            // rewound to 0; image itself stays null on this path.
            MemoryStream jpegStream = new MemoryStream();
            bitmap.Save(jpegStream, ImageFormat.Jpeg);
            jpegStream.Position = 0;
            ImageStream(jpegStream);
            ImageStream().Position = 0;
            }
          }
        // Another ReadImage attempt runs when andb has more than one entry and its last entry
        // matches the name.
        if (image == null && andb.Length > 1
          && andb[andb.Length - 1] == LanvoDex.Actions.PdfNamedAction.b("", 2))
          {
          A_0.Position = 0;
          image = BitmapFactory.CreateImage(ReadImage(A_0, false).ToStream());
          }
        if (image != null)
          {
          return image;
          }
        }
      // This is the final fallback: DecodeRawStream is tried when the resource key matches, image
      // is still null, and the filter name is the given one or "".
      if (ResolveResourceKey() == LanvoDex.Actions.PdfNamedAction.b("", 2) && image == null)
        {
        string filterName = FilterName();
        if (filterName != null
          && (filterName == LanvoDex.Actions.PdfNamedAction.b("", 2) || filterName == ""))
          {
          image = DecodeRawStream(A_0);
          }
        }
      return image;
      }
    private Image DecodeStream(Stream A_0)
      {
      // ImageDpi() and Scale() serve as width and height. A 10×20 image whose stream is 600, 800
      // or 601 bytes long is treated as raw pixel data.
      int width = (int)ImageDpi();
      int height = (int)Scale();
      if (A_0.Length == width * height * 3 || A_0.Length == width * height * 4
        || A_0.Length == width * height * 3 + 1)
        {
        return DecodeRawStream(A_0);
        }
      if (GetImageObject() == null || !(GetImageObject() is PdfStream))
        {
        return null;
        }
      ImageDecoder maskDecoder = new ImageDecoder(ancv, GetImageObject());
      // The method returns null unless the image object decodes with exactly one component and its
      // resource key equals the name.
      if (maskDecoder.ColorComponents() != 1
        || !(maskDecoder.ResolveResourceKey() == LanvoDex.Actions.PdfNamedAction.b("", 4)))
        {
        return null;
        }
      // When the mask's filter matches, the mask decoder itself produces the image, with andr set
      // to true first.
      if (maskDecoder.FilterName() == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
        maskDecoder.andr = true;
        return maskDecoder.ToImage();
        }
      // The mask colour defaults to opaque black. It takes the first three values of andg only
      // when the key matches, andi is 3 and andg holds six entries.
      Color maskColor = Color.FromArgb(255, 0, 0, 0);
      if (ResolveResourceKey() == LanvoDex.Actions.PdfNamedAction.b("", 4)
        && andi == 3 && andg != null && andg.Length == 6)
        {
        maskColor = Color.FromArgb(255, (int)andg[0], (int)andg[1], (int)andg[2]);
        }
      maskDecoder.FilterNames();
      Stream maskStream = maskDecoder.DecodeImage();
      maskStream.Position = 0;
      int length = (int)maskStream.Length;
      byte[] data = new byte[length];
      maskStream.Read(data, 0, length);
      byte[] bits = new byte[length * 8];
      // Bytes are unpacked most significant bit first. Byte 0xA0 yields bits 1,0,1,0,0,0,0,0 at
      // positions index*8 through index*8+7.
      for (int index = 0; index < length; index++)
        {
        byte value = data[index];
        for (int bit = 7; bit >= 0; bit--)
          {
          bits[index * 8 + bit] = (byte)(value & 1);
          value >>= 1;
          }
        }
      int maskWidth = (int)maskDecoder.ImageDpi();
      int maskHeight = (int)maskDecoder.Scale();
      // Row length is measured in unpacked bits, so padding bits at the end of each row are
      // stepped over. For example, 4 rows of 2 bytes give 64 bits, so rowLength is 16 for a
      // 10-pixel width.
      int rowLength = bits.Length / maskHeight;
      PixelCanvas canvas = new PixelCanvas(maskWidth, maskHeight);
      for (int y = 0; y < maskHeight; y++)
        {
        for (int x = 0; x < maskWidth; x++)
          {
          int position = y * rowLength + x;
          // Positions whose next two bits would fall past the end are left unset rather than read
          // out of range.
          if (position + 2 >= bits.Length)
            {
            continue;
            }
          // A pixel takes the mask colour only when it and the next two bits are all 1; otherwise
          // it becomes fully transparent white.
          if (bits[position] == 1 && bits[position + 1] == 1 && bits[position + 2] == 1)
            {
            canvas.SetPixel(x, y, maskColor);
            }
          else
            {
            canvas.SetPixel(x, y, Color.FromArgb(0, 255, 255, 255));
            }
          }
        }
      // The canvas is encoded to a stream and loaded as an Image before Release is called on it.
      Image result = Image.FromStream(canvas.ToStream());
      canvas.Release();
      return result;
      }
    }
