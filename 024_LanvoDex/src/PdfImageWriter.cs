/*
 * Turns an image source into a PDF image stream. PdfImageWriter first writes the stream's
 * dictionary entries in WriteContent2, where it may also create a palette stream and a soft mask
 * object, then writes pixel data in WriteTo. WriteTo encodes the pixels as JPEG through GDI+ or as
 * raw bytes, and then writes whichever palette and mask streams exist. DecodedImageRenderer
 * prefers an image embedded in metafile escape data over its base rendering. DashPattern2 turns
 * its segment list into a custom pen dash array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class PdfImageWriter : XObjectStreamWriter
    {
        private ImageSource image;
        /// <summary>
        /// When true, the image is written as a mask: the mask bytes from lby(), 8 bits per
        /// component, the Default color space, and never JPEG.
        /// </summary>
        private bool isMask;
        /// <summary>
        /// Set in WriteContent2 and written by WriteTo after this stream, so it is null unless
        /// WriteContent2 has already run.
        /// </summary>
        private ImageXObject mask;
        /// <summary>
        /// Filled by BuildPalette only when the color space is Extended.
        /// </summary>
        private ContentStreamWriter palette;

        internal PdfImageWriter(Document4 document, ImageSource image)
            : this(document, image, false)
        {
        }

internal PdfImageWriter(Document4 document, ImageSource image, bool isMask)
   : base(document)
{
   this.image = image;
   this.isMask = isMask;
}

internal override void WriteContent2(ContentWriter writer)
        {
            writer.acsn(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
            writer.acsn(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
            // Both size entries come from the image, and the mask created below reuses them so its
            // dimensions match this image.
            writer.acsm(LanvoDex.Actions.PdfNamedAction.b("", 4), this.image.__n4b227777d4dd1fc61c6f884f());
            writer.acsm(LanvoDex.Actions.PdfNamedAction.b("", 4), this.image.__nd4735e3a265e16eee03f5971());
            this.WriteColorSpace(writer);
            writer.acsm(LanvoDex.Actions.PdfNamedAction.b("", 4), this.GetBitsPerComponent());
            // When this returns true, a second ImageXObject is created from the mask bytes, and
            // only its reference is written here.
            if (this.image.__n5feceb66ffc86f38d952786c())
            {
                this.mask = new ImageXObject(this.ntb, this.image.lby(), this.image.__n4b227777d4dd1fc61c6f884f(), this.image.__nd4735e3a265e16eee03f5971());
                writer.acsn(LanvoDex.Actions.PdfNamedAction.b("", 4), this.mask.ntf());
            }
        }

        public override void WriteTo(ContentWriter writer)
        {
            // The JPEG path writes straight to the base stream, while the raw path copies the mask
            // bytes or the pixel bytes according to isMask.
            if (this.UseJpegEncoding())
            {
                this.WriteJpegData();
            }
            else
            {
                byte[] bytes;
                if (this.isMask)
                {
                    bytes = this.image.lby();
                }
                else
                {
                    bytes = this.image.lbx();
                }
                this.WriteBytes(bytes, 0, bytes.Length);
            }
            // The palette and mask come after this stream's own content, so they are written as
            // separate objects.
            base.WriteContent(writer);
            if (this.palette != null)
            {
                this.palette.WriteTo(writer);
            }
            if (this.mask != null)
            {
                this.mask.WriteTo(writer);
            }
        }

private void WriteColorSpace(ContentWriter writer)
{
    LabelPair colorSpace = this.GetColorSpace();
   // Any color space other than Extended needs only its key, and it returns early.
   if (colorSpace != LabelPair.Extended())
      {   
       writer.acsn(LanvoDex.Actions.PdfNamedAction.b("", 11), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), colorSpace.Key()));
       return;
        }
        else
        {
   this.BuildPalette(); 
      // The count argument is the highest palette index: a 256-colour palette gives 255. The
      // palette must be built first, because its reference is read here.
      writer.acsn(LanvoDex.Actions.PdfNamedAction.b("", 11), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), (object) colorSpace.Key(), (object) (this.image.lbz().Length - 1), (object) this.palette.ntf()));
   }
}

/// <summary>
/// The quality is passed through GDI+'s Quality encoder parameter as a long, for example 75 becomes
/// 75L. GDI+ expects it in the range 0 to 100.
/// </summary>
public static void SaveAsJpeg(System.Drawing.Image img, Stream s, int qual)
{ 
   ImageCodecInfo encoderInfo = GetEncoderInfo(ImageFormat.Jpeg);
   EncoderParameters encParams = new EncoderParameters(1);
   encParams.Param[0] = new EncoderParameter(Encoder.Quality, (long) qual);
   img.Save(s, encoderInfo, encParams);
}

private static ImageCodecInfo GetEncoderInfo(ImageFormat format)
{
   ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
   int j = 0;
   // Scans the installed encoders in order and returns the first whose FormatID matches the
   // format's Guid. If none matches, it throws ArgumentException.
   while (true)
   {
      if (j >= encoders.Length)
      {
         throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18) + format + LanvoDex.Actions.PdfNamedAction.b("", 18));
      }
      if (encoders[j].FormatID == format.Guid)
      {
         break;
      }
      j++;
   }
   return encoders[j];
}

        
        private void WriteJpegData()
        {
            // The image is encoded only when the configured compression equals Jpeg; any other
            // value throws. The quality comes from the same settings object.
            var type = ntb.ashn().anxc();
            if (type == PdfImageCompressionCore.Jpeg)
            {
            SaveAsJpeg(this.image.__n6b86b273ff34fce19d6b804e(), BaseStream(), ntb.ashn().anxd()); 
            }
            else
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 12));  
            }
        }

        private void BuildPalette()
        {
            this.palette = new ContentStreamWriter(this.ntb);
            // Writes three bytes per entry, red then green then blue, and drops alpha. A 256-entry
            // palette becomes 768 bytes.
            for (int i = 0; i < this.image.lbz().Length; i++)
            {
                this.palette.WriteByte(this.image.lbz()[i].R);
                this.palette.WriteByte(this.image.lbz()[i].G);
                this.palette.WriteByte(this.image.lbz()[i].B);
            }
        }

/// <summary>
/// Writes an operator, both size values, the color space label and the bit depth. It then writes
/// the lbx() bytes between two raw tokens and closes with an operator.
/// </summary>
internal static void WritePalette(ContentStreamWriter writer, ImageSource source)
{
   writer.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", 5));
   writer.WriteRawWithArg(LanvoDex.Actions.PdfNamedAction.b("", 5), (object) source.__n4b227777d4dd1fc61c6f884f());
   writer.WriteRawWithArg(LanvoDex.Actions.PdfNamedAction.b("", 5), (object) source.__nd4735e3a265e16eee03f5971());
         writer.WriteRawWithArg(LanvoDex.Actions.PdfNamedAction.b("", 5), (object) source.__nef2d127de37b942baad06145().Label());
         writer.WriteOperands(LanvoDex.Actions.PdfNamedAction.b("", 5), (object) source.__n4e07408562bedb8b60ce05c1());
   writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 5));
   writer.WriteBytes(source.lbx(), 0, source.lbx().Length);
   writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 5));
   writer.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", 5));
}

        private LabelPair GetColorSpace()
        {
            // The order of checks matters: a mask returns Default before the filter is examined,
            // and CCITT output is chosen before JPEG.
            if (this.isMask)
            {
                return LabelPair.Default();
            }
            if (this.ntb.ashn().anxi() == PdfFilterType.CCITTFaxDecode)
            {
                return LabelPair.Default();
            }
            if (this.UseJpegEncoding())
            {
                return LabelPair.Compact();
            }
            return this.image.__nef2d127de37b942baad06145();
        }

        private int GetBitsPerComponent()
        {
            // The same order as GetColorSpace: masks are always 8 bits, CCITT output is 1 bit, and
            // everything else takes the image's own depth.
            if (this.isMask)
            {
                return 8;
            }
            if (this.ntb.ashn().anxi() == PdfFilterType.CCITTFaxDecode)
            {
                return 1;
            }
            return this.image.__n4e07408562bedb8b60ce05c1();
        }

        override protected bool IsEnabled()
        {
            return true;
        }

        private bool UseJpegEncoding()
        {
            // JPEG is used only for non-mask images when the anxg setting is on and a
            // System.Drawing image exists, because SaveAsJpeg needs that image.
            return (!this.isMask && this.ntb.ashn().anxg() && !(image.__n6b86b273ff34fce19d6b804e() == null)); 
        }
    }

internal class DecodedImageRenderer : ImageRendererBase
{
    public DecodedImageRenderer(ByteArrayStream stream, LayoutOptions options) : base(stream, options)
    {
    }

    public override VisualElement RenderImage(System.Drawing.SizeF size, LayoutSettings settings)
    {
        // When anzi() is set and escape data can be read from the source, a renderer is created
        // for those bytes and used instead. If the data is null, the base rendering is used.
        if (settings.anzi())
        {
            MetafileEscapeReader reader = new MetafileEscapeReader(leg());
            byte[] data = reader.GetData();
            if (data != null)
            {
                ImageRendererBase renderer = ImageRendererBase.leh(data, lee);
                return renderer.leg(size, settings);
            }
        }
        return base.leg(size, settings);
    }

    protected override VisualElement RenderFallback(System.Drawing.SizeF size, LayoutSettings settings)
    {
        // Lays out the source bytes through ImageLayoutRenderer, using the anzj() value from the
        // settings.
        ImageLayoutRenderer renderer = new ImageLayoutRenderer(leg(), lee);
        return renderer.lck(size, settings.anzj());
    }
}

internal class DashPattern2 : StrokeStyleBase
{
        /// <summary>
        /// Created on first access, so a null from SetDashSegments becomes an empty list the next
        /// time the segments are read.
        /// </summary>
        private System.Collections.ArrayList segments;

[System.Runtime.CompilerServices.SpecialName]
public System.Collections.ArrayList GetDashSegments()
        {
            if (segments == null)
            {
                segments = new System.Collections.ArrayList();
            }
            return segments;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetDashSegments(System.Collections.ArrayList value)
        {
            segments = value;
        }
        
        public override void ApplyTo(PenStyle pen)
        {

         // The array holds two floats per segment, in order aabx then aaby. For example, two
         // segments give [s0.aabx, s0.aaby, s1.aabx, s1.aaby].
         float[] array = new float[this.GetDashSegments().Count * 2];
         for (int i = 0; i < this.GetDashSegments().Count; i++)
         {
            var value = (DashSegment) this.GetDashSegments()[i]; 
            array[i * 2] = (float) value.aabx().aifa();
            array[i * 2 + 1] = (float) value.aaby().aifa();
         }
         // The style is set to Custom before the pattern array is applied.
         pen.DashType(DashStyle.Custom);
            pen.DashPattern(array);
        }
        
        public override StrokeStyleBase Clone()
        {
         var value = new DashPattern2(); 
         // The new list starts with the current count as its capacity, and each segment's aabz()
         // result is added to it in the same order.
         value.SetDashSegments(new System.Collections.ArrayList(this.GetDashSegments().Count));
         for (int i = 0; i < this.GetDashSegments().Count; i++)
         {
            value.GetDashSegments().Add(((DashSegment) this.GetDashSegments()[i]).aabz());
         }
         return value;
        }
    }
