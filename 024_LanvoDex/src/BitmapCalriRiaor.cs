/*
 * Turns a System.Drawing bitmap into separate byte arrays of pixel data, alpha values and palette
 * entries. The constructor first redraws any bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp
 * RGB. It then caches the resulting pixel format in tyg and only after that extracts, because the
 * extraction methods read tyg. Both extraction paths take their source bytes from
 * ExtractBmpPixels, which saves the bitmap as a BMP in memory and returns its rows top-down. RGB
 * data goes into kph and alpha into kpi, and tyh is set once any pixel's alpha is below 255.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapCalriRiaor : ImageSource
{
	private BitmapCalriRiaor(){}

	/// <summary>
	/// NormalizePixelFormat may replace the bitmap, so after construction tyf can be a different
	/// object from the argument.
	/// </summary>
	internal BitmapCalriRiaor(Bitmap bitmap){tyf=bitmap;NormalizePixelFormat();ExtractData();}

    private void  NormalizePixelFormat()
    {
        Bitmap bmpIn;
        Graphics gIn;

        // A bitmap in any other format is drawn at the origin onto a new bitmap from
        // BitmapFactory.ieo with the same width and height, and tyf is switched to that copy.
        if(tyf.PixelFormat!=PixelFormat.Format32bppArgb
            && 
            tyf.PixelFormat!=PixelFormat.Format24bppRgb
            &&
            tyf.PixelFormat!=PixelFormat.Format32bppRgb)
        {
            bmpIn=BitmapFactory.ieo(tyf.Width,tyf.Height);
            using(gIn=Graphics.FromImage(bmpIn))
            {
                gIn.DrawImage(tyf,0,0);
                tyf=bmpIn;
            }
        }

        // This is read after any switch, so tyg matches the bitmap that is actually extracted.
        tyg=tyf.PixelFormat;
       
    }

    private void  ExtractData()
    {
        if(IsIndexedFormat())
        {
            ExtractIndexedData();
        }
        else
        {
            ExtractRgbData();
        }        
    }

    /// <summary>
    /// Of the BMP header, only the pixel-data offset at byte 10 and the file size are used; the
    /// other fields are read just to move the reader forward.
    /// </summary>
    internal static void  ExtractBmpPixels(Bitmap bitmap,out byte[] pixels,out int stride)
    {
        MemoryStream stream=new MemoryStream();
        bitmap.Save(stream,ImageFormat.Bmp);
        stream.Position=0;
        BinaryReader reader=new BinaryReader(stream);
        reader.ReadBytes(2);
        int filesize=reader.ReadInt32();
        reader.ReadBytes(4);
        int bits=reader.ReadInt32();
        int biSize=reader.ReadInt32();
        int width=reader.ReadInt32();
        int height=reader.ReadInt32();
        int planes=reader.ReadInt16();
        int bitCount=reader.ReadInt16();
        int compr=reader.ReadInt32();
        int imgSize=reader.ReadInt32();
        int XPelsPerMeter =reader.ReadInt32();                      
        int YPelsPerMeter =reader.ReadInt32();
        int clrUsed =reader.ReadInt32();
        int clrImp =reader.ReadInt32();
        stream.Position=bits;
        // Row length comes from the data size with padding included. A 3-pixel 24bpp row holds 9
        // bytes but is stored as 12, so with height 2 and 24 bytes of data the stride is 12.
        pixels=new byte[filesize-bits];
        stride=pixels.Length/bitmap.Height;
        // BMP stores the bottom row first, so the first row read is written to the last slot,
        // which leaves the rows in top-down order.
        for(int y=bitmap.Height-1;y>=0;y--)
        {
            stream.Read(pixels, y * stride, stride);
        }
        stream.Close();
        stream =null;
    }

    private void ExtractRgbData()
    {
        // kph always gets three bytes per pixel. kpi has a size only when the format has alpha,
        // and kpj stays empty because there is no palette.
        int memorySize=tyf.Width*tyf.Height*3;
        kph=new byte[memorySize];
        int alphaSize=0;
        if(HasAlphaChannel())
        {
            alphaSize=tyf.Width*tyf.Height;
        }
        kpi=new byte[alphaSize];
        kpj=new Color[0];
        byte[] raw=new byte[0];
        int stride=0;

        ExtractBmpPixels(tyf,out raw,out stride);

        int index=0;
        if(stride<0)
        {
            index=kph.Length-tyf.Width*3;
        }
        int alphaIndex=0;
        if(stride<0)
        {
            alphaIndex=kpi.Length-tyf.Width;
        }
        int rawIndex=0;
        for(int y=0;y<tyf.Height;y++)
        {
            int rowStart=rawIndex;
            for(int x=0;x<tyf.Width;x++)
            {
                // Source bytes come in blue, green, red order and are written back reversed to
                // give RGB.
                kph[index+2]=raw[rawIndex++];
                kph[index+1]=raw[rawIndex++];
                kph[index]=raw[rawIndex++];
                index+=3;

                // The fourth byte of 32bpp RGB holds no alpha and is skipped; for alpha formats
                // that byte is kept in kpi instead.
                if(tyf.PixelFormat==PixelFormat.Format32bppRgb)
                {
                    rawIndex++;
                }
                else if(HasAlphaChannel())
                {
                    byte alpha=raw[rawIndex++];
                    if(alpha<255)
                    {
                        tyh=true;
                    }
                    kpi[alphaIndex++]=alpha;
                }
            }
            if(stride<0)
            {
                rawIndex-=tyf.Width*3*2;
            }
            else
            {
                // Restarting at the row start plus stride skips the row padding, for example 3
                // padding bytes after 9 data bytes when the stride is 12.
                rawIndex=rowStart+stride;
            }
        }  
    }
    
    private void ExtractIndexedData()
    {           
        // Bytes per packed row, rounded up: a width of 10 at 1 bit gives ceil(1.25) = 2.
        int stride=(int)Math.Ceiling((float)tyf.Width*(float)GetBitsPerComponent()/8f);
        int imageSize=stride*tyf.Height;
        kph=new byte[imageSize];
        int index=0;
        int tempIndex=0;
        int memorySize=0;
        if(HasAlphaChannel())
        {
            memorySize=tyf.Width*tyf.Height;
        }
        kpi=new byte[memorySize];
        kpj=tyf.Palette.Entries;  
        int abc=0;
        byte[] raw=new byte[0];
        ExtractBmpPixels(tyf,out raw,out abc);   

        // This is the padding between the packed row and the BMP row. For width 10 at 1 bit the
        // BMP row is 4 bytes, so 2 bytes are skipped on each row.
        int extraStride=abc-stride;
        if(!HasAlphaChannel())
        {
            // Without palette alpha, only the packed index bytes are copied.
            for(int i=0;i<tyf.Height;i++)
            {
                for(int ii=0;ii<stride;ii++)
                {
                    kph[index++]=raw[tempIndex++];
                }
                tempIndex+=Convert.ToInt32(extraStride); 
            }
            return;
        }

        int alphaIndex=0;
        int bits=GetBitsPerComponent();
        // mask isolates one index, so 4 bits gives 0x0F.
        int mask=(1<<bits)-1;
        for(int i=0;i<tyf.Height;i++)
        {
            int column=0;
            for(int ii=0;ii<stride;ii++)
            {
                kph[index]=raw[tempIndex++];
                // Indices are read high bits first. The column check stops at the image width, so
                // padding bits in a row's last byte add no alpha entry.
                for(int shift=8-bits;shift>=0&&column<tyf.Width;shift-=bits)
                {
                    // Each index looks up its palette color, and that color's alpha goes into kpi,
                    // one byte per pixel.
                    Color entry=kpj[(kph[index]>>shift)&mask];
                    kpi[alphaIndex++]=entry.A;
                    if(entry.A<255)
                    {
                        tyh=true;
                    }
                    column++;
                }
                index++;
            }
            tempIndex+=Convert.ToInt32(extraStride); 
        }
    }

    internal override System.Drawing.Image GetImage()
    {
        return tyf;
    }

    internal override int GetWidth()
    {
        return tyf.Width;
    }

    internal override int GetHeight()
    {
        return tyf.Height;
    }
       
    /// <summary>
    /// Returns the bits per color channel for the cached format. The 48 and 64 bit formats give 16,
    /// and any format not listed throws.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        PixelFormat pw=tyg;
        switch(pw)
        {
            case PixelFormat.Format32bppPArgb:
                return 8;

            case PixelFormat.Format1bppIndexed:
                return 1;

            case PixelFormat.Format4bppIndexed:
                return 4;

            case PixelFormat.Format32bppArgb:
                return 8;

            case PixelFormat.Format64bppPArgb:
                return 16;

            case PixelFormat.Format64bppArgb:
                return 16;

            case PixelFormat.Format24bppRgb:
                return 8;

            case PixelFormat.Format8bppIndexed:
                return 8;

            case PixelFormat.Format48bppRgb:
                return 16;

            case PixelFormat.Format32bppRgb:
                return 8;
        }
        throw new Exception();
    }

    internal override ColorModel GetColorModel()
    {
        // Picks one of two color models depending on whether the cached format is indexed.
        if(IsIndexedFormat())
        {
            return ColorModel.xqh();
        }
        else
        {
            return ColorModel.xqf();
        } 
    }

    internal override bool IsConverted()
    {
        // tyh is set by extraction as soon as any alpha value below 255 is seen.
        return tyh;
    }

    internal override bool NeedsConversion()
    {
        // Returns true only for images under 4096 raw bytes that have no alpha below 255. For
        // example, 30x30 at 24bpp is 2700 bytes.
        if(GetRawByteCount()<0x1000)
        {
            return !tyh;
        }
        else
        {
            return false;
        }
    }    

    internal bool HasAlphaChannel()
    {
        if(System.Drawing.Image.IsAlphaPixelFormat(tyg))
        {
            return true;
        }
        else if(IsIndexedFormat())
        {
            // Bit 0x1 of the palette flags marks a palette that carries alpha.
            return (tyf.Palette.Flags & 0x1) == 0x1;
        }
        else
        {
            return false;
        }
    }

    internal bool IsIndexedFormat()
    {
        return (tyg&PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetRawByteCount()
    {
        // Width times height times bits per pixel, divided by 8: 100x50 at 32bpp gives 20000.
        return tyf.Width*tyf.Height*System.Drawing.Image.GetPixelFormatSize(tyg)/8;
    }
}
